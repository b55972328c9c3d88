#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Net;

#endregion

namespace WebServiceClient.Cache
{
	#region IBrowserCookie

	/// <summary>
	/// ブラウザの Cookie 情報へアクセスをサポートするインターフェース。
	/// </summary>
	[
	ComVisible( false ),
	TypeConverter( typeof( ExpandableObjectConverter ) )
	]
	public interface IBrowserCookie
	{
		/// <summary>
		/// Cookie 情報への読み書きを行えないかどうかを取得する。
		/// </summary>
		bool IsReadOnly{ get; }

		/// <summary>
		/// フィルタを取得する。
		/// </summary>
		string Filter{ get; }

		/// <summary>
		/// 指定されたブラウザ Cookie を取得する。
		/// </summary>
		/// <param name="urlFilter">Cookie のフィルタ。</param>
		/// <returns>Cookie 情報</returns>
		CookieCollection GetBrowserCookies( string urlFilter );

		/// <summary>
		/// すべてのブラウザ Cookie を取得する。
		/// </summary>
		/// <returns>Cookie 情報</returns>
		CookieCollection GetBrowserCookies();

		/// <summary>
		/// 指定した URI の Cookie を設定する。
		/// </summary>
		/// <param name="requestUrl">要求の Url。</param>
		/// <param name="cookies">Cookie 情報。</param>
		void SetBrowserCookies( Uri requestUrl , CookieCollection cookies );

		/// <summary>
		/// 指定した Cookie を設定する。
		/// </summary>
		/// <param name="cookie">Cookie 情報。</param>
		/// <returns>成功かどうか。</returns>
		bool SetBrowserCookie( Cookie cookie );

		/// <summary>
		/// 自分のインスタンスのコピーを取得する。
		/// </summary>
		/// <returns>自分のインスタンスのコピー。</returns>
		IBrowserCookie Clone();
	}

	#endregion
}
