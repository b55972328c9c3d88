#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpListEntries

	/// <summary>
	/// リモートディレクトリの一覧のコレクションのインターフェース。
	/// </summary>
	[
	Guid( "FCEF49E2-D332-4198-B137-D35050F65AE9" )
	]
	public interface IFtpListEntries
	{
		/// <summary>
		/// 指定した位置のディレクトリ一覧を格納する。
		/// </summary>
		/// <param name="index">検索する位置。</param>
		/// <returns>ディレクトリ一覧。</returns>
		[DispId( 1 )]
		FtpListEntry this[ int index ]{ get; }

		/// <summary>
		/// ディレクトリ一覧の個数を取得する。
		/// </summary>
		[DispId( 2 )]
		int Count{ get; }

		/// <summary>
		/// 指定した名前が含まれているかどうかを取得する。
		/// </summary>
		/// <param name="name">調べる名前。</param>
		/// <returns>指定した名前が含まれているかどうか。</returns>
		[DispId( 3 )]
		bool Contains( string name );

		/// <summary>
		/// 一致したディレクトリ一覧を取得する。
		/// </summary>
		/// <param name="name">検索する名前。</param>
		/// <returns>一致したディレクトリ一覧。</returns>
		[DispId( 4 )]
		FtpListEntry FindEntry( string name );
	}

	#endregion
}
