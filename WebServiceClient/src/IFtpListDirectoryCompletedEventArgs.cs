#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpListDirectoryCompletedEventArgs

	/// <summary>
	/// リモートディレクトリの一覧の取得完了時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "72F500BA-1EA5-4f9d-8A88-B23E143524AD" )
	]
	public interface IFtpListDirectoryCompletedEventArgs
	{
		/// <summary>
		/// リモートディレクトリの一覧の取得の結果情報。
		/// </summary>
		[DispId( 1 )]
		FtpListDirectoryResponse Response{ get; }

		/// <summary>
		/// リモートディレクトリの一覧の取得の結果内容。
		/// </summary>
		[DispId( 2 )]
		FtpListDirectoryContents Contents{ get; }
	}

	#endregion
}
