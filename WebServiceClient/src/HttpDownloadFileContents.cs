/*
 * Holds the state of one HTTP file download: the source URL, referer, parameter string, the local
 * target path, the byte counters and a format analyzer. Only FullPath can be set from outside;
 * every other field is protected and has a read-only property, so derived types fill it in.
 * Directory, FileName and FileExt are derived from FullPath each time they are read. Each counter
 * is a long on the class, and the COM interface sees it as an int through an explicit
 * implementation that casts it.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace WebServiceClient
{
	[DebuggerDisplay(@"Url = {Url}, Size = {Size}")]
	[ComDefaultInterface(typeof(IHttpDownloadFileContents))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HttpDownloadFileContents : IHttpDownloadFileContents
	{
		/// <summary>
		/// Strings start empty rather than null, so the string getters never return null for a new
		/// instance. The counters start at zero and the analyzer starts as null.
		/// </summary>
		public HttpDownloadFileContents()
		{
			this._url = "";
			this._referer = "";
			this._param = "";
			this._fullPath = "";
		}

		public IFormatAnalyzer FormatAnalyzer
		{
			get
			{
				return this._analyzer;
			}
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

		public string FullPath
		{
			get
			{
				return this._fullPath;
			}
			set
			{
				this._fullPath = value;
			}
		}

		/// <summary>
		/// This is recomputed from FullPath on every read, so setting FullPath also changes
		/// FileName and FileExt. For example, "C:\dl\movie.mp4" gives "C:\dl", "movie" and ".mp4".
		/// </summary>
		public string Directory
		{
			get
			{
				return System.IO.Path.GetDirectoryName(this._fullPath);
			}
		}

		public string FileName
		{
			get
			{
				return System.IO.Path.GetFileNameWithoutExtension(this._fullPath);
			}
		}

		public string FileExt
		{
			get
			{
				return System.IO.Path.GetExtension(this._fullPath);
			}
		}

		public long Resume
		{
			get
			{
				return this._start;
			}
		}

		/// <summary>
		/// In the default unchecked context, the cast keeps only the low 32 bits. A value above
		/// int.MaxValue wraps, so 3,000,000,000 becomes -1,294,967,296.
		/// </summary>
		int IHttpDownloadFileContents.Resume
		{
			get
			{
				return (int)this._start;
			}
		}

		public long Size
		{
			get
			{
				return this._size;
			}
		}

		int IHttpDownloadFileContents.Size
		{
			get
			{
				return (int)this._size;
			}
		}

		public long Download
		{
			get
			{
				return this._download;
			}
		}

		int IHttpDownloadFileContents.Download
		{
			get
			{
				return (int)this._download;
			}
		}

		public long Milliseconds
		{
			get
			{
				return this._milliseconds;
			}
		}

		int IHttpDownloadFileContents.Milliseconds
		{
			get
			{
				return (int)this._milliseconds;
			}
		}

		/// <summary>
		/// No setter in this class writes these fields, except the one for _fullPath, so derived
		/// types must assign them.
		/// </summary>
		protected IFormatAnalyzer _analyzer;

		protected string _url;

		protected string _referer;

		protected string _param;

		protected string _fullPath;

		protected long _size;

		protected long _start;

		protected long _download;

		protected long _milliseconds;
	}
}
