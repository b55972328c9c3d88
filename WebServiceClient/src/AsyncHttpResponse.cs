using System;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// HTTP サーバーからの応答情報を扱います。
	/// </summary>
	[ComVisible(false)]
	public class AsyncHttpResponse : AsyncWebResponse
	{
		#region Constructor
		/// <summary>
		/// <see cref="AsyncHttpResponse"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="request">応答を要求した非同期処理を表す <see cref="AsyncWebRequest"/> インスタンス。</param>
		/// <param name="response">応答情報を含む <see cref="HttpWebResponse"/> クラスの新しいインスタンス。</param>
		public AsyncHttpResponse(AsyncWebRequest request, WebResponse response)
			: base(request, response)
		{ }
		#endregion

		#region Properties
		/// <summary>
		/// 応答の文字セットを取得します。
		/// </summary>
		public string CharacterSet
		{ get { return (this._response as HttpWebResponse).CharacterSet; } }

		/// <summary>
		/// 応答の Content-Disposition ヘッダーを取得します。
		/// </summary>
		public ContentDisposition ContentDisposition
		{ get { return new ContentDisposition(this._response.Headers["Content-Disposition"]); } }

		/// <summary>
		/// 応答の本文をエンコードするために使用するメソッドを取得します。
		/// </summary>
		public string ContentEncoding
		{ get { return (this._response as HttpWebResponse).ContentEncoding; } }

		/// <summary>
		/// 応答の内容が最後に変更された日時を取得します。
		/// </summary>
		public DateTime LastModified
		{ get { return (this._response as HttpWebResponse).LastModified; } }

		/// <summary>
		/// 応答を返すために使用するメソッドを取得します。
		/// </summary>
		public string Method
		{ get { return (this._response as HttpWebResponse).Method; } }

		/// <summary>
		/// 応答を送信したサーバーの名前を取得します。
		/// </summary>
		public string Server
		{ get { return (this._response as HttpWebResponse).Server; } }

		/// <summary>
		/// 応答で返されるステータス記述を取得します。
		/// </summary>
		public string StatusDescription
		{ get { return (this._response as HttpWebResponse).StatusDescription; } }
		#endregion
	}

	/// <summary>
	/// 入出力データを伴う HTTP サーバーからの応答情報を扱います。
	/// </summary>
	[ComVisible(false)]
	public class AsyncHttpResponse<TContents> : AsyncHttpResponse
	{
		protected TContents _contents;

		public AsyncHttpResponse(AsyncWebRequest request, WebResponse response, TContents contents)
			: base(request, response)
		{
			this._contents = contents;
		}

		/// <summary>
		/// 入出力データを取得します。
		/// </summary>
		public TContents Contents
		{ get { return this._contents; } }
	}
}
