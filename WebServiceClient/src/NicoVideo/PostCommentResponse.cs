/*
 * Exposes a comment-post request, its WebResponse and its PostCommentContents to COM clients,
 * using the fields held by the NicoHttpResponse base. Each interface member reads those fields
 * when it is called. Error, Cookies and Headers wrap them in a new object on every access.
 * Cookies, ProtocolVersion and StatusCode need _response to be an HttpWebResponse.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Net;

namespace WebServiceClient.NicoVideo
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IPostCommentResponse))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class PostCommentResponse : NicoHttpResponse<PostCommentContents>, IPostCommentResponse
	{
		public PostCommentResponse(AsyncWebRequest request, WebResponse response, PostCommentContents contents) :
			base(request, response, contents)
		{
		}

		ExceptionInfo IPostCommentResponse.Error
		{
			get
			{
				// A new ExceptionInfo is built on each read from the request's current Error.
				return new ExceptionInfo(this._request.Error);
			}
		}

		PostCommentContents IPostCommentResponse.Contents
		{
			get
			{
				return this._contents;
			}
		}

		int IPostCommentResponse.ContentLength
		{
			get
			{
				// The long length is cast to int. An unknown length of -1 stays -1.
				return (int)this._response.ContentLength;
			}
		}

		WebCookieCollection IPostCommentResponse.Cookies
		{
			get
			{
				// The cast throws InvalidCastException if the response is not an HttpWebResponse.
				return new WebCookieCollection(((HttpWebResponse)this._response).Cookies);
			}
		}

		WebHeaders IPostCommentResponse.Headers
		{
			get
			{
				return new WebHeaders(this._response.Headers);
			}
		}

		string IPostCommentResponse.ProtocolVersion
		{
			get
			{
				return ((HttpWebResponse)this._response).ProtocolVersion.ToString();
			}
		}

		string IPostCommentResponse.ResponseUri
		{
			get
			{
				return this._response.ResponseUri.AbsoluteUri;
			}
		}

		int IPostCommentResponse.StatusCode
		{
			get
			{
				return (int)((HttpWebResponse)this._response).StatusCode;
			}
		}
	}
}
