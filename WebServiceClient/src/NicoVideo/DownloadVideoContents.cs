/*
 * Holds the settings and progress of one video download: the id and path format given up front,
 * the video info fetched before the download, the temp and final paths, and the byte counts. Most
 * properties are read-only, and a derived class sets the values through the protected fields. The
 * int members of IDownloadVideoContents narrow the long counters without a check, so values over
 * int.MaxValue wrap, while the long properties keep the full range.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
#region DownloadVideoContents

	/// <summary>
	/// ニコニコ動画の動画ダウンロードの内容。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDownloadVideoContents))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DebuggerDisplay("VideoId = {VideoId}, FullPath = {FullPath}, Size = {Size}")]
	public class DownloadVideoContents
		: IDownloadVideoContents
	{
	#region -Constructor
		/// <summary>
		/// デフォルトコンストラクタ。文字列は "" で初期化します。
		/// </summary>
		public DownloadVideoContents()
		{
			// Only the strings are initialized here; VideoInfo and Thread start null and the
			// counters start at 0, so Size reads 0 rather than -1 until a size is set.
			_videoId = "";
			_threadKey = "";
			_waybackKey = "";
			_ticket = "";
			_pathFormat = "";
			_tempPath = "";
			_fullPath = "";
			_cachePath = "";
			_contentType = "";
		}
	#endregion
	
	#region -Properties
		/// <summary>
		/// 動画の ID。
		/// </summary>
		public string VideoId {
			get { return _videoId; }
		}
		
		/// <summary>
		/// 動画の情報。ダウンロードの前に取得されます。
		/// </summary>
		public AllVideoInfoContents VideoInfo {
			get { return _videoInfo; }
		}
		
		public bool GetComment {
			get { return _getComment; }
		}
		
		public string ThreadKey {
			get { return _threadKey; }
		}
		
		public string WaybackKey {
			get { return _waybackKey; }
		}
		
		public string Ticket {
			get { return _ticket; }
		}
		
		public NicoThread Thread {
			get { return _thread; }
		}
		
		/// <summary>
		/// 一時ファイルが残っていれば、その続きからダウンロードするかどうか。
		/// </summary>
		public bool Resume {
			get { return _resume; }
		}
		
		/// <summary>
		/// 保存先のパスの書式。&lt;TITLE&gt;、&lt;ID&gt;、&lt;EXT&gt; が置き換えられます。
		/// </summary>
		public string PathFormet {
			get { return _pathFormat; }
		}
		
		public string Directory {
			// Directory, FileName and FileExt are derived from FullPath on every read, so they
			// change whenever FullPath is reassigned; for example, "d/Clip(x1).mp4" gives "d",
			// "Clip(x1)" and ".mp4".
			get { return Path.GetDirectoryName(_fullPath); }
		}
		
		/// <summary>
		/// 拡張子を除いたファイル名。
		/// </summary>
		public string FileName {
			get { return Path.GetFileNameWithoutExtension(_fullPath); }
		}
		
		public string FileExt {
			get { return Path.GetExtension(_fullPath); }
		}
		
		/// <summary>
		/// ダウンロード中のデータを書き込むファイルのパス。完了すると FullPath に移動されます。
		/// </summary>
		public string TempPath {
			get { return _tempPath; }
			set { _tempPath = value; }
		}
		
		public string FullPath {
			get { return _fullPath; }
			// A DownloadVideoBegin handler can change this value, because the request reads it
			// again when it moves the finished file.
			set { _fullPath = value; }
		}
		
		public bool UseCache {
			get { return _useCache; }
			set { _useCache = value; }
		}
		
		public string CachePath {
			get { return _cachePath; }
		}
		
		public long CacheSize {
			get { return _cacheSize; }
		}
		
		int IDownloadVideoContents.CacheSize {
			get { return (int)_cacheSize; }
		}
		
		/// <summary>
		/// 動画ファイルの全体の大きさ (バイト)。
		/// </summary>
		public long Size {
			get { return _size; }
		}
		
		int IDownloadVideoContents.Size {
			get { return (int)_size; }
		}
		
		/// <summary>
		/// 書き込み済みの位置 (バイト)。リジューム時は再開位置を含みます。
		/// </summary>
		public long Download {
			get { return _download; }
		}
		
		int IDownloadVideoContents.Download {
			get { return (int)_download; }
		}
		
		public long Milliseconds {
			get { return _milliseconds; }
		}
		
		int IDownloadVideoContents.Milliseconds {
			get { return (int)_milliseconds; }
		}
		
		public string ContentType {
			get { return _contentType; }
		}
	#endregion
	
	#region -Variables
		protected string _videoId;
		protected AllVideoInfoContents _videoInfo;
		protected bool _getComment;
		protected string _threadKey;
		protected string _waybackKey;
		protected string _ticket;
		protected NicoThread _thread;
		protected bool _resume;
		protected string _pathFormat;
		protected string _tempPath;
		protected string _fullPath;
		protected bool _useCache;
		protected string _cachePath;
		protected long _cacheSize;
		/// <summary>
		/// The total bytes, including any resumed part; -1 when the server sends no length.
		/// </summary>
		protected long _size;
		/// <summary>
		/// Starts at the resume offset and then follows the progress reports.
		/// </summary>
		protected long _download;
		/// <summary>
		/// The elapsed time from the latest progress report.
		/// </summary>
		protected long _milliseconds;
		protected string _contentType;
	#endregion
	}

#endregion
}
