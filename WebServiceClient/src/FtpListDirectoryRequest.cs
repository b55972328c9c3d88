/*
 * Lists a remote directory and turns the listing into entries. After SetParam, RequestWorker opens
 * a ListDirectoryDetails or ListDirectory request and reads the whole response as text. It passes
 * that text to SetEntries, which adds an entry per line to the contents. Any failure there except
 * AbortRequestException is rethrown wrapped in FtpListDirectoryException. OnAsyncCompleted then
 * closes the response and raises FtpListDirectoryCompleted once with the filled contents.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Lists a remote directory, with details (ListDirectoryDetails, UNIX or DOS lines) or names
	/// only (ListDirectory); any failure but a cancel reaches callers as FtpListDirectoryException.
	/// Raises FtpListDirectoryCompleted once when done.
	/// </summary>
	[ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class FtpListDirectoryRequest : AsyncFtpRequest
	{
		protected FtpListDirectoryRequest.InternalContents _contents;
		private AsyncWebClient.FtpListDirectoryCompletedDelegate _listDirectoryCompleted;

		public FtpListDirectoryRequest(AsyncWebRequest.AsyncWebInfo initializer) : base(initializer)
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
				base.Dispose();
			}
		}

		public event AsyncWebClient.FtpListDirectoryCompletedDelegate FtpListDirectoryCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_listDirectoryCompleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_listDirectoryCompleted -= value;
			}
		}

		public override int TypeId
		{
			get
			{
				return (int)WebRequestType.FtpListDirectory;
			}
		}

		internal void SetParam(string remotePath, bool isDetails)
		{
			_contents = new FtpListDirectoryRequest.InternalContents(remotePath, isDetails);
		}

		protected override AsyncWebResponse CreateResponse()
		{
			return new FtpListDirectoryResponse(this, _response, _contents);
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
			try
			{
				// Listings are always requested in binary mode, whatever the detail setting is.
				FtpOpenRequest(_contents.RemotePath, _contents.IsDetails ? WebRequestMethods.Ftp.ListDirectoryDetails : WebRequestMethods.Ftp.ListDirectory, true);
				FtpGetResponse();
				_contents.SetEntries(GetResponseText().ToString());
			}
			catch (Exception ex) when (!(ex is AbortRequestException))
			{
				// AbortRequestException is excluded by the filter, so a cancel surfaces as itself
				// and is not reported as a listing error.
				throw new FtpListDirectoryException(ex);
			}
		}

		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (request == this)
			{
				lock (_syncTask)
				{
					CloseResponse();
					FtpListDirectoryCompletedEventArgs e = new FtpListDirectoryCompletedEventArgs(new FtpListDirectoryResponse(this, _response, _contents), _contents);
					EventInvoke(_invoker, _listDirectoryCompleted, this, e);
					// Clearing the handlers after raising them keeps them from being called again
					// for this request.
					_listDirectoryCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else
			{
				base.OnAsyncCompleted(request, response, args);
			}
		}

		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : FtpListDirectoryContents
		{
			public InternalContents(string remotePath, bool isDetails)
			{
				_remotePath = (remotePath != null) ? remotePath : "";
				_isDetails = isDetails;
				// The entry list starts empty, and SetEntries only ever appends to it.
				_entries = new FtpListEntries();
			}

			/// <summary>
			/// One entry per line; detail lines that parse as neither UNIX nor DOS (such as
			/// "total 8") are skipped.
			/// </summary>
			public void SetEntries(string text)
			{
				// One timestamp taken before the loop is passed to every detail line, so all lines
				// are parsed against the same current time.
				DateTime now = DateTime.Now;
				// Splitting on both CR and LF with empty entries removed turns "a\r\nb\r\n" into
				// just "a" and "b", with no blank lines between them.
				foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (_isDetails)
					{
						// ParseDetails returns null for lines it cannot read, and those lines are
						// dropped.
						FtpListEntry entry = FtpListEntry.ParseDetails(line, now);
						if (entry != null)
						{
							_entries.Add(entry);
						}
					}
					else
					{
						// A names-only listing has no details, so each entry gets size -1, an
						// empty string and DateTime.MinValue for the missing fields.
						_entries.Add(new FtpListEntry(line, -1L, "", DateTime.MinValue));
					}
				}
			}
		}
	}
}
