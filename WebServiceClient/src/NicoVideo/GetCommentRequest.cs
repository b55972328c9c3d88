/*
 * Fetches one video's comments as a chain of HTTP steps run by RequestWorker. A video-info child
 * request first supplies the thread id, message server and flags. A thread-key query follows for
 * community videos, and a wayback-key query when a date is given. Last, a thread XML element is
 * posted to the message server. Every step reads and writes the one InternalContents created by
 * SetParam, which must run before GetResponse or BeginGetResponse. A progress event fires after
 * the thread is parsed, and the completion event fires once, after which both handler lists are
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;

namespace WebServiceClient.NicoVideo
{
#region GetCommentRequest

	/// <summary>
	/// ニコニコ動画のコメントを取得する要求。
	/// getflv、(コミュニティ動画なら) スレッドキー、(日時の指定があれば) ウェイバックキーを取得してから、
	/// メッセージサーバーにスレッドを要求します。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IAsyncWebRequest))]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	public class GetCommentRequest
		: NicoHttpRequest
	{
	#region -Constructor
		public GetCommentRequest(AsyncWebInfo initializer, NicoUserInfo userInfo)
			: base(initializer, userInfo)
		{
		}
		
		public GetCommentRequest(NicoHttpRequest parent)
			: base(parent)
		{
		}
	#endregion
		
		public override void Dispose()
		{
			// The flag check skips repeated disposal. Clearing the contents under the task lock
			// keeps it from racing OnAsyncCompleted, which reads _contents under the same lock.
			if (!_isDisposed) {
				lock (_syncTask) {
					_contents = null;
					base.Dispose();
				}
			}
		}
		
		public event NicoServiceClient.GetCommentProgressDelegate GetCommentProgress
		{
			// Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe
			// calls on either event do not lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _getCommentProgress += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _getCommentProgress -= value; }
		}
		
		public event NicoServiceClient.GetCommentCompletedDelegate GetCommentCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _getCommentCompleted += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _getCommentCompleted -= value; }
		}
		
		public override int TypeId
		{
			get { return (int)NicoRequestType.GetComment; }
		}
		
		/// <summary>
		/// when が DateTime.MinValue なら最新のコメント、そうでなければその日時より前のコメントを取得します。
		/// resFrom が負の値なら最新から数えた件数です。
		/// </summary>
		internal void SetParam(string videoId, DateTime when, int resFrom)
		{
			// Replaces any earlier contents, so each call starts a fresh result with empty ids and
			// keys and no thread.
			_contents = new InternalContents(videoId, when, resFrom);
		}
		
		protected override AsyncWebResponse CreateResponse()
		{
			return new GetCommentResponse(this, _response, _contents);
		}
		
		internal override AsyncWebResponse GetResponse()
		{
			// Without SetParam there is no video to ask for, so neither synchronous nor
			// asynchronous start is allowed.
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
			// GetVideoInfo must run first, because the key steps and GetThread all read the thread
			// id, community flag, user id and message server that it stores.
			RaiseExceptionIfCancelled();
			GetVideoInfo();
			if (_contents.IsCommunity) {
				GetThreadKey();
			}
			// MinValue means the latest comments, which need no wayback key.
			if (_contents.When != DateTime.MinValue) {
				GetWaybackKey();
			}
			GetThread();
		}
		
		protected void GetVideoInfo()
		{
			using (VideoInfoRequest request = OpenChildRequest(typeof(VideoInfoRequest), this) as VideoInfoRequest) {
				request.SetParam(_contents.VideoId, "");
				VideoInfoResponse response = request.GetResponse() as VideoInfoResponse;
				// The logged-in flag from the info reply is checked before any other info field is
				// used.
				RaiseExceptionIfImpracticality(response, response.Contents.LoggedIn);
				VideoInfoContents info = response.Contents;
				// Any status other than Living stops the fetch with that status and error code, so
				// no key or thread query is sent for a deleted video.
				if (info.Deleted != NicoDeletedStatus.Living) {
					throw new DeletedVideoException(info.Deleted, info.ErrorCode, "");
				}
				_contents.SetVideoInfo(info);
			}
		}
		
		protected void GetThreadKey()
		{
			RaiseExceptionIfCancelled();
			HttpGetResponse(_userInfo.Url.GetThreadKey, _userInfo.Url.GetThreadKeyReferer, CreateThreadParam());
			// The reply body is parsed as URL-encoded pairs. A missing threadkey or force_184
			// becomes "" rather than null, so GetThread can always encode them.
			Dictionary<string, string> values = HttpHelper.ParseUrlValues(GetResponseText().ToString(), Encoding.UTF8);
			string value;
			_contents.ThreadKey = values.TryGetValue("threadkey", out value) ? value : "";
			_contents.Force184 = values.TryGetValue("force_184", out value) ? value : "";
		}
		
		protected void GetWaybackKey()
		{
			RaiseExceptionIfCancelled();
			HttpGetResponse(_userInfo.Url.GetWaybackKey, _userInfo.Url.GetWaybackKeyReferer, CreateThreadParam());
			Dictionary<string, string> values = HttpHelper.ParseUrlValues(GetResponseText().ToString(), Encoding.UTF8);
			string value;
			// A reply without waybackkey leaves "" here, and GetThread still sends the when
			// attribute.
			_contents.WaybackKey = values.TryGetValue("waybackkey", out value) ? value : "";
		}
		
		/// <summary>
		/// GetThreadKey と GetWaybackKey のクエリ文字列 (thread=スレッド ID) を作成します。
		/// </summary>
		private string CreateThreadParam()
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			values.Add("thread", _contents.ThreadId);
			return HttpHelper.CreateUrlValues(values, Encoding.UTF8);
		}
		
		protected void GetThread()
		{
			RaiseExceptionIfCancelled();
			StringBuilder thread = new StringBuilder();
			// Ids are attribute-encoded so that quotes or ampersands cannot break the element.
			// ResFrom is written as a plain integer, negative values included.
			thread.AppendFormat("<thread thread=\"{0}\" version=\"20061206\" res_from=\"{1}\" user_id=\"{2}\"",
				HttpUtility.HtmlAttributeEncode(_contents.ThreadId), _contents.ResFrom, HttpUtility.HtmlAttributeEncode(_contents.UserId));
			if (_contents.When != DateTime.MinValue) {
				// The when attribute carries Unix seconds converted from local time, and always
				// goes out together with the wayback key fetched earlier.
				thread.AppendFormat(" when=\"{0}\" waybackkey=\"{1}\"",
					TimeHelper.LocaltimeToUnixtime(_contents.When), HttpUtility.HtmlAttributeEncode(_contents.WaybackKey));
			}
			if (_contents.IsCommunity) {
				// Community threads also carry the key and force_184 value that GetThreadKey
				// stored.
				thread.AppendFormat(" threadkey=\"{0}\" force_184=\"{1}\"",
					HttpUtility.HtmlAttributeEncode(_contents.ThreadKey), HttpUtility.HtmlAttributeEncode(_contents.Force184));
			}
			// Example with no date and no community flag and ResFrom -100: <thread thread="T"
			// version="20061206" res_from="-100" user_id="U" />.
			thread.Append(" />");
			HttpPostResponse(_contents.MessageServer, _userInfo.Url.GetCommentReferer, "text/xml", thread.ToString());
			string xml = GetResponseText().ToString();
			// Checked again after the network round trip, so a cancellation during the post skips
			// parsing and the progress event.
			RaiseExceptionIfCancelled();
			_contents.Thread = new NicoThread(xml, _contents.ThreadId, _contents.OptionalId, _contents.NicoScriptId);
			// Progress handlers receive a new response wrapper around the same shared contents
			// object.
			EventInvoke(_invoker, _getCommentProgress, this, new GetCommentProgressEventArgs(new GetCommentResponse(this, _response, _contents), _contents));
		}
		
		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			// Only this request's own completion becomes GetCommentCompleted; completions reported
			// for any other request go to the base unchanged.
			if (object.ReferenceEquals(this, request)) {
				lock (_syncTask) {
					// The response is closed before handlers run, while the new wrapper still
					// holds the _response reference.
					CloseResponse();
					GetCommentCompletedEventArgs e = new GetCommentCompletedEventArgs(new GetCommentResponse(this, _response, _contents), _contents);
					EventInvoke(_invoker, _getCommentCompleted, this, e);
					// Clearing both handler lists makes completion fire only once and releases the
					// handlers after the task ends.
					_getCommentCompleted = null;
					_getCommentProgress = null;
					base.OnAsyncCompleted(this, _response, e);
				}
			}
			else {
				base.OnAsyncCompleted(request, response, args);
			}
		}
		
	#region -Variables
		/// <summary>
		/// Null before SetParam and after Dispose; the guards in GetResponse and BeginGetResponse
		/// depend on this.
		/// </summary>
		protected InternalContents _contents;
		private NicoServiceClient.GetCommentProgressDelegate _getCommentProgress;
		private NicoServiceClient.GetCommentCompletedDelegate _getCommentCompleted;
	#endregion
		
	#region -InternalContents
		/// <summary>
		/// Writable view of the contents for the request's own steps. The new members hide the
		/// read-only base properties, so the steps can fill in keys and the thread while callers
		/// see only GetCommentContents.
		/// </summary>
		[ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents
			: GetCommentContents
		{
			public InternalContents(string videoId, DateTime when, int resFrom)
			{
				// A null video id becomes "" so that the info request and DebuggerDisplay never
				// see null.
				_videoId = videoId ?? "";
				_when = when;
				_resFrom = resFrom;
				_userId = "";
				_force184 = "";
			}
			
			internal void SetVideoInfo(VideoInfoContents info)
			{
				// Copies every value the later steps need from the one info reply, including the
				// user id that only this type exposes.
				_threadId = info.ThreadId;
				_optionalId = info.OptionalId;
				_nicosId = info.NicoScriptId;
				_isPremium = info.IsPremium;
				_messageServer = info.MessageServer;
				_isCommunity = info.IsCommunityVideo;
				_userId = info.UserId;
			}
			
			public string UserId {
				get { return _userId; }
			}
			
			public new string ThreadKey {
				get { return _threadKey; }
				set { _threadKey = value; }
			}
			
			public string Force184 {
				get { return _force184; }
				set { _force184 = value; }
			}
			
			public new string WaybackKey {
				get { return _waybackKey; }
				set { _waybackKey = value; }
			}
			
			public new NicoThread Thread {
				get { return _thread; }
				set { _thread = value; }
			}
			
			private string _userId;
			private string _force184;
		}
	#endregion
	}

#endregion
}
