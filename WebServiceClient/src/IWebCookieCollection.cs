#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IWebCookieCollection

	/// <summary>
	/// Cookie のコレクションのインターフェース。
	/// </summary>
	[
	Guid( "4E26ACBF-BADB-4cb3-B824-D4A5E8F32DA7" )
	]
	public interface IWebCookieCollection
	{
		/// <summary>
		/// コレクションに格納されている Cookie の数を取得する。
		/// </summary>
		[DispId( 1 )]
		int Count{ get; }

		/// <summary>
		/// Cookie をコレクションに追加する。
		/// </summary>
		/// <param name="cookies">追加する Cookie。</param>
		[DispId( 2 )]
		void AddCookies( WebCookieCollection cookies );

		/// <summary>
		/// Cookie をコレクションに追加する。
		/// </summary>
		/// <param name="cookie">追加する Cookie。</param>
		[DispId( 3 )]
		void AddCookie( WebCookie cookie );
	}

	#endregion
}
