using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// Target stream and progress of a download into a caller's stream. Size is the absolute end
	/// position (start plus the content length), or -1 when the server gives no length.
	/// </summary>
	[DebuggerDisplay(@"Url = {Url}, Size = {Size}, Download = {Download}")]
	[ComVisible(false)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HttpDownloadStreamContents
	{
		public HttpDownloadStreamContents()
		{
			this._url = "";
			this._referer = "";
			this._param = "";
		}

		public string Url
		{
			get
			{
				return this._url;
			}
		}

		public string Referer
		{
			get
			{
				return this._referer;
			}
		}

		public string Param
		{
			get
			{
				return this._param;
			}
		}

		public Stream Stream
		{
			get
			{
				return this._stream;
			}
		}

		public long Resume
		{
			get
			{
				return this._start;
			}
		}

		public long Length
		{
			get
			{
				return this._length;
			}
		}

		public long Size
		{
			get
			{
				return this._size;
			}
		}

		public long Download
		{
			get
			{
				return this._download;
			}
		}

		protected string _url;

		protected string _referer;

		protected string _param;

		protected Stream _stream;

		protected long _start;

		protected long _length;

		protected long _size;

		protected long _download;
	}

	/// <summary>
	/// Response to a download into a stream.
	/// </summary>
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[ComVisible(false)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HttpDownloadStreamResponse : AsyncHttpResponse<HttpDownloadStreamContents>
	{
		public HttpDownloadStreamResponse(AsyncWebRequest request, WebResponse response, HttpDownloadStreamContents contents) :
			base(request, response, contents)
		{
		}
	}

	/// <summary>
	/// Event data for a finished download into a stream.
	/// </summary>
	[ComVisible(false)]
	public class HttpDownloadStreamCompletedEventArgs : AsyncHttpEventArgs<HttpDownloadStreamResponse, HttpDownloadStreamContents>
	{
		public HttpDownloadStreamCompletedEventArgs(HttpDownloadStreamResponse response, HttpDownloadStreamContents contents)
			: base(response, contents)
		{
		}
	}
}
