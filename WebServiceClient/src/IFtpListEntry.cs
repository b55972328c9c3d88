#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpListEntry

	/// <summary>
	/// リモートディレクトリの一覧のインターフェース。
	/// </summary>
	[
	Guid( "E1C571A6-6A47-41b2-9D43-FEDE63934607" )
	]
	public interface IFtpListEntry
	{
		/// <summary>
		/// 名前を取得する。
		/// </summary>
		[DispId( 1 )]
		string Name{ get; }

		/// <summary>
		/// サイズを取得する。
		/// </summary>
		[DispId( 2 )]
		long Size{ get; }

		/// <summary>
		/// 属性を取得する。
		/// </summary>
		[DispId( 3 )]
		string Attribute{ get; }

		/// <summary>
		/// 日付を取得する。
		/// </summary>
		[DispId( 4 )]
		DateTime Timestamp{ get; }
	}

	#endregion
}
