using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo {
	[ClassInterface(ClassInterfaceType.None), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}"), ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ComDefaultInterface(typeof(IAsyncWebRequest))]
	public abstract class NicoHttpRequest : AsyncHttpRequest {
		protected NicoUserInfo _userInfo;
		
		internal NicoHttpRequest(AsyncWebInfo initializer, NicoUserInfo userInfo)
			: base(initializer) {
			_userInfo = userInfo;
		}
		
		internal NicoHttpRequest(NicoHttpRequest parent)
			: base(parent) {
			_userInfo = parent._userInfo;
		}
		
		public override void Dispose() {
			if (!_isDisposed) {
				// Clears the user info under the same shared lock before the base disposes, so a
				// concurrent Cancel or child creation sees a consistent state.
				lock (_syncTask) {
					_userInfo = null;
					base.Dispose();
				}
			}
		}
		
		protected override HttpWebRequest HttpGetRequest(string url, string referer, string param) {
			HttpWebRequest request = base.HttpGetRequest(url, referer, param);
			// The locale cookie is added for the request URL itself so it is sent to that host;
			// this requires user info, and the base request must provide a cookie container.
			request.CookieContainer.Add(new Uri(url), _userInfo.Url.GetLocaleCookie());
			
			return request;
		}
	}
}
