/*
 * Keeps the locale-specific URL set that requests use for the video site, and reads login state
 * from response headers. The locale is not stored on its own: Locale reads it back from the
 * NicoUrl built in the constructor. The two static helpers are used by requests and responses that
 * check headers, for example PostCommentRequest.GetPostKey and TagSearchResponse.LoggedIn.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo {
	/// <summary>
	/// ニコニコ動画にアクセスするユーザーの情報 (ロケールとURL) を保持します。
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DebuggerDisplay("Locale = {Locale}")]
	[ComVisible(false)]
	public class NicoUserInfo {
		/// <summary>ログイン状態を返す応答ヘッダー名。"0" 以外の値はログイン中。</summary>
		private const string AuthFlagHeader = "x-niconico-authflag";
		
		/// <summary>ログイン中のユーザーIDを返す応答ヘッダー名。</summary>
		private const string UserIdHeader = "x-niconico-id";
		
		protected NicoUrl _url;
		
		/// <summary>
		/// 指定したロケールで初期化します。
		/// </summary>
		public NicoUserInfo(LocaleCode localeCode) {
			_url = new NicoUrl(localeCode);
		}
		
		/// <summary>
		/// アクセスに使うURLを取得します。
		/// </summary>
		public NicoUrl Url {
			get { return _url; }
		}
		
		/// <summary>
		/// ロケールを取得します。
		/// </summary>
		public LocaleCode Locale {
			get { return _url.Locale; }
		}
		
		/// <summary>
		/// 応答ヘッダーからログインしているかどうかを取得します。
		/// </summary>
		public static bool IsLoggedIn(WebHeaderCollection headers) {
			string flag = headers[AuthFlagHeader];
			// A missing header and the value "0" both mean logged out; "1" or any other non-empty
			// value means logged in.
			return !string.IsNullOrEmpty(flag) && flag != "0";
		}
		
		/// <summary>
		/// 応答ヘッダーからログインしているユーザーIDを取得します。ログインしていない場合は空文字列。
		/// </summary>
		internal static string GetUserId(WebHeaderCollection headers) {
			string userId = headers[UserIdHeader];
			// An id header is ignored unless the auth flag says logged in, so a flag of "0" yields
			// "" even if an id is present.
			return IsLoggedIn(headers) && userId != null ? userId : "";
		}
	}
}
