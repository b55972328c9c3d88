using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Net;

namespace WebServiceClient
{
	/// <summary>
	/// Response to a text download, exposing the HTTP details to COM through explicit interface
	/// members.
	/// </summary>
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IHttpDownloadTextResponse))]
	[ComVisible(true)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HttpDownloadTextResponse : AsyncHttpResponse<HttpDownloadTextContents>, IHttpDownloadTextResponse
	{
		public HttpDownloadTextResponse(AsyncWebRequest request, WebResponse response, HttpDownloadTextContents contents) :
			base(request, response, contents)
		{
		}

		ExceptionInfo IHttpDownloadTextResponse.Error
		{
			get
			{
				// A new wrapper is built on every read, so callers should keep the result instead
				// of comparing instances.
				return new ExceptionInfo(this._request.Error);
			}
		}

		HttpDownloadTextContents IHttpDownloadTextResponse.Contents
		{
			get
			{
				return this._contents;
			}
		}

		int IHttpDownloadTextResponse.ContentLength
		{
			get
			{
				// Unchecked narrowing; a download over int.MaxValue bytes reports a wrapped length
				// here, and an unknown length reads -1.
				return (int)this._response.ContentLength;
			}
		}

		WebCookieCollection IHttpDownloadTextResponse.Cookies
		{
			get
			{
				// Assumes an HTTP response; any other WebResponse throws InvalidCastException here
				// and in ProtocolVersion and StatusCode.
				return new WebCookieCollection(((HttpWebResponse)this._response).Cookies);
			}
		}

		WebHeaders IHttpDownloadTextResponse.Headers
		{
			get
			{
				return new WebHeaders(this._response.Headers);
			}
		}

		string IHttpDownloadTextResponse.ProtocolVersion
		{
			get
			{
				return ((HttpWebResponse)this._response).ProtocolVersion.ToString();
			}
		}

		string IHttpDownloadTextResponse.ResponseUri
		{
			get
			{
				return this._response.ResponseUri.AbsoluteUri;
			}
		}

		int IHttpDownloadTextResponse.StatusCode
		{
			get
			{
				return (int)((HttpWebResponse)this._response).StatusCode;
			}
		}
	}
}
