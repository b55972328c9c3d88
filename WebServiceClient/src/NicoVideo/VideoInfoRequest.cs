/*
 * Fetches one video's getflv reply and parses its key=value pairs into the contents, which the
 * response and the completion event args then share. SetParam must run first: GetResponse and
 * BeginGetResponse throw InvalidOperationException while the contents are null. RequestWorker
 * queries by thread id, falling back to the video id, and parses the reply. OnAsyncCompleted
 * notifies subscribers and then runs the base completion. Dispose takes the same task lock as
 * completion, so the two do not interleave.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace WebServiceClient.NicoVideo
{
#region VideoInfoRequest

	/// <summary>
	/// ニコニコ動画の動画情報 (getflv) を取得する要求。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IAsyncWebRequest))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class VideoInfoRequest
		: NicoHttpRequest
	{
	#region -Constructor
		public VideoInfoRequest(AsyncWebInfo initializer, NicoUserInfo userInfo)
			: base(initializer, userInfo)
		{
		}
		
		public VideoInfoRequest(NicoHttpRequest parent)
			: base(parent)
		{
		}
	#endregion
		
		public override void Dispose()
		{
			if (!_isDisposed) {
				// Holding the lock means a completion running on another thread finishes before
				// the contents are cleared, or starts only after they are gone.
				lock (_syncTask) {
					_contents = null;
					base.Dispose();
				}
			}
		}
		
		public event NicoServiceClient.VideoInfoCompletedDelegate VideoInfoCompleted
		{
			// Synchronized accessors stop a concurrent subscribe or unsubscribe from losing a
			// handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _videoInfoCompleted += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _videoInfoCompleted -= value; }
		}
		
		public override int TypeId
		{
			get { return (int)NicoRequestType.VideoInfo; }
		}
		
		/// <summary>
		/// 動画 ID を設定します。スレッド ID が空でなければ、それで問い合わせます。
		/// </summary>
		internal void SetParam(string videoId, string threadId)
		{
			// Each call replaces any earlier contents, discarding values parsed before.
			_contents = new InternalContents(videoId, threadId);
		}
		
		protected override AsyncWebResponse CreateResponse()
		{
			return new VideoInfoResponse(this, _response, _contents);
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
		
		protected override void RequestWorker()
		{
			try {
				RaiseExceptionIfCancelled();
				// A null or empty thread id falls back to the video id; for example, thread id ""
				// with video id "sm9" queries "sm9".
				string id = String.IsNullOrEmpty(_contents.ThreadId) ? _contents.VideoId : _contents.ThreadId;
				// The current local time, converted by TimeHelper, fills the second format
				// argument after the id.
				string url = String.Format(_userInfo.Url.GetFlv, id, TimeHelper.LocaltimeToUnixtime(DateTime.Now, true));
				// The referer is built from the video id even when the query uses the thread id.
				HttpGetResponse(url, String.Format(_userInfo.Url.GetFlvReferer, _contents.VideoId));
				// The login flag comes from the response headers, and SetVideoInfo may still force
				// it to false.
				_contents.SetVideoInfo(GetResponseText().ToString(), NicoUserInfo.IsLoggedIn(_response.Headers));
				// Checked again after the download so a cancel that arrived meanwhile still wins
				// over a finished parse.
				RaiseExceptionIfCancelled();
			}
			catch (Exception ex) {
				// Every failure here, including cancellation and parse errors, reaches callers as
				// VideoInfoException with the cause inside.
				throw new VideoInfoException(ex);
			}
		}
		
		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			// Completions of child requests pass through to the base unchanged.
			if (object.ReferenceEquals(this, request)) {
				lock (_syncTask) {
					CloseResponse();
					VideoInfoCompletedEventArgs e = new VideoInfoCompletedEventArgs(new VideoInfoResponse(this, _response, _contents), _contents);
					CompletedInvoke(_invoker, _videoInfoCompleted, this, e);
					// Cleared after the call so a second completion cannot notify the same
					// handlers again.
					_videoInfoCompleted = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else {
				base.OnAsyncCompleted(request, response, args);
			}
		}
		
		protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.VideoInfoCompletedDelegate callback, NicoHttpRequest sender, VideoInfoCompletedEventArgs args)
		{
			if (callback != null) {
				// Off the invoker's thread the callback is marshalled through it; with no invoker
				// it runs on the current thread.
				if (invoker != null && invoker.InvokeRequired) {
					InvokerInvoke(invoker, new InvokeDelegate(() => callback(sender, args)), null);
				}
				else {
					callback(sender, args);
				}
			}
		}
		
	#region -Variables
		protected InternalContents _contents;
		private NicoServiceClient.VideoInfoCompletedDelegate _videoInfoCompleted;
	#endregion
		
	#region -InternalContents
		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents
			: VideoInfoContents
		{
			public InternalContents(string videoId, string threadId)
			{
				// Null ids become "", which the empty-id fallback in RequestWorker relies on.
				_videoId = videoId ?? "";
				_threadId = threadId ?? "";
			}
			
			/// <summary>
			/// getflv の key=value 形式の応答を解析します。
			/// closed があれば未ログイン (Deleted は None のまま)、deleted があればその削除状態、
			/// error があればそのエラーコード、どれもなければ Deleted を Living にします。
			/// </summary>
			internal void SetVideoInfo(string rawData, bool loggedIn)
			{
				_rawData = rawData;
				// The access time is stamped when parsing happens, not when the request was sent.
				_accessTime = DateTime.Now;
				_loggedIn = loggedIn;
				
				// Keys missing from the reply leave the matching fields at their current values.
				Dictionary<string, string> values = HttpHelper.ParseUrlValues(rawData, Encoding.UTF8);
				string value;
				if (values.TryGetValue("thread_id", out value))          _threadId = value;
				if (values.TryGetValue("optional_thread_id", out value)) _optionalId = value;
				// The value is whole seconds: "125" gives 00:02:05. A non-numeric value throws,
				// and RequestWorker wraps that.
				if (values.TryGetValue("l", out value))                  _length = TimeSpan.FromSeconds(Int32.Parse(value));
				if (values.TryGetValue("url", out value))                _fileUrl = value;
				if (values.TryGetValue("link", out value))               _reportUrl = value;
				if (values.TryGetValue("ms", out value))                 _messageServer = value;
				if (values.TryGetValue("user_id", out value))            _userId = value;
				if (values.TryGetValue("nickname", out value))           _nickname = value;
				// Only "1" counts as true; "0", "" or any other value gives false.
				if (values.TryGetValue("is_premium", out value))         _isPremium = value == "1";
				if (values.TryGetValue("needs_key", out value))          _isCommunityVideo = value == "1";
				if (values.TryGetValue("ng_rv", out value))              _NgRv = value;
				if (values.TryGetValue("hms", out value))                _hms = value;
				if (values.TryGetValue("hmsport", out value))            _hmsp = value;
				if (values.TryGetValue("hmstarget", out value))          _hmst = value;
				if (values.TryGetValue("hmstoken", out value))           _hmstk = value;
				// ng_up は "検索語=置換語&..." をもう一段 URL エンコードした値。
				if (values.TryGetValue("ng_up", out value) && value.Length > 0) {
					foreach (KeyValuePair<string, string> pair in HttpHelper.ParseUrlValues(value, Encoding.UTF8)) {
						_replace.Add(new NicoReplace(pair.Key, pair.Value));
					}
				}
				
				// The checks run in order, so when closed is present any deleted or error key is
				// ignored.
				if (values.TryGetValue("closed", out value)) {
					_loggedIn = false;
				}
				else if (values.TryGetValue("deleted", out value)) {
					// The number is cast straight to the enum and a non-numeric value throws.
					_deleted = (NicoDeletedStatus)Int32.Parse(value);
				}
				else if (values.TryGetValue("error", out value)) {
					_errorCode = value;
				}
				else {
					_deleted = NicoDeletedStatus.Living;
				}
			}
		}
	#endregion
	}

#endregion
}
