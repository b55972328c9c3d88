/*
 * Fetches advertisement data for a set of video IDs from a JSONP endpoint and reports the result
 * as GetAdvertisementResponse objects. SetParam must run first, because it creates the
 * InternalContents that every later step reads and writes. RequestWorker builds the URL from the
 * IDs, fetches the body, strips the callback wrapper and parses the JSON into NicoAdvertisement
 * entries. OnAsyncCompleted then raises GetAdvertisementCompleted once, on the invoker's thread
 * when one is needed. Dispose, completion handling and the cancellation flag share the _syncTask
 * lock and the _contents field.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.XPath;

using WebServiceClient.Text;

namespace WebServiceClient.NicoVideo
{
	#region GetAdvertisementRequestクラス

	[ComDefaultInterface(typeof(IAsyncWebRequest))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GetAdvertisementRequest : NicoHttpRequest
	{
		//--------------------------------------------------
		#region イベント

		public event NicoServiceClient.GetAdvertisementCompletedDelegate GetAdvertisementCompleted;

		#endregion
		//--------------------------------------------------
		#region フィールド

		//--------------------------------------------------
		#region ライブラリ内部用

		[EditorBrowsable(EditorBrowsableState.Never)]
		[ComVisible(false)]
		protected internal class InternalContents : GetAdvertisementContents
		{
			//--------------------------------------------------
			#region コンストラクタ

			public InternalContents(String[] videoIds, String referer)
			{
				this._videoIds = videoIds;
				// A null referer is stored as an empty string, so the HTTP call always receives a
				// non-null value.
				this._referer = (referer ?? System.String.Empty);
			}

			#endregion
			//--------------------------------------------------
			#region プロパティ

			public String RawData
			{
				get
				{
					return this._rawData;
				}
				set
				{
					this._rawData = value;
				}
			}
			public NicoAdvertisements Advertisements
			{
				get
				{
					return this._advertisements;
				}
				set
				{
					this._advertisements = value;
				}
			}

			#endregion
			//--------------------------------------------------
			public void SetJsonString()
			{
				// Expects a top-level JSON array of objects. The casts require "idvideo" and
				// "comments" to parse as strings and "total", "adflg" and "level" as boxed Int32.
				// Any other shape throws, and RequestWorker wraps that in
				// GetAdvertisementException. Matching entries are appended to _advertisements,
				// which must already be set.
				List<Object> data = JSON.Paese(_rawData) as List<Object>;
				for (Int32 i = 0; i < data.Count; i++)
				{
					Dictionary<String, Object> item = data[i] as Dictionary<String, Object>;
					// Keeps only items with a non-empty video ID and adflg equal to 1. Every other
					// item is skipped without error.
					if ((String)item["idvideo"] != "" && (Int32)item["adflg"] == 1)
					{
						this._advertisements.Add(new NicoAdvertisement(
							(String)item["idvideo"],
							(Int32)item["total"],
							(String)item["comments"],
							(Int32)item["level"]
						));
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Shared by the worker, the response builders and the completion handler. It is null
		/// before SetParam and after Dispose.
		/// </summary>
		protected InternalContents _contents;

		#endregion

		//--------------------------------------------------
		#region コンストラクタ

		public GetAdvertisementRequest(AsyncWebInfo initializer, NicoUserInfo userInfo)
			: base(initializer, userInfo)
		{

		}

		public GetAdvertisementRequest(NicoHttpRequest parent)
			: base(parent)
		{

		}

		#endregion

		//--------------------------------------------------
		#region デストラクタ

		public override void Dispose()
		{
			if (this._isDisposed == false)
			{
				// Clears the contents under the same lock as OnAsyncCompleted, so a completion in
				// progress never sees them vanish halfway.
				lock (_syncTask)
				{
					this._contents = null;
					base.Dispose();
				}
			}
		}

		#endregion

		//--------------------------------------------------
		#region プロパティ

		public override Int32 TypeId
		{
			get
			{
				return (int)NicoRequestType.GetAdvertisement;
			}
		}

		#endregion

		//--------------------------------------------------
		#region パブリックメソッド

		internal void SetParam(String[] videoId, String referer)
		{
			// Replaces any earlier parameters. This is the precondition for GetResponse and
			// BeginGetResponse.
			this._contents = new InternalContents(videoId, referer);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new GetAdvertisementResponse(this, this._response, this._contents);
		}

		internal override AsyncWebResponse GetResponse()
		{
			// Refuses to start without parameters, rather than failing later inside the worker.
			if (this._contents == null)
			{
				throw new InvalidOperationException();
			}
			return base.GetResponse();
		}

		internal override void BeginGetResponse()
		{
			if (this._contents == null)
			{
				throw new InvalidOperationException();
			}
			base.BeginGetResponse();
		}

		internal GetAdvertisementResponse EndGetResponse()
		{
			// A cancelled request has no usable result, so this throws instead of returning a
			// response.
			if (this._cancelled)
			{
				throw new InvalidOperationException();
			}
			return new GetAdvertisementResponse(this, this._response, this._contents);
		}

		#endregion

		//--------------------------------------------------
		#region プロテクテッドメソッド

		protected override void RequestWorker()
		{
			try
			{
				// Checks for cancellation before any network work starts.
				this.RaiseExceptionIfCancelled();

				// The endpoint template takes the callback name as its first format argument. Each
				// ID is then appended followed by "%2C", an encoded comma.
				StringBuilder builder = new StringBuilder(String.Format(_userInfo.Url.GetAdvertisement, "callback"));
				for (Int32 i = 0; i < this._contents.VideoIds.Length; i++)
				{
					builder.Append(this._contents.VideoIds[i] + "%2C");
				}
				// Drops the trailing "%2C". For IDs ["sm1","sm2"] the text ends "sm1%2Csm2%2C" and
				// becomes "sm1%2Csm2". VideoIds must not be empty, or the last three characters of
				// the template itself are cut.
				String url = builder.ToString(0, builder.Length - 3);

				this.HttpGetResponse(url, _contents.Referer);

				MultiLineString text = this.GetResponseText();
				// Removes the JSONP wrapper: 9 characters for "callback(" at the front and 2 at
				// the end, 11 in total. For example, "callback([..]);" of length L yields the L-11
				// characters "[..]".
				_contents.RawData = text.ToString("callback".Length + 1, text.Length - ("callback".Length + 3));
				// An empty payload leaves the advertisement list untouched and skips parsing.
				if (_contents.RawData.Length > 0) _contents.SetJsonString();
			}
			catch (Exception e)
			{
				// Every failure, including cancellation, surfaces as GetAdvertisementException
				// with the original error kept as the inner exception.
				throw new GetAdvertisementException(e);
			}
		}

		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			// Only this request's own completion is handled here. Completions from other requests
			// pass to the base unchanged.
			if (request == this)
			{
				lock (_syncTask)
				{
					// Closes the response before the event arguments and handlers see it.
					this.CloseResponse();

					GetAdvertisementCompletedEventArgs e = new GetAdvertisementCompletedEventArgs(new GetAdvertisementResponse(this, this._response, this._contents), this._contents);

					CompletedInvoke(this._invoker, this.GetAdvertisementCompleted, this, e);
					// Clears the subscribers after the call, so each handler fires at most once
					// and is not kept alive by the request.
					this.GetAdvertisementCompleted = null;

					// Passes the same event arguments on, so base-level listeners see the same
					// data as the typed event.
					base.OnAsyncCompleted(this, this._response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.GetAdvertisementCompletedDelegate callback, NicoHttpRequest sender, GetAdvertisementCompletedEventArgs args)
		{
			if (callback != null)
			{
				// When the invoker reports that a thread switch is needed, the callback is
				// marshalled through InvokerInvoke. Otherwise it runs on the current thread. A
				// null callback does nothing.
				if (invoker != null && invoker.InvokeRequired == true)
				{
					InvokerInvoke(invoker, new InvokeDelegate(delegate() { callback(sender, args); }), null);
				}
				else
				{
					callback(sender, args);
				}
			}
		}

		#endregion
	}
	#endregion

	#region GetAdvertisementResponseクラス

	/// <summary>
	/// Pairs the request, the raw WebResponse and the parsed contents. The explicit interface
	/// members give COM clients wrapped values built on each read.
	/// </summary>
	[ComDefaultInterface(typeof(IGetAdvertisementResponse))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GetAdvertisementResponse : NicoHttpResponse<GetAdvertisementContents>, IGetAdvertisementResponse
	{
		//--------------------------------------------------
		#region コンストラクタ

		public GetAdvertisementResponse(AsyncWebRequest request, WebResponse response, GetAdvertisementContents contents)
			: base(request, response, contents)
		{

		}

		#endregion
		//--------------------------------------------------
		#region プロパティ

		ExceptionInfo IGetAdvertisementResponse.Error
		{
			get
			{
				return new ExceptionInfo(this._request.Error);
			}
		}

		GetAdvertisementContents IGetAdvertisementResponse.Contents
		{
			get
			{
				return _contents;
			}
		}

		Int32 IGetAdvertisementResponse.ContentLength
		{
			get
			{
				// Narrows the long content length to Int32 for the interface.
				return (Int32)_response.ContentLength;
			}
		}

		WebCookieCollection IGetAdvertisementResponse.Cookies
		{
			get
			{
				// The HTTP-specific members cast to HttpWebResponse, so they throw
				// InvalidCastException if the underlying response is of another type.
				return new WebCookieCollection(((HttpWebResponse)_response).Cookies);
			}
		}

		WebHeaders IGetAdvertisementResponse.Headers
		{
			get
			{
				return new WebHeaders(_response.Headers);
			}
		}

		String IGetAdvertisementResponse.ProtocolVersion
		{
			get
			{
				return ((HttpWebResponse)_response).ProtocolVersion.ToString();
			}
		}

		String IGetAdvertisementResponse.ResponseUri
		{
			get
			{
				return _response.ResponseUri.AbsoluteUri;
			}
		}

		Int32 IGetAdvertisementResponse.StatusCode
		{
			get
			{
				return (Int32)((HttpWebResponse)_response).StatusCode;
			}
		}

		#endregion
	}
	#endregion
}
