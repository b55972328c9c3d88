/*
 * Runs one HTTP GET and copies the body into a stream the caller supplies, optionally resuming
 * from an offset and stopping after a set number of bytes. SetParam must be called first, because
 * it creates the InternalContents that the GET, the Range header, the size calculation and the
 * progress tracking all read and write. RequestWorker sends the request, checks the reply, works
 * out the expected total size and copies the data. OnAsyncProgress keeps Download current during
 * the copy, and OnAsyncCompleted closes the response, raises DownloadStreamCompleted and then
 * drops its handlers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// GETs one URL into the caller's stream from a start position for a length (-1 to the end);
	/// a start above 0 sends a Range header and a reply other than 206 is refused. Raises
	/// DownloadStreamCompleted once when done.
	/// </summary>
	[ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class HttpDownloadStreamRequest : AsyncHttpRequest
	{
		/// <summary>
		/// Null until SetParam is called and again after Dispose; while it is null, GetResponse and
		/// BeginGetResponse throw InvalidOperationException.
		/// </summary>
		protected HttpDownloadStreamRequest.InternalContents _contents;
		private AsyncWebClient.DownloadStreamCompletedDelegate _downloadStreamCompleted;

		public HttpDownloadStreamRequest(AsyncWebRequest.AsyncWebInfo initializer) : base(initializer)
		{
		}

		public HttpDownloadStreamRequest(AsyncWebRequest parent) : base(parent)
		{
		}

		public override void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			// OnAsyncCompleted reads the contents under the same lock, so Dispose cannot clear
			// them in the middle of a completion.
			lock (_syncTask)
			{
				_contents = null;
				base.Dispose();
			}
		}

		public event AsyncWebClient.DownloadStreamCompletedDelegate DownloadStreamCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_downloadStreamCompleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_downloadStreamCompleted -= value;
			}
		}

		public override int TypeId
		{
			get
			{
				return (int)WebRequestType.DownloadStream;
			}
		}

		internal void SetParam(string url, string referer, string param, Stream stream, long start, long length)
		{
			_contents = new HttpDownloadStreamRequest.InternalContents(url, referer, param, stream, start, length);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new HttpDownloadStreamResponse(this, _response, _contents);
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
			RaiseExceptionIfErrorStatus();
			// With a resume offset, only a 206 Partial Content reply is accepted, because a 200
			// would send the body from its first byte, which does not match the offset.
			if (_contents.Resume > 0L && ((HttpWebResponse)_response).StatusCode != HttpStatusCode.PartialContent)
			{
				throw new IOResumeException();
			}
			// The total size counts the resumed bytes too: Resume 1000 and ContentLength 5000 give
			// 6000, and an unknown ContentLength gives -1.
			long size = (_response.ContentLength >= 0L) ? _contents.Resume + _response.ContentLength : -1L;
			// A requested Length caps the total: Resume 1000, ContentLength 5000 and Length 2000
			// give 3000, and an unknown size with Length 2000 also becomes 3000.
			if (_contents.Length >= 0L && (size < 0L || size > _contents.Resume + _contents.Length))
			{
				size = _contents.Resume + _contents.Length;
			}
			_contents.Size = size;
			_contents.Download = _contents.Resume;
			using (Stream readStream = _response.GetResponseStream())
			{
				// A length of -1 means to the end of the stream.
				CopyStreamData(readStream, _contents.Stream, _contents.Resume, (_contents.Length < 0L) ? long.MaxValue : _contents.Length);
			}
			RaiseExceptionIfCancelled();
			// A seekable stream is set back to 0 so the caller can read it from the start; a
			// non-seekable one is left where the copy ended.
			if (_contents.Stream.CanSeek)
			{
				_contents.Stream.Position = 0L;
			}
		}

		protected override HttpWebRequest HttpGetRequest(string url, string referer, string param)
		{
			HttpWebRequest request = base.HttpGetRequest(url, referer, param);
			if (_contents.Resume > 0L)
			{
				request.AddRange(_contents.Resume);
			}
			return request;
		}

		protected override void OnAsyncProgress(AsyncWebRequest request, long download, long milliseconds)
		{
			// Progress reported by other requests is not stored in these contents and only goes to
			// the base handler.
			if (request == this)
			{
				_contents.Download = download;
			}
			base.OnAsyncProgress(request, download, milliseconds);
		}

		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (request == this)
			{
				lock (_syncTask)
				{
					CloseResponse();
					HttpDownloadStreamCompletedEventArgs e = new HttpDownloadStreamCompletedEventArgs(new HttpDownloadStreamResponse(this, _response, _contents), _contents);
					EventInvoke(_invoker, _downloadStreamCompleted, this, e);
					// The handlers are dropped after this single call, so a repeated completion
					// reaches no earlier subscriber.
					_downloadStreamCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : HttpDownloadStreamContents
		{
			public InternalContents(string url, string referer, string param, Stream stream, long start, long length)
			{
				// Null arguments become empty strings, so Url, Referer and Param are never null;
				// Size starts at -1 until RequestWorker computes it.
				_url = (url != null) ? url : "";
				_referer = (referer != null) ? referer : "";
				_param = (param != null) ? param : "";
				_stream = stream;
				_start = start;
				_length = length;
				_size = -1L;
			}

			public new long Size
			{
				get
				{
					return _size;
				}
				set
				{
					_size = value;
				}
			}

			public new long Download
			{
				get
				{
					return _download;
				}
				set
				{
					_download = value;
				}
			}
		}
	}
}
