/*
 * Runs one HTTP GET and writes the body to a local file. SetParam must come first, or GetResponse
 * and BeginGetResponse throw InvalidOperationException. HttpGetRequest adds a range when resuming.
 * RequestWorker checks the status, sets the sizes, raises Begin, copies the body, and checks for
 * cancellation. Progress and completion callbacks update the shared contents and raise their
 * events. Completed handlers are dropped after they fire, and Dispose clears the remaining state
 * under _syncTask.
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
	/// GETs one URL into a local file. A resume position above 0 sends a Range header, appends to
	/// the file at that position and refuses a reply other than 206. Raises DownloadFileBegin after
	/// the headers (the handler may change FullPath), DownloadFileProgress while copying and
	/// DownloadFileCompleted once when done.
	/// </summary>
	[ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class HttpDownloadFileRequest : AsyncHttpRequest
	{
		protected HttpDownloadFileRequest.InternalContents _contents;
		private AsyncWebClient.DownloadFileBeginDelegate _downloadFileBegin;
		private AsyncWebClient.DownloadFileProgressDelegate _downloadFileProgress;
		private AsyncWebClient.DownloadFileCompletedDelegate _downloadFileCompleted;

		public HttpDownloadFileRequest(AsyncWebRequest.AsyncWebInfo initializer) : base(initializer)
		{
		}

		public override void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			lock (_syncTask)
			{
				_contents = null;
				_downloadFileBegin = null;
				_downloadFileProgress = null;
				base.Dispose();
			}
		}

		public event AsyncWebClient.DownloadFileBeginDelegate DownloadFileBegin
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_downloadFileBegin += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_downloadFileBegin -= value;
			}
		}

		public event AsyncWebClient.DownloadFileProgressDelegate DownloadFileProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_downloadFileProgress += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_downloadFileProgress -= value;
			}
		}

		public event AsyncWebClient.DownloadFileCompletedDelegate DownloadFileCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_downloadFileCompleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_downloadFileCompleted -= value;
			}
		}

		public override int TypeId
		{
			get
			{
				return (int)WebRequestType.DownloadFile;
			}
		}

		internal void SetParam(string url, string referer, string param, string fullPath, long resume)
		{
			// Null strings become empty strings, and Size starts at -1 until the response headers
			// arrive.
			_contents = new HttpDownloadFileRequest.InternalContents(url, referer, param, fullPath, resume, _formatAnalyzer);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new HttpDownloadFileResponse(this, _response, _contents);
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
			// Error statuses throw here, before the file is opened.
			RaiseExceptionIfErrorStatus();
			// Example: with Resume 500, a 200 reply would carry the body from byte 0 rather than
			// from 500, so any status other than 206 throws IOResumeException.
			if (_contents.Resume > 0L && ((HttpWebResponse)_response).StatusCode != HttpStatusCode.PartialContent)
			{
				throw new IOResumeException();
			}
			// Example: Resume 500 with a ContentLength of 1500 gives Size 2000. A ContentLength of
			// -1 (unknown) gives Size -1.
			_contents.Size = (_response.ContentLength >= 0L) ? _contents.Resume + _response.ContentLength : -1L;
			_contents.Download = _contents.Resume;
			// Begin is raised before the FileStream is opened, so a FullPath set by a handler
			// chooses which file is written.
			EventInvoke(_invoker, _downloadFileBegin, this, new HttpDownloadFileBeginEventArgs(new HttpDownloadFileResponse(this, _response, _contents), _contents));
			RaiseExceptionIfCancelled();
			// When resuming, OpenOrCreate keeps the existing bytes. Otherwise Create empties or
			// creates the file. The copy is given Resume as its start and no length limit.
			using (Stream readStream = _response.GetResponseStream())
			using (FileStream writeStream = new FileStream(_contents.FullPath, (_contents.Resume > 0L) ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				CopyStreamData(readStream, writeStream, _contents.Resume, long.MaxValue);
			}
			RaiseExceptionIfCancelled();
		}

		protected override HttpWebRequest HttpGetRequest(string url, string referer, string param)
		{
			HttpWebRequest request = base.HttpGetRequest(url, referer, param);
			if (_contents.Resume > 0L)
			{
				// AddRange with one value requests everything from that byte to the end, e.g.
				// "bytes=500-".
				request.AddRange(_contents.Resume);
			}
			return request;
		}

		protected override void OnAsyncProgress(AsyncWebRequest request, long download, long milliseconds)
		{
			if (request == this)
			{
				// The copy was started at Resume rather than 0, so the reported count is stored as
				// it is, unlike the FTP upload, which adds Resume back.
				_contents.Download = download;
				_contents.Milliseconds = milliseconds;
				EventInvoke(_invoker, _downloadFileProgress, this, new HttpDownloadFileProgressEventArgs(new HttpDownloadFileResponse(this, _response, _contents), _contents));
			}
			// The base is called for every request, including requests other than this one.
			base.OnAsyncProgress(request, download, milliseconds);
		}

		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (request == this)
			{
				lock (_syncTask)
				{
					CloseResponse();
					HttpDownloadFileCompletedEventArgs e = new HttpDownloadFileCompletedEventArgs(new HttpDownloadFileResponse(this, _response, _contents), _contents);
					EventInvoke(_invoker, _downloadFileCompleted, this, e);
					// Clearing the handlers after they fire means Completed runs at most once.
					_downloadFileCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : HttpDownloadFileContents
		{
			public InternalContents(string url, string referer, string param, string fullPath, long resume, IFormatAnalyzer analyzer)
			{
				_url = (url != null) ? url : "";
				_referer = (referer != null) ? referer : "";
				_param = (param != null) ? param : "";
				_fullPath = (fullPath != null) ? fullPath : "";
				// _start holds the resume offset. Zero or less means a full download with no Range
				// header.
				_start = resume;
				_size = -1L;
				_analyzer = analyzer;
			}

			/// <summary>
			/// Each "new" property hides a read-only base property and adds a setter that writes
			/// the same protected field, so handlers reading the public contents see the updated
			/// values.
			/// </summary>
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

			public new long Milliseconds
			{
				get
				{
					return _milliseconds;
				}
				set
				{
					_milliseconds = value;
				}
			}
		}
	}
}
