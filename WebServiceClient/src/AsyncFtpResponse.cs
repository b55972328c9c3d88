using System;
using System.Runtime.InteropServices;
using System.Net;

namespace WebServiceClient
{
	/// <summary>
	/// FTP サーバーからの応答情報を扱います。
	/// </summary>
	[ComVisible(false)]
	public class AsyncFtpResponse : AsyncWebResponse
	{
		#region Constructor
		/// <summary>
		/// <see cref="AsyncFtpResponse"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="request">応答を要求した非同期処理を表す <see cref="AsyncWebRequest"/> インスタンス。</param>
		/// <param name="response">応答情報を含む <see cref="FtpWebResponse"/> クラスの新しいインスタンス。</param>
		public AsyncFtpResponse(AsyncWebRequest request, WebResponse response)
			: base(request, response)
		{ }
		#endregion

		#region Properties
		/// <summary>
		/// ログイン完了直後にサーバーから受信された FTP サーバーのほかのメッセージを表す文字列を取得します。
		/// </summary>
		public string BannerMessage
		{ get { return (this._response as FtpWebResponse).BannerMessage; } }
		
		/// <summary>
		/// FTP セッションの終了時に受信された FTP サーバーのほかのメッセージを表す文字列を取得します。
		/// </summary>
		public string ExitMessage
		{ get { return (this._response as FtpWebResponse).ExitMessage; } }

		/// <summary>
		/// ファイルのダウンロードに成功した場合は、ダウンロードされたファイルの最終更新日時を表す <see cref="DateTime"/> クラスの新しいインスタンスを取得します。
		/// </summary>
		public DateTime LastModified
		{ get { return (this._response as FtpWebResponse).LastModified; } }

		/// <summary>
		/// 最後に実行された FTP 操作のステータス コードを取得します。
		/// </summary>
		public FtpStatusCode StatusCode
		{ get { return (this._response as FtpWebResponse).StatusCode; } }

		/// <summary>
		/// リモート ホスト からのエラー ページの一部として返されるステータス メッセージなど、FTP ステータス コード と関連付けられている状態情報を含んでいます。
		/// </summary>
		public string StatusDescription
		{ get { return (this._response as FtpWebResponse).StatusDescription; } }

		/// <summary>
		/// ログインを識別する最初のメッセージを表す文字列を取得します。
		/// </summary>
		public string WelcomeMessage
		{ get { return (this._response as FtpWebResponse).WelcomeMessage; } }
		#endregion
	}
}
