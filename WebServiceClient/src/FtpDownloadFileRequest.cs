/*
 * Runs one download of a remote file into a local file. SetParam must be called first, because
 * GetResponse and BeginGetResponse throw InvalidOperationException while no contents exist.
 * RequestWorker reads the remote size, opens the download at the resume offset, raises the begin
 * event, then copies the response stream into the file. OnAsyncProgress updates the shared
 * contents and raises progress, and OnAsyncCompleted raises the completed event once under
 * _syncTask. Every event gets the same contents object, so handlers see the current figures.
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
	/// Downloads a remote file into a local file. A resume position above 0 restarts the transfer
	/// there (REST) and writes the file from that position. Raises FtpDownloadFileBegin before the
	/// data is copied, FtpDownloadFileProgress while copying and FtpDownloadFileCompleted once.
	/// </summary>
	[ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class FtpDownloadFileRequest : AsyncFtpRequest
	{
		/// <summary>
		/// This is null until SetParam is called, and Dispose sets it back to null.
		/// </summary>
		protected FtpDownloadFileRequest.InternalContents _contents;
		private AsyncWebClient.FtpDownloadFileBeginDelegate _ftpDownloadFileBegin;
		private AsyncWebClient.FtpDownloadFileProgressDelegate _ftpDownloadFileProgress;
		private AsyncWebClient.FtpDownloadFileCompletedDelegate _ftpDownloadFileCompleted;

		public FtpDownloadFileRequest(AsyncWebRequest.AsyncWebInfo initializer) : base(initializer)
		{
		}

		public override void Dispose()
		{
			// A second Dispose returns at once without taking the lock.
			if (_isDisposed)
			{
				return;
			}
			lock (_syncTask)
			{
				_contents = null;
				_ftpDownloadFileBegin = null;
				_ftpDownloadFileProgress = null;
				base.Dispose();
			}
		}

		public event AsyncWebClient.FtpDownloadFileBeginDelegate FtpDownloadFileBegin
		{
			// Synchronized locks on this instance, so handlers can be added and removed from
			// several threads.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_ftpDownloadFileBegin += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_ftpDownloadFileBegin -= value;
			}
		}

		public event AsyncWebClient.FtpDownloadFileProgressDelegate FtpDownloadFileProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_ftpDownloadFileProgress += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_ftpDownloadFileProgress -= value;
			}
		}

		public event AsyncWebClient.FtpDownloadFileCompletedDelegate FtpDownloadFileCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_ftpDownloadFileCompleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_ftpDownloadFileCompleted -= value;
			}
		}

		public override int TypeId
		{
			get
			{
				return (int)WebRequestType.FtpDownload;
			}
		}

		internal void SetParam(string remotePath, string localPath, bool useBinary, long resume)
		{
			_contents = new FtpDownloadFileRequest.InternalContents(remotePath, localPath, useBinary, resume);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new FtpDownloadFileResponse(this, _response, _contents);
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
			// The size is read before the download request opens, so the begin event already
			// carries it.
			_contents.Size = GetRemoteFileSize(_contents.RemotePath);
			OnAsyncNextRequest(this);
			FtpWebRequest request = FtpOpenRequest(_contents.RemotePath, WebRequestMethods.Ftp.DownloadFile, _contents.UseBinary);
			// With a resume value above 0, the FtpWebRequest asks the server to start the transfer
			// at that byte offset.
			request.ContentOffset = _contents.Resume;
			FtpGetResponse();
			// Progress counts from the resume offset rather than from zero. With a resume of 1000,
			// Download starts at 1000 before any byte is copied.
			_contents.Download = _contents.Resume;
			EventInvoke(_invoker, _ftpDownloadFileBegin, this, new FtpDownloadFileBeginEventArgs(new FtpDownloadFileResponse(this, _response, _contents), _contents));
			// A cancel requested during the begin handlers stops the request before the local file
			// is opened.
			RaiseExceptionIfCancelled();
			// When resuming, OpenOrCreate keeps the bytes already saved. A fresh download uses
			// Create, which empties any existing file.
			using (Stream readStream = _response.GetResponseStream())
			using (FileStream writeStream = new FileStream(_contents.LocalPath, (_contents.Resume > 0L) ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				// The resume position is passed to the copy, so writing continues from that
				// offset.
				CopyStreamData(readStream, writeStream, _contents.Resume, long.MaxValue);
			}
			RaiseExceptionIfCancelled();
		}

		protected override void OnAsyncProgress(AsyncWebRequest request, long download, long milliseconds)
		{
			if (request == this)
			{
				// Only this request's own progress updates the contents and raises the progress
				// event. Every report, including those for other requests, still goes on to the
				// base.
				_contents.Download = download;
				_contents.Milliseconds = milliseconds;
				EventInvoke(_invoker, _ftpDownloadFileProgress, this, new FtpDownloadFileProgressEventArgs(new FtpDownloadFileResponse(this, _response, _contents), _contents));
			}
			base.OnAsyncProgress(request, download, milliseconds);
		}

		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (request == this)
			{
				lock (_syncTask)
				{
					// The response is closed before the completed event args are built, so
					// handlers see a finished transfer.
					CloseResponse();
					FtpDownloadFileCompletedEventArgs e = new FtpDownloadFileCompletedEventArgs(new FtpDownloadFileResponse(this, _response, _contents), _contents);
					EventInvoke(_invoker, _ftpDownloadFileCompleted, this, e);
					// Clearing the handlers after raising them keeps the completed event from
					// being raised a second time.
					_ftpDownloadFileCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : FtpDownloadFileContents
		{
			public InternalContents(string remotePath, string localPath, bool useBinary, long resume)
			{
				// Null paths become "", so the contents never expose null paths.
				_remotePath = (remotePath != null) ? remotePath : "";
				_localPath = (localPath != null) ? localPath : "";
				_useBinary = useBinary;
				_start = resume;
			}

			/// <summary>
			/// This hides the read-only base property with a setter. The request can then record
			/// figures while clients keep the read-only view. Download and Milliseconds below work
			/// the same way.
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
