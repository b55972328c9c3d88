#region Using Directives

using System;
using System.Runtime.InteropServices;
using System.Net;

#endregion

namespace WebServiceClient
{
	#region IWebCookieContainer

	/// <summary>
	/// ファイルのダウンロードのサーバーから受け取った Cookie を取得、設定のインターフェース。
	/// </summary>
	[
	Guid( "451AC460-17C6-4c35-BE91-030C6726EB33" )
	]
	public interface IWebCookieContainer
	{
		/// <summary>
		/// Cookie の数を取得する。
		/// </summary>
		[DispId( 1 )]
		int Count{ get; }

		/// <summary>
		/// 指定した Uniform Resource Identifier (URI) の Cookie が入れられた属性の HTTP コンテンツ交渉 cookie を返す。
		/// </summary>
		/// <param name="url">指定する Uniform Resource Identifier (URI)。</param>
		/// <returns>HTTP コンテンツ交渉 cookie。</returns>
		[DispId( 2 )]
		string GetCookieHeader( string url );

		/// <summary>
		/// 指定した URI の Cookie を返す。
		/// </summary>
		/// <param name="url">指定する Uniform Resource Identifier (URI)。</param>
		/// <returns>URI の Cookie。</returns>
		[DispId( 3 )]
		WebCookieCollection GetCookies( string url );

		/// <summary>
		/// 指定した URI の Cookie を設定する。
		/// </summary>
		/// <param name="url">指定する Uniform Resource Identifier (URI)。</param>
		/// <param name="cookieHeader">Cookie のヘッダー。</param>
		[DispId( 4 )]
		void SetCookies( string url, string cookieHeader );

		/// <summary>
		/// 指定した URI の Cookie を設定する。
		/// </summary>
		/// <param name="url">指定する Uniform Resource Identifier (URI)。</param>
		/// <param name="cookies">指定する Cookie。</param>
		[DispId( 5 )]
		void AddCookies( string url, WebCookieCollection cookies );

		/// <summary>
		/// 指定した URI の Cookie を設定する。
		/// </summary>
		/// <param name="url">指定する Uniform Resource Identifier (URI)。</param>
		/// <param name="cookie">指定する Cookie。</param>
		[DispId( 6 )]
		void AddCookie( string url, WebCookie cookie );
	}

	#endregion
}
