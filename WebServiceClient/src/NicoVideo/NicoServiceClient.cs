using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using WebServiceClient.Cache;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画のウェブサービスを非同期に呼び出すクライアントです。
	/// </summary>
	/// <remarks>
	/// Each XxxAsync builds its request on the caller's thread (the completion is posted to that
	/// thread's context), subscribes the client's handlers and queues it; the request's TypeId is
	/// the NicoRequestType, which SetTaskExecution and SetTaskWaitTime key on. The site's other
	/// operations are in the NicoServiceClient.*.cs partial files.
	/// </remarks>
	[DebuggerDisplay("Requests = {Requests}, MaxExecution = {MaxExecution}")]
	[ComVisible(false)]
	public partial class NicoServiceClient : WebClientBase
	{
		private static readonly NicoServiceClient _instance = new NicoServiceClient();

		protected NicoUserInfo _userInfo;
		protected IBrowserCookie _browserCookie;

		[ComVisible(false)]
		public delegate void LoginStateCompletedDelegate(NicoHttpRequest sender, LoginStateCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void LoginCompletedDelegate(NicoHttpRequest sender, LoginCompletedEventArgs e);

		/// <summary>
		/// HTTPのテキスト ダウンロード操作の完了を知らせます。
		/// </summary>
		public event AsyncWebClient.DownloadTextCompletedDelegate DownloadTextCompleted;
		/// <summary>
		/// HTTPのストリーム ダウンロード操作の完了を知らせます。
		/// </summary>
		public event AsyncWebClient.DownloadStreamCompletedDelegate DownloadStreamCompleted;
		/// <summary>
		/// HTTPのファイル ダウンロード操作の開始を知らせます。
		/// </summary>
		public event AsyncWebClient.DownloadFileBeginDelegate DownloadFileBegin;
		/// <summary>
		/// HTTPのファイル ダウンロード操作の進捗を知らせます。
		/// </summary>
		public event AsyncWebClient.DownloadFileProgressDelegate DownloadFileProgress;
		/// <summary>
		/// HTTPのファイル ダウンロード操作の完了を知らせます。
		/// </summary>
		public event AsyncWebClient.DownloadFileCompletedDelegate DownloadFileCompleted;
		/// <summary>
		/// ニコニコ動画用のログイン状態確認操作の完了を知らせます。
		/// </summary>
		public event LoginStateCompletedDelegate LoginStateCompleted;
		/// <summary>
		/// ニコニコ動画用のログイン操作の完了を知らせます。
		/// </summary>
		public event LoginCompletedDelegate LoginCompleted;

		/// <summary>
		/// 日本のサイトにアクセスし、ブラウザの Cookie を Internet Explorer から読み込むクライアントを初期化します。
		/// </summary>
		public NicoServiceClient()
		{
			_userInfo = new NicoUserInfo(LocaleCode.Japan);
			_browserCookie = new InternetExplorerCookie();
		}

		/// <summary>
		/// アプリケーションで共有するクライアントを取得します。
		/// </summary>
		public static NicoServiceClient Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// 指定した種類のタスクを同時に実行する最大数を設定します。
		/// </summary>
		public void SetTaskExecution(NicoRequestType type, int max)
		{
			SetTypeExecution((int)type, max);
		}

		/// <summary>
		/// 指定した種類のタスクの待ち時間 ( ms ) を設定します。待ち時間がない場合は -1。
		/// </summary>
		public void SetTaskWaitTime(NicoRequestType type, int waitTime)
		{
			SetTypeWaitTime((int)type, waitTime);
		}

		/// <summary>
		/// 指定したURLのテキストをダウンロードします。param はクエリ文字列 ('?' を含まない)。
		/// </summary>
		public int DownloadTextAsync(string url, string referer, string param, object userState)
		{
			return StartDownloadText((int)NicoRequestType.DownloadText, url, referer, param, DownloadTextCompleted, userState);
		}

		/// <summary>
		/// 指定したURLの内容を stream の start の位置から書き込みます。length が -1 の場合は最後まで。
		/// </summary>
		public int DownloadStreamAsync(string url, string referer, string param, Stream stream, long start, long length, object userState)
		{
			return StartDownloadStream((int)NicoRequestType.DownloadStream, url, referer, param, stream, start, length, DownloadStreamCompleted, userState);
		}

		/// <summary>
		/// 指定したURLの内容をファイル fullPath にダウンロードします。resume が true でファイルが存在する場合は、ファイルの長さの位置から続けます。
		/// </summary>
		public int DownloadFileAsync(string url, string referer, string param, string fullPath, bool resume, object userState)
		{
			return StartDownloadFile((int)NicoRequestType.DownloadFile, url, referer, param, fullPath, resume, DownloadFileBegin, DownloadFileProgress, DownloadFileCompleted, userState);
		}

		/// <summary>
		/// ブラウザの Cookie を取り込んで、ログインしているかどうかを確認します。
		/// </summary>
		public int LoginStateAsync(object userState)
		{
			LoginStateRequest request = new LoginStateRequest(CreateWebInfo((int)NicoRequestType.LoginState, userState), _userInfo);
			request.SetParam(_browserCookie.Clone());
			request.LoginStateCompleted += LoginStateCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// メールアドレスとパスワードでログインします。
		/// </summary>
		public int LoginAsync(string mailAddress, string password, object userState)
		{
			LoginRequest request = new LoginRequest(CreateWebInfo((int)NicoRequestType.Login, userState), _userInfo);
			request.SetParam(mailAddress, password);
			request.LoginCompleted += LoginCompleted;
			return StartRequest(request);
		}
	}
}
