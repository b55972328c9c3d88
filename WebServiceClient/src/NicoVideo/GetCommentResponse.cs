/*
 * Wraps a finished comment fetch as a COM-visible response, and supplies the event data for its
 * progress and completion notifications. The explicit interface members read the stored request,
 * HTTP response and contents on each call. Error info comes from the request's Error. Length,
 * cookies, headers, protocol, URI and status come from the response.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// GetComment への応答を表します。
	/// </summary>
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IGetCommentResponse))]
	[ClassInterface(ClassInterfaceType.None)]
	public class GetCommentResponse : NicoHttpResponse<GetCommentContents>, IGetCommentResponse
	{
		public GetCommentResponse(AsyncWebRequest request, WebResponse response, GetCommentContents contents) : base(request, response, contents)
		{
		}
		ExceptionInfo IGetCommentResponse.Error {
			get { return (new ExceptionInfo(_request.Error)); }
		}
		GetCommentContents IGetCommentResponse.Contents {
			get { return (_contents); }
		}
		int IGetCommentResponse.ContentLength {
			// The 64-bit content length is cast to int for COM; an unknown length of -1 stays -1.
			get { return ((int)(_response.ContentLength)); }
		}
		WebCookieCollection IGetCommentResponse.Cookies {
			// The as-casts here and below rely on the response being an HttpWebResponse.
			get { return (new WebCookieCollection(((_response as HttpWebResponse).Cookies))); }
		}
		WebHeaders IGetCommentResponse.Headers {
			get { return (new WebHeaders(_response.Headers)); }
		}
		string IGetCommentResponse.ProtocolVersion {
			get { return ((_response as HttpWebResponse).ProtocolVersion.ToString()); }
		}
		string IGetCommentResponse.ResponseUri {
			get { return (_response.ResponseUri.AbsoluteUri); }
		}
		int IGetCommentResponse.StatusCode {
			get { return ((int)((_response as HttpWebResponse).StatusCode)); }
		}
	}

	/// <summary>
	/// Both event-args types pass the response and contents unchanged to the shared base.
	/// GetCommentRequest raises the progress type after parsing the thread and the completed type
	/// once at the end.
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IGetCommentProgressEventArgs))]
	[ClassInterface(ClassInterfaceType.None)]
	public class GetCommentProgressEventArgs : AsyncHttpEventArgs<GetCommentResponse, GetCommentContents>, IGetCommentProgressEventArgs
	{
		public GetCommentProgressEventArgs(GetCommentResponse response, GetCommentContents contents) : base(response, contents)
		{
		}
	}

	[ComVisible(true)]
	[ComDefaultInterface(typeof(IGetCommentCompletedEventArgs))]
	[ClassInterface(ClassInterfaceType.None)]
	public class GetCommentCompletedEventArgs : AsyncHttpEventArgs<GetCommentResponse, GetCommentContents>, IGetCommentCompletedEventArgs
	{
		public GetCommentCompletedEventArgs(GetCommentResponse response, GetCommentContents contents) : base(response, contents)
		{
		}
	}
}
