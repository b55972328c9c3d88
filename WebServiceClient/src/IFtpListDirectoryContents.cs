#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpListDirectoryContents

	/// <summary>
	/// リモートディレクトリの一覧の取得結果の内容のインターフェース。
	/// </summary>
	[
	Guid( "14839372-0FBB-46e5-85F5-EEA638D435AE" )
	]
	public interface IFtpListDirectoryContents
	{
		/// <summary>
		/// リモートパス。
		/// </summary>
		[DispId( 1 )]
		string RemotePath{ get; }

		/// <summary>
		/// 詳細かどうかを取得する。
		/// </summary>
		[DispId( 2 )]
		bool IsDetails{ get; }

		/// <summary>
		/// リモートディレクトリの一覧。
		/// </summary>
		FtpListEntries Entries{ get; }
	}

	#endregion
}
