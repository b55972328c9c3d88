/*
 * Exposes the result of a video download to COM: DownloadVideoResponse wraps the request, its HTTP
 * response and the shared contents, and answers the IDownloadVideoResponse members by reading them
 * on each call. The three event-args classes only pass a response and the contents to their
 * generic base, and the request builds a new response for each event.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// DownloadVideo への応答を表します。
	/// </summary>
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IDownloadVideoResponse))]
	[ClassInterface(ClassInterfaceType.None)]
	public class DownloadVideoResponse : NicoHttpResponse<DownloadVideoContents>, IDownloadVideoResponse
	{
		public DownloadVideoResponse(AsyncWebRequest request, WebResponse response, DownloadVideoContents contents) : base(request, response, contents)
		{
		}
		ExceptionInfo IDownloadVideoResponse.Error {
			// A new ExceptionInfo wraps the request's error on every read.
			get { return (new ExceptionInfo(_request.Error)); }
		}
		DownloadVideoContents IDownloadVideoResponse.Contents {
			get { return (_contents); }
		}
		int IDownloadVideoResponse.ContentLength {
			// Unchecked narrowing: a length over int.MaxValue wraps, and an unknown length reads
			// -1.
			get { return ((int)(_response.ContentLength)); }
		}
		WebCookieCollection IDownloadVideoResponse.Cookies {
			// as yields null for a non-HTTP response, so this member, ProtocolVersion and
			// StatusCode then throw NullReferenceException.
			get { return (new WebCookieCollection(((_response as HttpWebResponse).Cookies))); }
		}
		WebHeaders IDownloadVideoResponse.Headers {
			get { return (new WebHeaders(_response.Headers)); }
		}
		string IDownloadVideoResponse.ProtocolVersion {
			get { return ((_response as HttpWebResponse).ProtocolVersion.ToString()); }
		}
		string IDownloadVideoResponse.ResponseUri {
			// Reads the response's final URI, which can differ from the requested URL after
			// redirects.
			get { return (_response.ResponseUri.AbsoluteUri); }
		}
		int IDownloadVideoResponse.StatusCode {
			get { return ((int)((_response as HttpWebResponse).StatusCode)); }
		}
	}

	[ComVisible(true)]
	[ComDefaultInterface(typeof(IDownloadVideoBeginEventArgs))]
	[ClassInterface(ClassInterfaceType.None)]
	public class DownloadVideoBeginEventArgs : AsyncHttpEventArgs<DownloadVideoResponse, DownloadVideoContents>, IDownloadVideoBeginEventArgs
	{
		/// <summary>
		/// Arguments for DownloadVideoBegin, which is raised once the final path is known and
		/// before the file is written.
		/// </summary>
		public DownloadVideoBeginEventArgs(DownloadVideoResponse response, DownloadVideoContents contents) : base(response, contents)
		{
		}
	}

	[ComVisible(true)]
	[ComDefaultInterface(typeof(IDownloadVideoProgressEventArgs))]
	[ClassInterface(ClassInterfaceType.None)]
	public class DownloadVideoProgressEventArgs : AsyncHttpEventArgs<DownloadVideoResponse, DownloadVideoContents>, IDownloadVideoProgressEventArgs
	{
		public DownloadVideoProgressEventArgs(DownloadVideoResponse response, DownloadVideoContents contents) : base(response, contents)
		{
		}
	}

	[ComVisible(true)]
	[ComDefaultInterface(typeof(IDownloadVideoCompletedEventArgs))]
	[ClassInterface(ClassInterfaceType.None)]
	public class DownloadVideoCompletedEventArgs : AsyncHttpEventArgs<DownloadVideoResponse, DownloadVideoContents>, IDownloadVideoCompletedEventArgs
	{
		public DownloadVideoCompletedEventArgs(DownloadVideoResponse response, DownloadVideoContents contents) : base(response, contents)
		{
		}
	}
}
