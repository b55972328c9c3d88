#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IWebHeaders

	/// <summary>
	/// ヘッダーのコレクションのインターフェース。
	/// </summary>
	[
	Guid( "4EA6F10C-9C88-4b85-B6F6-08FDEA7502C1" )
	]
	public interface IWebHeaders
	{
		/// <summary>
		/// 指定した位置のヘッダーを格納する。
		/// </summary>
		/// <param name="index">検索する位置。</param>
		/// <returns>ヘッダー。</returns>
		[DispId( 1 )]
		HeaderNameValue this[ int index ]{ get; }

		/// <summary>
		/// ヘッダーの個数を取得する。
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
		/// 一致したヘッダーの値を取得する。
		/// </summary>
		/// <param name="name">検索する名前。</param>
		/// <returns>一致したヘッダーの値。</returns>
		[DispId( 4 )]
		string GetValue( string name );
	}

	#endregion
}
