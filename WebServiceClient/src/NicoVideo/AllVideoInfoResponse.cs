using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
#if COM_EXPOSE
using System.Runtime.InteropServices.ComTypes;
#endif

using WebServiceClient.NicoVideo;

namespace WebServiceClient.NicoVideo
{
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IAllVideoInfoResponse))]
	[ClassInterface(ClassInterfaceType.None)]
	public class AllVideoInfoResponse : NicoHttpResponse<AllVideoInfoContents>, IAllVideoInfoResponse
	{
		public AllVideoInfoResponse(AsyncWebRequest request, WebResponse response, AllVideoInfoContents contents) : base(request, response, contents)
		{
		}
		ExceptionInfo IAllVideoInfoResponse.Error {
			get { return (new ExceptionInfo(_request.Error)); }
		}
		AllVideoInfoContents IAllVideoInfoResponse.Contents {
			get { return (_contents); }
		}
		int IAllVideoInfoResponse.ContentLength {
			get { return ((int)(_response.ContentLength)); }
		}
		WebCookieCollection IAllVideoInfoResponse.Cookies {
			get { return (new WebCookieCollection(((_response as HttpWebResponse).Cookies))); }
		}
		WebHeaders IAllVideoInfoResponse.Headers {
			get { return (new WebHeaders(_response.Headers)); }
		}
		string IAllVideoInfoResponse.ProtocolVersion {
			get { return ((_response as HttpWebResponse).ProtocolVersion.ToString()); }
		}
		string IAllVideoInfoResponse.ResponseUri {
			get { return (_response.ResponseUri.AbsoluteUri); }
		}
		int IAllVideoInfoResponse.StatusCode {
			get { return ((int)((_response as HttpWebResponse).StatusCode)); }
		}
		public virtual bool LoggedIn {
			get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
		}
	}
}
