using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient {
	/// <summary>
	/// FTP の要求を送信する非同期処理の基本クラスです。要求はセッションの資格情報、プロキシ、
	/// パッシブ モードの設定を使用します。
	/// </summary>
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}"), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IAsyncWebRequest))]
	public abstract class AsyncFtpRequest : AsyncWebRequest {
		internal AsyncFtpRequest(AsyncWebInfo initializer)
			: base(initializer) {
		}
		
		/// <summary>
		/// 指定したメソッド (WebRequestMethods.Ftp) の要求を作成します。
		/// </summary>
		protected virtual FtpWebRequest FtpCreateRequest(string url, string method, bool useBinary) {
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
			FtpSessionInfo session = _sessionInfo.Ftp;
			request.Method = method;
			request.UseBinary = useBinary;
			request.UsePassive = session.UsePassive;
			if (session.Proxy != null) {
				request.Proxy = session.Proxy.InternalObject;
			}
			if (session.Credentials != null) {
				request.Credentials = session.Credentials.InternalObject;
			}
			return request;
		}
		
		/// <summary>
		/// 要求の待ち時間だけ待機してから要求を作成し、_request に保持します。
		/// 待機中にキャンセルされた場合は AbortRequestException をスローします。
		/// </summary>
		protected FtpWebRequest FtpOpenRequest(string url, string method, bool useBinary) {
			WaitRequest();
			FtpWebRequest request = FtpCreateRequest(url, method, useBinary);
			_request = request;
			return request;
		}
		
		/// <summary>
		/// _request の応答を取得します。キャンセルによる失敗は AbortRequestException になります。
		/// </summary>
		protected void FtpGetResponse() {
			GetRequestResponse(false);
		}
		
		/// <summary>
		/// The remote file's size, or 0 when the server cannot give it (for example, no such file).
		/// </summary>
		protected long GetRemoteFileSize(string remotePath) {
			// SIZE is asked in binary mode, since some servers refuse it in ASCII mode.
			FtpOpenRequest(remotePath, WebRequestMethods.Ftp.GetFileSize, true);
			try {
				FtpGetResponse();
				return (_response.ContentLength > 0L) ? _response.ContentLength : 0L;
			} catch (WebException ex) {
				FtpWebResponse response = ex.Response as FtpWebResponse;
				if (response != null && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable) {
					response.Close();
					return 0L;
				}
				throw;
			} finally {
				if (_response != null) {
					_response.Close();
					_response = null;
				}
			}
		}
	}
}
