/*
 * Downloads one video file in two steps: a child AllVideoInfoRequest fetches the video info, then
 * the file itself is fetched to a temp path and moved to its final path. SetParam must be called
 * first, and GetPath needs the video info, so GetVideoFile only works after GetVideoInfo has
 * stored it. _start is shared between GetVideoFile and HttpGetRequest: it is set from the leftover
 * temp file before the GET so that a Range header is sent, and it is reset to 0 if the server
 * ignores the range. The Begin, progress and completion events are raised from GetVideoFile,
 * OnAsyncProgress and OnAsyncCompleted.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
#region DownloadVideoRequest

	/// <summary>
	/// ニコニコ動画の動画ファイルをダウンロードする要求。
	/// 動画情報 (AllVideoInfo) を取得し、パスの書式の &lt;TITLE&gt;、&lt;ID&gt; を動画情報から、
	/// &lt;EXT&gt; をフォーマット解析から埋めて、一時ファイルに書き込んでから保存先に移動します。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IAsyncWebRequest))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class DownloadVideoRequest
		: NicoHttpRequest
	{
	#region -Constructor
		public DownloadVideoRequest(AsyncWebInfo initializer, NicoUserInfo userInfo)
			: base(initializer, userInfo)
		{
		}
	#endregion
		
		public override void Dispose()
		{
			// Clears the contents under _syncTask, so OnAsyncCompleted, which takes the same lock,
			// never sees them disappear mid-call.
			if (!_isDisposed) {
				lock (_syncTask) {
					_contents = null;
					base.Dispose();
				}
			}
		}
		
		public event NicoServiceClient.DownloadVideoBeginDelegate DownloadVideoBegin
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _downloadVideoBegin += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _downloadVideoBegin -= value; }
		}
		
		public event NicoServiceClient.DownloadVideoProgressDelegate DownloadVideoProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _downloadVideoProgress += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _downloadVideoProgress -= value; }
		}
		
		public event NicoServiceClient.DownloadVideoCompletedDelegate DownloadVideoCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _downloadVideoCompleted += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _downloadVideoCompleted -= value; }
		}
		
		public override int TypeId
		{
			get { return (int)NicoRequestType.DownloadVideo; }
		}
		
		/// <summary>
		/// pathFormat は保存先のパスの書式です (例: "dir\&lt;TITLE&gt;(&lt;ID&gt;).&lt;EXT&gt;")。
		/// resume が真なら、残っている一時ファイルの続きからダウンロードします。
		/// getComment と useCache は内容に保持するだけで、この要求はコメントの取得もキャッシュの使用もしません。
		/// </summary>
		internal void SetParam(string videoId, string pathFormat, bool getComment, bool resume, bool useCache)
		{
			_contents = new InternalContents(videoId, pathFormat, getComment, resume, useCache);
		}
		
		protected override AsyncWebResponse CreateResponse()
		{
			return new DownloadVideoResponse(this, _response, _contents);
		}
		
		internal override AsyncWebResponse GetResponse()
		{
			if (_contents == null) {
				throw new InvalidOperationException();
			}
			return base.GetResponse();
		}
		
		internal override void BeginGetResponse()
		{
			if (_contents == null) {
				throw new InvalidOperationException();
			}
			base.BeginGetResponse();
		}
		
		/// <summary>
		/// 未ログインなら InvalidSessionException、削除された動画なら DeletedVideoException をスローします。
		/// </summary>
		protected override void RequestWorker()
		{
			RaiseExceptionIfCancelled();
			GetVideoInfo();
			GetVideoFile();
		}
		
		protected void GetVideoInfo()
		{
			// The using block disposes the child request even when one of the checks below throws.
			using (AllVideoInfoRequest request = OpenChildRequest(typeof(AllVideoInfoRequest), this) as AllVideoInfoRequest) {
				request.SetParam(_contents.VideoId);
				AllVideoInfoResponse response = request.GetResponse() as AllVideoInfoResponse;
				RaiseExceptionIfImpracticality(response, response.Contents.LoggedIn);
				AllVideoInfoContents info = response.Contents;
				// The info is stored before the deleted check, so the contents still hold it after
				// a DeletedVideoException.
				_contents.VideoInfo = info;
				if (info.Deleted != NicoDeletedStatus.Living) {
					throw new DeletedVideoException(info.Deleted, info.ErrorCode, info.ErrorDescription);
				}
			}
		}
		
		/// <summary>
		/// 動画ファイルを一時ファイルに書き込み、完了したら保存先に移動します。
		/// 先頭のブロックで形式を判別して保存先を決めてから DownloadVideoBegin を発生させるので、
		/// そのハンドラでキャンセルすればファイルは書き込まれません。
		/// </summary>
		protected void GetVideoFile()
		{
			// The temp path fills <EXT> with "tmp"; for example, the format
			// "d\<TITLE>(<ID>).<EXT>" and id x1 give d/<title>(x1).tmp where '/' is the separator.
			_contents.TempPath = _contents.GetPath("tmp");
			_start = 0L;
			if (_contents.Resume && File.Exists(_contents.TempPath)) {
				// This must be set before the GET below, because HttpGetRequest reads _start to
				// add the Range header.
				_start = new FileInfo(_contents.TempPath).Length;
			}
			HttpGetResponse(_contents.VideoInfo.FileUrl, String.Format(_userInfo.Url.GetFlvReferer, _contents.VideoId));
			RaiseExceptionIfErrorStatus();
			// Range に応じない (200 が返った) 場合は最初から書き直します。
			if ((_response as HttpWebResponse).StatusCode != HttpStatusCode.PartialContent) {
				_start = 0L;
			}
			long length = _response.ContentLength >= 0L ? _response.ContentLength : long.MaxValue;
			// For example, a 3000-byte temp file and a 206 reply with ContentLength 7000 give
			// Download 3000 and Size 10000; after a 200 reply, the offset is 0.
			_contents.SetSize(_start, _response.ContentLength >= 0L ? _start + _response.ContentLength : -1L, _response.ContentType);
			
			using (Stream readStream = _response.GetResponseStream()) {
				byte[] head = new byte[BlockSize];
				int headSize = 0;
				int analyzedSize;
				int count;
				if (_start > 0L) {
					// 続きの場合は一時ファイルの先頭で判別し、読んだ先頭は書き込みません。
					using (FileStream tempStream = new FileStream(_contents.TempPath, FileMode.Open, FileAccess.Read)) {
						analyzedSize = tempStream.Read(head, 0, head.Length);
					}
				}
				else {
					// Read may return fewer bytes than requested, so this loops until the block is
					// full or the stream ends; a body shorter than BlockSize leaves headSize
					// smaller.
					while (headSize < head.Length && (count = readStream.Read(head, headSize, head.Length - headSize)) > 0) {
						headSize += count;
					}
					analyzedSize = headSize;
				}
				_formatAnalyzer.Analysis(ref head, analyzedSize, 0L);
				// The analyzer's extension loses its leading dot before it fills <EXT>; for
				// example, ".mp4" becomes "mp4".
				_contents.FullPath = _contents.GetPath(_formatAnalyzer.Extension.TrimStart('.'));
				
				// Begin is raised after FullPath is known and before the temp file is opened, so a
				// handler can read or change FullPath, which the final move reads again.
				EventInvoke(_invoker, _downloadVideoBegin, this, new DownloadVideoBeginEventArgs(new DownloadVideoResponse(this, _response, _contents), _contents));
				RaiseExceptionIfCancelled();
				
				// Create truncates a stale temp file when the download starts from 0, including
				// after a 200 reply to a Range request.
				using (FileStream writeStream = new FileStream(_contents.TempPath, _start > 0L ? FileMode.Open : FileMode.Create, FileAccess.Write)) {
					writeStream.Write(head, 0, headSize);
					// The limit excludes the head that was already written; with an unknown
					// length, long.MaxValue minus headSize is still effectively unlimited.
					CopyStreamData(readStream, writeStream, _start + headSize, length - headSize);
				}
			}
			// A cancel during the copy raises an exception here and skips the move, leaving the
			// temp file where a later resume looks for it.
			RaiseExceptionIfCancelled();
			// Equal paths mean the format yields the same name for both extensions, as with a
			// format that has no <EXT>, so the file is already in place.
			if (_contents.TempPath != _contents.FullPath) {
				if (File.Exists(_contents.FullPath)) {
					// File.Move fails when the destination exists, so an older file at the final
					// path is removed first.
					File.Delete(_contents.FullPath);
				}
				File.Move(_contents.TempPath, _contents.FullPath);
			}
		}
		
		/// <summary>
		/// 一時ファイルが残っていれば、その続きを Range で要求します。
		/// </summary>
		protected override HttpWebRequest HttpGetRequest(string url, string referer, string param)
		{
			HttpWebRequest request = base.HttpGetRequest(url, referer, param);
			if (_start > 0L) {
				request.AddRange(_start);
			}
			return request;
		}
		
		protected override void OnAsyncProgress(AsyncWebRequest request, long download, long milliseconds)
		{
			if (object.ReferenceEquals(this, request)) {
				// Progress from this request updates the contents and raises DownloadVideoProgress
				// instead of going to the base; only the progress of other requests reaches the
				// base handler.
				_contents.SetProgress(download, milliseconds);
				EventInvoke(_invoker, _downloadVideoProgress, this, new DownloadVideoProgressEventArgs(new DownloadVideoResponse(this, _response, _contents), _contents));
			}
			else {
				base.OnAsyncProgress(request, download, milliseconds);
			}
		}
		
		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (object.ReferenceEquals(this, request)) {
				lock (_syncTask) {
					CloseResponse();
					DownloadVideoCompletedEventArgs e = new DownloadVideoCompletedEventArgs(new DownloadVideoResponse(this, _response, _contents), _contents);
					EventInvoke(_invoker, _downloadVideoCompleted, this, e);
					// All three handlers are cleared after completion, so no earlier subscriber is
					// called again.
					_downloadVideoBegin = null;
					_downloadVideoProgress = null;
					_downloadVideoCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else {
				base.OnAsyncCompleted(request, response, args);
			}
		}
		
	#region -Variables
		protected InternalContents _contents;
		/// <summary>
		/// リジュームで再開する位置。
		/// </summary>
		protected long _start;
		private NicoServiceClient.DownloadVideoBeginDelegate _downloadVideoBegin;
		private NicoServiceClient.DownloadVideoProgressDelegate _downloadVideoProgress;
		private NicoServiceClient.DownloadVideoCompletedDelegate _downloadVideoCompleted;
	#endregion
		
	#region -InternalContents
		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents
			: DownloadVideoContents
		{
			public InternalContents(string videoId, string pathFormat, bool getComment, bool resume, bool useCache)
			{
				_videoId = videoId ?? "";
				_pathFormat = pathFormat ?? "";
				_getComment = getComment;
				_resume = resume;
				_useCache = useCache;
			}
			
			public new AllVideoInfoContents VideoInfo {
				get { return _videoInfo; }
				set { _videoInfo = value; }
			}
			
			/// <summary>
			/// パスの書式を埋めます。区切り文字 '\' はこの環境の区切り文字として扱います。
			/// </summary>
			internal string GetPath(string extension)
			{
				// Separators are converted before the title is inserted, so that step never
				// touches the title; the title also passes through ReplaceInvalidFileNameChars
				// first.
				return _pathFormat.Replace('\\', Path.DirectorySeparatorChar)
					.Replace("<TITLE>", FileIOHelper.ReplaceInvalidFileNameChars(_videoInfo.Title))
					.Replace("<ID>", _videoId)
					.Replace("<EXT>", extension);
			}
			
			internal void SetSize(long start, long size, string contentType)
			{
				// Download starts at the resume offset, and a null content type becomes an empty
				// string.
				_download = start;
				_size = size;
				_contentType = contentType ?? "";
			}
			
			internal void SetProgress(long download, long milliseconds)
			{
				_download = download;
				_milliseconds = milliseconds;
			}
		}
	#endregion
	}

#endregion
}
