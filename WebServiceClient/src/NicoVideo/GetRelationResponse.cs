/*
 * Packages a related-video reply for callers and COM. The response type exposes HTTP details
 * through explicit interface members, the completed event args carry the response and contents,
 * and the exception wraps any failure of the fetch. Each member reads the stored request, response
 * or contents when called, and most build a new wrapper object every time. LoggedIn on both the
 * response and the event args passes the reply headers to NicoUserInfo.IsLoggedIn.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// Response to a related-video request, exposing the HTTP details to COM through explicit
	/// interface members.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IGetRelationResponse))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class GetRelationResponse : NicoHttpResponse<GetRelationContents>, IGetRelationResponse
	{
		public GetRelationResponse(AsyncWebRequest request, WebResponse response, GetRelationContents contents) :
			base(request, response, contents)
		{
		}

		ExceptionInfo IGetRelationResponse.Error
		{
			get
			{
				return new ExceptionInfo(this._request.Error);
			}
		}

		GetRelationContents IGetRelationResponse.Contents
		{
			get
			{
				return this._contents;
			}
		}

		int IGetRelationResponse.ContentLength
		{
			get
			{
				// The 64-bit length is cast to int; an unknown length of -1 stays -1.
				return (int)this._response.ContentLength;
			}
		}

		WebCookieCollection IGetRelationResponse.Cookies
		{
			get
			{
				// Here and below, the direct casts throw InvalidCastException if the response is
				// not an HttpWebResponse.
				return new WebCookieCollection(((HttpWebResponse)this._response).Cookies);
			}
		}

		WebHeaders IGetRelationResponse.Headers
		{
			get
			{
				return new WebHeaders(this._response.Headers);
			}
		}

		string IGetRelationResponse.ProtocolVersion
		{
			get
			{
				return ((HttpWebResponse)this._response).ProtocolVersion.ToString();
			}
		}

		string IGetRelationResponse.ResponseUri
		{
			get
			{
				return this._response.ResponseUri.AbsoluteUri;
			}
		}

		int IGetRelationResponse.StatusCode
		{
			get
			{
				return (int)((HttpWebResponse)this._response).StatusCode;
			}
		}

		public virtual bool LoggedIn
		{
			get
			{
				return NicoUserInfo.IsLoggedIn(this._response.Headers);
			}
		}
	}

	/// <summary>
	/// Event data raised when a related-video request finishes.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IGetRelationCompletedEventArgs))]
	public class GetRelationCompletedEventArgs : AsyncHttpEventArgs<GetRelationResponse, GetRelationContents>, IGetRelationCompletedEventArgs
	{
		public GetRelationCompletedEventArgs(GetRelationResponse response, GetRelationContents contents)
			: base(response, contents)
		{
		}

		public virtual bool LoggedIn
		{
			get
			{
				// Same header check as the response's LoggedIn, so handlers can read it without
				// going through the response.
				return NicoUserInfo.IsLoggedIn(this._response.Headers);
			}
		}
	}

	/// <summary>
	/// Thrown when the related videos cannot be fetched, with the cause as the inner exception.
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class GetRelationException : AsyncWebException
	{
		public GetRelationException(Exception innerException) :
			base(DefaultMessage, innerException)
		{
		}

		/// <summary>
		/// Deserialization constructor needed by a Serializable exception, so that instances can be
		/// restored from serialized data.
		/// </summary>
		protected GetRelationException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}

		/// <summary>
		/// One fixed message for every instance; the specific cause is carried only by the inner
		/// exception.
		/// </summary>
		protected const string DefaultMessage = @"関連動画を取得出来ませんでした。";
	}
}
