using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace WebServiceClient {
	/// <summary>
	/// HTTP の要求を送信する非同期処理の基本クラスです。要求はセッションのクッキー コンテナー、
	/// プロキシ、資格情報を共有します。
	/// </summary>
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}"), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IAsyncWebRequest))]
	public abstract class AsyncHttpRequest : AsyncWebRequest {
		internal AsyncHttpRequest(AsyncWebInfo initializer)
			: base(initializer) {
		}
		
		internal AsyncHttpRequest(AsyncWebRequest parent)
			: base(parent) {
		}
		
		/// <summary>
		/// GET の要求を作成します。param はクエリ文字列 ('?' を含まない) で、空でない場合に URL に付加します。
		/// </summary>
		protected virtual HttpWebRequest HttpGetRequest(string url, string referer, string param) {
			if (!string.IsNullOrEmpty(param)) {
				url = url + "?" + param;
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "GET";
			SetSession(request, referer);
			return request;
		}
		
		/// <summary>
		/// 本文を書き込んだ POST の要求を作成します。
		/// </summary>
		protected virtual HttpWebRequest HttpPostRequest(string url, string referer, string contentType, string data) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			SetSession(request, referer);
			request.ContentType = contentType;
			byte[] body = Encoding.UTF8.GetBytes(data != null ? data : "");
			request.ContentLength = body.Length;
			using (Stream stream = request.GetRequestStream()) {
				stream.Write(body, 0, body.Length);
			}
			return request;
		}
		
		private void SetSession(HttpWebRequest request, string referer) {
			HttpSessionInfo session = _sessionInfo.Http;
			request.CookieContainer = session.Cookies.InternalObject;
			if (session.Proxy != null) {
				request.Proxy = session.Proxy.InternalObject;
			}
			if (session.Credentials != null) {
				request.Credentials = session.Credentials.InternalObject;
			}
			if (!string.IsNullOrEmpty(referer)) {
				request.Referer = referer;
			}
		}
		
		protected void HttpGetResponse(string url, string referer) {
			HttpGetResponse(url, referer, "");
		}
		
		protected void HttpGetResponse(string url, string referer, string param) {
			WaitRequest();
			_request = HttpGetRequest(url, referer, param);
			GetRequestResponse(true);
		}
		
		protected void HttpPostResponse(string url, string referer, string contentType, string data) {
			WaitRequest();
			_request = HttpPostRequest(url, referer, contentType, data);
			GetRequestResponse(true);
		}
		
		/// <summary>
		/// 応答のステータスがエラー (400 以上) の場合に WebException をスローします。
		/// </summary>
		protected void RaiseExceptionIfErrorStatus() {
			HttpWebResponse response = _response as HttpWebResponse;
			if (response != null && (int)response.StatusCode >= 400) {
				throw new WebException(string.Format("({0}) {1}", (int)response.StatusCode, response.StatusDescription), null, WebExceptionStatus.ProtocolError, response);
			}
		}
	}
}
