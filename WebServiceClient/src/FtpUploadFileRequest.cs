/*
 * Runs one FTP upload as an asynchronous request. SetParam must be called before GetResponse or
 * BeginGetResponse, which throw InvalidOperationException otherwise. RequestWorker optionally
 * reads the remote size, opens the local file and the FTP request, raises Begin, and then copies
 * the remaining bytes. Progress and completion callbacks update the contents and raise the
 * matching events. A single InternalContents object is passed to every response wrapper and event
 * argument built here, so handlers see its values as they change.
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
	/// Uploads a local file. A new file is stored (STOR); otherwise the transfer resumes after the
	/// remote file's current size, sending the rest of the local file with APPE (a missing remote
	/// file counts as size 0). Raises FtpUploadFileBegin before the data is sent,
	/// FtpUploadFileProgress while sending and FtpUploadFileCompleted once.
	/// </summary>
	[ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class FtpUploadFileRequest : AsyncFtpRequest
	{
		protected FtpUploadFileRequest.InternalContents _contents;
		private AsyncWebClient.FtpUploadFileBeginDelegate _ftpUploadFileBegin;
		private AsyncWebClient.FtpUploadFileProgressDelegate _ftpUploadFileProgress;
		private AsyncWebClient.FtpUploadFileCompletedDelegate _ftpUploadFileCompleted;

		public FtpUploadFileRequest(AsyncWebRequest.AsyncWebInfo initializer) : base(initializer)
		{
		}

		/// <summary>
		/// Takes _syncTask, the same lock that OnAsyncCompleted holds, so disposal cannot run in
		/// the middle of completion handling.
		/// </summary>
		public override void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			lock (_syncTask)
			{
				_contents = null;
				_ftpUploadFileBegin = null;
				_ftpUploadFileProgress = null;
				base.Dispose();
			}
		}

		public event AsyncWebClient.FtpUploadFileBeginDelegate FtpUploadFileBegin
		{
			// Synchronized locks on this instance, so concurrent add and remove calls do not lose
			// handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_ftpUploadFileBegin += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_ftpUploadFileBegin -= value;
			}
		}

		public event AsyncWebClient.FtpUploadFileProgressDelegate FtpUploadFileProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_ftpUploadFileProgress += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_ftpUploadFileProgress -= value;
			}
		}

		public event AsyncWebClient.FtpUploadFileCompletedDelegate FtpUploadFileCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_ftpUploadFileCompleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_ftpUploadFileCompleted -= value;
			}
		}

		public override int TypeId
		{
			get
			{
				return (int)WebRequestType.FtpUpload;
			}
		}

		internal void SetParam(string localPath, string remotePath, bool useBinary, bool isCreateNew)
		{
			// Null paths become empty strings inside InternalContents.
			_contents = new FtpUploadFileRequest.InternalContents(localPath, remotePath, useBinary, isCreateNew);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new FtpUploadFileResponse(this, _response, _contents);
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
			// For an append, the current remote size becomes the resume position before the upload
			// request is opened.
			if (!_contents.IsCreateNew)
			{
				_contents.Resume = GetRemoteFileSize(_contents.RemotePath);
				OnAsyncNextRequest(this);
			}
			using (FileStream readStream = new FileStream(_contents.LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				_contents.Size = readStream.Length;
				// Example: a local file of 1000 bytes with a remote size of 400 gives Resume 400,
				// Length 600, and Upload starting at 400. If the remote file is larger than the
				// local one, Length is clamped to 0.
				_contents.Length = Math.Max(0L, readStream.Length - _contents.Resume);
				_contents.Upload = _contents.Resume;
				// STOR is used for a new file and APPE otherwise.
				FtpOpenRequest(_contents.RemotePath, _contents.IsCreateNew ? WebRequestMethods.Ftp.UploadFile : WebRequestMethods.Ftp.AppendFile, _contents.UseBinary);
				// Begin is raised before any data is sent. The cancellation check right after it
				// lets a handler stop the upload before the request stream is opened.
				EventInvoke(_invoker, _ftpUploadFileBegin, this, new FtpUploadFileBeginEventArgs(new FtpUploadFileResponse(this, _response, _contents), _contents));
				RaiseExceptionIfCancelled();
				// The request stream cannot seek, so the local file is positioned instead and the
				// copy starts at 0; progress adds the resume position back.
				readStream.Seek(_contents.Resume, SeekOrigin.Begin);
				try
				{
					using (Stream writeStream = _request.GetRequestStream())
					{
						CopyStreamData(readStream, writeStream, 0L, _contents.Length);
					}
				}
				catch (WebException ex)
				{
					// A WebException that follows a cancellation is reported as
					// AbortRequestException, and any other WebException is rethrown unchanged.
					if (_cancelled)
					{
						throw new AbortRequestException(ex);
					}
					throw;
				}
			}
			RaiseExceptionIfCancelled();
			// The final FTP reply is read only after the using block has closed the request
			// stream.
			FtpGetResponse();
		}

		protected override void OnAsyncProgress(AsyncWebRequest request, long download, long milliseconds)
		{
			if (request == this)
			{
				// The copy counts from 0, so Resume is added back, e.g. Resume 400 plus 250 bytes
				// copied gives Upload 650.
				_contents.Upload = _contents.Resume + download;
				_contents.Milliseconds = milliseconds;
				EventInvoke(_invoker, _ftpUploadFileProgress, this, new FtpUploadFileProgressEventArgs(new FtpUploadFileResponse(this, _response, _contents), _contents));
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
					FtpUploadFileCompletedEventArgs e = new FtpUploadFileCompletedEventArgs(new FtpUploadFileResponse(this, _response, _contents), _contents);
					EventInvoke(_invoker, _ftpUploadFileCompleted, this, e);
					// Clearing the handlers after they fire means Completed runs at most once,
					// even if completion is reported again.
					_ftpUploadFileCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : FtpUploadFileContents
		{
			public InternalContents(string localPath, string remotePath, bool useBinary, bool isCreateNew)
			{
				_localPath = (localPath != null) ? localPath : "";
				_remotePath = (remotePath != null) ? remotePath : "";
				_useBinary = useBinary;
				_isCreateNew = isCreateNew;
			}

			/// <summary>
			/// Each "new" property hides a read-only base property and adds a setter that writes
			/// the same protected field. Values set here are therefore visible through the public
			/// FtpUploadFileContents view.
			/// </summary>
			public new long Resume
			{
				get
				{
					return _start;
				}
				set
				{
					_start = value;
				}
			}

			public long Length
			{
				get
				{
					return _length;
				}
				set
				{
					_length = value;
				}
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

			public new long Upload
			{
				get
				{
					return _upload;
				}
				set
				{
					_upload = value;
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
