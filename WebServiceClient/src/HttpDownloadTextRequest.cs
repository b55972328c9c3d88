/*
 * Runs one HTTP GET and stores the response body as text in its contents. SetParam must come
 * first; without it, GetResponse and BeginGetResponse throw InvalidOperationException.
 * RequestWorker fetches the response, raises an exception on an error status and hands the text
 * from GetResponseText to InternalContents.SetText. OnAsyncCompleted closes the response, raises
 * DownloadTextCompleted with a new response wrapper and then clears its handlers, so this method
 * calls each subscriber at most once.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using WebServiceClient.Text;

namespace WebServiceClient
{
	/// <summary>
	/// GETs one URL and keeps the body as text decoded by the response's charset; raises
	/// DownloadTextCompleted once when done.
	/// </summary>
	[ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class HttpDownloadTextRequest : AsyncHttpRequest
	{
		/// <summary>
		/// Null until SetParam is called and again after Dispose.
		/// </summary>
		protected HttpDownloadTextRequest.InternalContents _contents;
		private AsyncWebClient.DownloadTextCompletedDelegate _downloadTextCompleted;

		public HttpDownloadTextRequest(AsyncWebRequest.AsyncWebInfo initializer) : base(initializer)
		{
		}

		public HttpDownloadTextRequest(AsyncWebRequest parent) : base(parent)
		{
		}

		public override void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			// Clearing under _syncTask keeps Dispose from running in the middle of
			// OnAsyncCompleted, which reads the contents under the same lock.
			lock (_syncTask)
			{
				_contents = null;
				base.Dispose();
			}
		}

		public event AsyncWebClient.DownloadTextCompletedDelegate DownloadTextCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_downloadTextCompleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_downloadTextCompleted -= value;
			}
		}

		public override int TypeId
		{
			get
			{
				return (int)WebRequestType.DownloadText;
			}
		}

		internal void SetParam(string url, string referer, string param)
		{
			_contents = new HttpDownloadTextRequest.InternalContents(url, referer, param);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new HttpDownloadTextResponse(this, _response, _contents);
		}

		internal override AsyncWebResponse GetResponse()
		{
			if (_contents == null)
			{
				throw new InvalidOperationException();
			}
			return base.GetResponse();
		}

		internal override void BeginGetResponse()
		{
			if (_contents == null)
			{
				throw new InvalidOperationException();
			}
			base.BeginGetResponse();
		}

		protected override void RequestWorker()
		{
			HttpGetResponse(_contents.Url, _contents.Referer, _contents.Param);
			// An error status raises an exception before any text is stored, so the contents keep
			// the empty text set by the base constructor.
			RaiseExceptionIfErrorStatus();
			_contents.SetText(GetResponseText());
		}

		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (request == this)
			{
				lock (_syncTask)
				{
					CloseResponse();
					HttpDownloadTextCompletedEventArgs e = new HttpDownloadTextCompletedEventArgs(new HttpDownloadTextResponse(this, _response, _contents), _contents);
					// The handlers run through the request's invoker and are then cleared, so a
					// repeated completion calls no one.
					EventInvoke(_invoker, _downloadTextCompleted, this, e);
					_downloadTextCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : HttpDownloadTextContents
		{
			public InternalContents(string url, string referer, string param)
			{
				// Null arguments become empty strings; the text starts empty through the implicit
				// call to the base constructor.
				_url = (url != null) ? url : "";
				_referer = (referer != null) ? referer : "";
				_param = (param != null) ? param : "";
			}

			public void SetText(MultiLineString text)
			{
				_text = text;
			}
		}
	}
}
