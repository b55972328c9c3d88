using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
#if COM_EXPOSE
using System.Runtime.InteropServices.ComTypes;
#endif

using WebServiceClient.NicoVideo;

namespace WebServiceClient.NicoVideo
{
	[ComVisible(false)]
	[Serializable]
	public class AllVideoInfoException : AsyncWebException
	{
		protected const string DefaultMessage = "全動画情報を取得できませんでした。";
		public AllVideoInfoException() : base(DefaultMessage)
		{
		}
		public AllVideoInfoException(string message) : base(message)
		{
		}
		public AllVideoInfoException(Exception innerException) : base(DefaultMessage, innerException)
		{
		}
		public AllVideoInfoException(string message, Exception innerException) : base(message, innerException)
		{
		}
		protected AllVideoInfoException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

namespace WebServiceClient.NicoVideo
{
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IAllVideoInfoCompletedEventArgs))]
	[ClassInterface(ClassInterfaceType.None)]
	public class AllVideoInfoCompletedEventArgs : AsyncHttpEventArgs<AllVideoInfoResponse, AllVideoInfoContents>, IAllVideoInfoCompletedEventArgs
	{
		public AllVideoInfoCompletedEventArgs(AllVideoInfoResponse response, AllVideoInfoContents contents) : base(response, contents)
		{
		}
		public virtual bool LoggedIn {
			get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
		}
	}
}

namespace WebServiceClient.NicoVideo
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IAsyncWebRequest))]
	[ClassInterface(ClassInterfaceType.None)]
	public class AllVideoInfoRequest : NicoHttpRequest
	{
		protected InternalContents _contents = null;
		private NicoServiceClient.AllVideoInfoCompletedDelegate _callback = null;
		public AllVideoInfoRequest(AsyncWebInfo initializer, NicoUserInfo userInfo) : base(initializer, userInfo)
		{
		}
		public AllVideoInfoRequest(NicoHttpRequest parent) : base(parent)
		{
		}
		public override void Dispose()
		{
			if (!(_isDisposed)) {
				lock (_syncTask)  {
					this._contents = null;
					base.Dispose();
				}
			}
		}
		[ComVisible(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal class InternalContents : AllVideoInfoContents
		{
			public InternalContents(string videoId)
			{
				_videoId = ((videoId != null) ? videoId : "");
			}
			public NicoRequestFlags Step {
				get { return _step; }
				set { _step = value; }
			}
			public DateTime AccessTime {
				get { return _accessTime; }
				set { _accessTime = value; }
			}
			public string ErrorCode {
				get { return _errorCode; }
				set { _errorCode = value; }
			}
			public string ErrorDescription {
				get { return _errorDescription; }
				set { _errorDescription = value; }
			}
			public NicoDeletedStatus Deleted {
				get { return _deleted; }
				set { _deleted = value; }
			}
			public bool LoggedIn {
				get { return _loggedIn; }
				set { _loggedIn = value; }
			}
			[Browsable(false)]
			public string UserId {
				get { return _userId; }
				set { _userId = value; }
			}
			[Browsable(false)]
			public string Nickname {
				get { return _nickname; }
				set { _nickname = value; }
			}
			public LocaleCode LocaleCode {
				get { return _localeCode; }
				set { _localeCode = value; }
			}
			public string VideoId {
				get { return _videoId; }
				set { _videoId = value; }
			}
			public string ThreadId {
				get { return _threadId; }
				set { _threadId = value; }
			}
			public string OptionalId {
				get { return _optionalId; }
				set { _optionalId = value; }
			}
			public string NicoScriptId {
				get { return _nicosId; }
				set { _nicosId = value; }
			}
			public string NicowariId {
				get { return _nicowariId; }
				set { _nicowariId = value; }
			}
			public string CommunityId {
				get { return _communityId; }
				set { _communityId = value; }
			}
			public string CommunityGlobalId {
				get { return _communityGlobalId; }
				set { _communityGlobalId = value; }
			}
			public string Title {
				get { return _title; }
				set { _title = value; }
			}
			public string Description {
				get { return _description; }
				set { _description = value; }
			}
			public string Type {
				get { return _type; }
				set { _type = value; }
			}
			public TimeSpan Length {
				get { return _length; }
				set { _length = value; }
			}
			public DateTime FirstRetrieve {
				get { return _firstRetrieve; }
				set { _firstRetrieve = value; }
			}
			public string LastResBody {
				get { return _lastResBody; }
				set { _lastResBody = value; }
			}
			public string Category {
				get { return _category; }
				set { _category = value; }
			}
			public bool IsPremium {
				get { return _isPremium; }
				set { _isPremium = value; }
			}
			public bool IsMymemory {
				get { return _isMymemory; }
				set { _isMymemory = value; }
			}
			public bool IsMonetized {
				get { return _isMonetized; }
				set { _isMonetized = value; }
			}
			public bool IsMessenger {
				get { return _isMessenger; }
				set { _isMessenger = value; }
			}
			public bool IsR18 {
				get { return _isR18; }
				set { _isR18 = value; }
			}
			public bool IsCommunityVideo {
				get { return _isCommunityVideo; }
				set { _isCommunityVideo = value; }
			}
			public bool IsCommunityThread {
				get { return _isCommunityThread; }
				set { _isCommunityThread = value; }
			}
			public bool IsCommunityMember {
				get { return _isCommunityMember; }
				set { _isCommunityMember = value; }
			}
			public bool ThreadPublic {
				get { return _threadPublic; }
				set { _threadPublic = value; }
			}
			public bool IsChannel {
				get { return _isChannel; }
				set { _isChannel = value; }
			}
			public bool IsRelatedVideo {
				get { return _isRelatedVideo; }
				set { _isRelatedVideo = value; }
			}
			public bool Embeddable {
				get { return _embeddable; }
				set { _embeddable = value; }
			}
			public string WatchUrl {
				get { return _watchUrl; }
				set { _watchUrl = value; }
			}
			public string ThumbnailUrl {
				get { return _thumbnailUrl; }
				set { _thumbnailUrl = value; }
			}
			public string FileUrl {
				get { return _fileUrl; }
				set { _fileUrl = value; }
			}
			public string ReportUrl {
				get { return _reportUrl; }
				set { _reportUrl = value; }
			}
			public string MessageServer {
				get { return _messageServer; }
				set { _messageServer = value; }
			}
			public int ViewCount {
				get { return _viewCount; }
				set { _viewCount = value; }
			}
			public int CommentCount {
				get { return _commentCount; }
				set { _commentCount = value; }
			}
			public int MylistCount {
				get { return _mylistCount; }
				set { _mylistCount = value; }
			}
			public NicoAdvertisement Advertisement {
				get { return _advertisement; }
				set { _advertisement = value; }
			}
			public NicoSponsors Sponsors {
				get { return _sponsors; }
				set { _sponsors = value; }
			}
			public NicoTags Tags {
				get { return _tags; }
				set { _tags = value; }
			}
			public NicoReplaces Replace {
				get { return _replace; }
				set { _replace = value; }
			}
			public string NgRv {
				get { return _NgRv; }
				set { _NgRv = value; }
			}
			public string hms {
				get { return _hms; }
				set { _hms = value; }
			}
			public string hmsp {
				get { return _hmsp; }
				set { _hmsp = value; }
			}
			public string hmst {
				get { return _hmst; }
				set { _hmst = value; }
			}
			public string hmstk {
				get { return _hmstk; }
				set { _hmstk = value; }
			}
		}
		public event NicoServiceClient.AllVideoInfoCompletedDelegate AllVideoInfoCompleted {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_callback += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_callback -= value;
			}
		}
		public override int TypeId {
			get { return (int)NicoRequestType.AllVideoInfo; }
		}
		internal void SetParam(string videoId)
		{
			this._contents = new InternalContents(videoId);
		}
		protected override AsyncWebResponse CreateResponse()
		{
			return (new AllVideoInfoResponse(this, _response, _contents));
		}
		internal override AsyncWebResponse GetResponse()
		{
			if (_contents == null) {
				throw (new InvalidOperationException());
			}
			return (base.GetResponse());
		}
		internal override void BeginGetResponse()
		{
			if (_contents == null) {
				throw (new InvalidOperationException());
			}
			base.BeginGetResponse();
		}
		internal AllVideoInfoResponse EndGetResponse()
		{
			if (base._cancelled) {
				throw (new InvalidOperationException());
			}
			return (new AllVideoInfoResponse(this, _response, _contents));
		}
		protected override void RequestWorker()
		{
			try {
				RaiseExceptionIfCancelled();
				GetVideoInfo(_contents.ThreadId);

				// Deletedの状態で処理分け
				switch (_contents.Deleted) {
				case NicoDeletedStatus.Living:
					GetWatchInfo();
					GetAdvertisement();
					GetSponsor();
					GetThumbnailInfo();
					if (_contents.ErrorCode == "COMMUNITY") {
						_contents.ErrorCode = "";
					}
					break;
				case NicoDeletedStatus.Copyright:
				case NicoDeletedStatus.AcountStop:
					GetWatchInfo();
					GetAdvertisement();
					GetSponsor();
					GetThumbnailHtml();
					break;
				case NicoDeletedStatus.Administrator:
				case NicoDeletedStatus.Unknown:
				case NicoDeletedStatus.Hide:
					GetAdvertisement();
					GetSponsor();
					GetThumbnailHtml();
					break;
				case NicoDeletedStatus.None:
					GetThumbnailInfo();
					break;
				case NicoDeletedStatus.User:
					break;
				}
			}
			catch (Exception exception) {
				throw (new AllVideoInfoException(exception));
			}
		}
		protected void GetWatchInfo()
		{
			using (WatchInfoRequest request = (OpenChildRequest(typeof(WatchInfoRequest), this) as WatchInfoRequest)) {
				request.SetParam(_contents.VideoId);
				WatchInfoResponse response = (request.GetResponse() as WatchInfoResponse);
				RaiseExceptionIfImpracticality(response);
				_contents.AccessTime = response.Contents.AccessTime;
				_contents.Deleted = response.Contents.Deleted;
				_contents.LocaleCode = response.Contents.LocaleCode;
				_contents.VideoId = response.Contents.VideoId;
				_contents.NicowariId = response.Contents.NicowariId;
				_contents.CommunityId = response.Contents.CommunityId;
				_contents.CommunityGlobalId = response.Contents.CommunityGlobalId;
				_contents.Title = response.Contents.Title;
				_contents.Description = response.Contents.Description;
				_contents.Type = response.Contents.Type;
				_contents.Length = response.Contents.Length;
				_contents.FirstRetrieve = response.Contents.FirstRetrieve;
				_contents.Category = response.Contents.Category;
				_contents.IsMymemory = response.Contents.IsMymemory;
				_contents.IsMonetized = response.Contents.IsMonetized;
				_contents.IsMessenger = response.Contents.IsMessenger;
				_contents.IsR18 = response.Contents.IsR18;
				_contents.IsCommunityVideo = response.Contents.IsCommunityVideo;
				_contents.IsCommunityThread = response.Contents.IsCommunityThread;
				_contents.IsCommunityMember = response.Contents.IsCommunityMember;
				_contents.IsChannel = response.Contents.IsChannel;
				_contents.IsRelatedVideo = response.Contents.IsRelatedVideo;
				_contents.WatchUrl = response.ResponseUri.AbsoluteUri;
				_contents.ThumbnailUrl = response.Contents.ThumbnailUrl;
				_contents.ViewCount = response.Contents.ViewCount;
				_contents.MylistCount = response.Contents.MylistCount;
				_contents.Tags = response.Contents.Tags;
				_contents.ThreadPublic = response.Contents.ThreadPublic;
				_contents.Step |= NicoRequestFlags.WatchInfo;
			}
		}
		protected void GetVideoInfo(string threadId)
		{
			using (VideoInfoRequest request = (OpenChildRequest(typeof(VideoInfoRequest), this) as VideoInfoRequest)) {
				request.SetParam(_contents.VideoId, threadId);
				VideoInfoResponse response = (request.GetResponse() as VideoInfoResponse);
				RaiseExceptionIfImpracticality(response);
				_contents.AccessTime = response.Contents.AccessTime;
				_contents.Deleted = response.Contents.Deleted;
				_contents.ErrorCode = response.Contents.ErrorCode;
				_contents.LoggedIn = response.Contents.LoggedIn;
				_contents.UserId = response.Contents.UserId;
				_contents.Nickname = response.Contents.Nickname;
				_contents.ThreadId = response.Contents.ThreadId;
				_contents.OptionalId = response.Contents.OptionalId;
				_contents.NicoScriptId = response.Contents.NicoScriptId;
				_contents.Length = response.Contents.Length;
				_contents.IsPremium = response.Contents.IsPremium;
				_contents.FileUrl = response.Contents.FileUrl;
				_contents.ReportUrl = response.Contents.ReportUrl;
				_contents.Replace = response.Contents.Replace;
				_contents.MessageServer = response.Contents.MessageServer;
				_contents.NgRv = response.Contents.NgRv;
				_contents.hms = response.Contents.hms;
				_contents.hmsp = response.Contents.hmsp;
				_contents.hmst = response.Contents.hmst;
				_contents.hmstk = response.Contents.hmstk;
				_contents.Step |= NicoRequestFlags.VideoInfo;
			}
		}
		protected void GetThumbnailInfo()
		{
			using (ThumbnailInfoRequest request = (OpenChildRequest(typeof(ThumbnailInfoRequest), this) as ThumbnailInfoRequest)) {
				request.SetParam(_contents.VideoId, _contents.ThreadId);
				ThumbnailInfoResponse response = (request.GetResponse() as ThumbnailInfoResponse);
				RaiseExceptionIfImpracticality(response);
				if (response.Contents.ErrorCode == "") {
					if ((_contents.Step & NicoRequestFlags.WatchInfo) != NicoRequestFlags.WatchInfo) {
						_contents.Title = response.Contents.Title;
						_contents.Description = response.Contents.Description;
						_contents.Length = response.Contents.Length;
						_contents.FirstRetrieve = response.Contents.FirstRetrieve;
						_contents.WatchUrl = response.Contents.WatchUrl;
						_contents.ThumbnailUrl = response.Contents.ThumbnailUrl;
						_contents.ViewCount = response.Contents.ViewCount;
						_contents.MylistCount = response.Contents.MylistCount;
						_contents.Tags = response.Contents.Tags;
					}
					_contents.CommentCount = response.Contents.CommentCount;
					_contents.LastResBody = response.Contents.LastResBody;
					_contents.Embeddable = response.Contents.Embeddable;
					_contents.Step |= NicoRequestFlags.ThumbnailInfo;
				}
				else {
					_contents.Deleted = response.Contents.Deleted;
					_contents.ErrorCode = response.Contents.ErrorCode;
					_contents.ErrorDescription = response.Contents.ErrorDescription;
				}
			}
		}
		protected void GetThumbnailHtml()
		{
			using (ThumbnailHtmlRequest request = (OpenChildRequest(typeof(ThumbnailHtmlRequest), this) as ThumbnailHtmlRequest)) {
				request.SetParam(_contents.VideoId);
				ThumbnailHtmlResponse response = (request.GetResponse() as ThumbnailHtmlResponse);
				RaiseExceptionIfImpracticality(response);
				_contents.Title = response.Contents.Title;
				_contents.Description = response.Contents.Description;
				_contents.Length = response.Contents.Length;
				_contents.FirstRetrieve = response.Contents.FirstRetrieve;
				_contents.LastResBody = response.Contents.LastResBody;
				_contents.ThumbnailUrl = response.Contents.ThumbnailUrl;
				_contents.WatchUrl = response.Contents.WatchUrl;
				_contents.ViewCount = response.Contents.ViewCount;
				_contents.CommentCount = response.Contents.CommentCount;
				_contents.MylistCount = response.Contents.MylistCount;
				_contents.Step |= NicoRequestFlags.ThumbnailHtml;
			}
		}
		protected void GetAdvertisement()
		{
			using (GetAdvertisementRequest request = (OpenChildRequest(typeof(GetAdvertisementRequest), this) as GetAdvertisementRequest)) {
				request.SetParam(new string[] { _contents.VideoId }, _userInfo.Url.TopPage);
				GetAdvertisementResponse response = (request.GetResponse() as GetAdvertisementResponse);
				RaiseExceptionIfImpracticality(response);
				if (response.Contents.Advertisements.Count > 0) {
					_contents.Advertisement = response.Contents.Advertisements[_contents.VideoId];
					_contents.Step |= NicoRequestFlags.GetAdvertisement;
				}
			}
		}
		protected void GetSponsor()
		{
			using (GetSponsorRequest request = (OpenChildRequest(typeof(GetSponsorRequest), this) as GetSponsorRequest)) {
				request.SetParam(_contents.VideoId, 4);
				GetSponsorResponse response = (request.GetResponse() as GetSponsorResponse);
				RaiseExceptionIfImpracticality(response);
				_contents.Sponsors = response.Contents.Sponsors;
				_contents.Step |= NicoRequestFlags.GetSponsor;
			}
		}
		protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			if (object.ReferenceEquals(this, request)) {
				lock (_syncTask) {
					CloseResponse();
					response = this._response;
					AllVideoInfoCompletedEventArgs e = new AllVideoInfoCompletedEventArgs(new AllVideoInfoResponse(this, response, this._contents), this._contents);
					CompletedInvoke(_invoker, this._callback, this, e);
					this._callback = null;
					base.OnAsyncCompleted(request, response, e);
				}
			}
			else {
				base.OnAsyncCompleted(request, response, args);
			}
		}
		protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.AllVideoInfoCompletedDelegate callback, NicoHttpRequest sender, AllVideoInfoCompletedEventArgs args)
		{
			if (callback != null) {
				if ((invoker != null) && (invoker.InvokeRequired)) {
					InvokerInvoke(invoker, new InvokeDelegate(()=> { callback(sender, args); }), null);
				}
				else {
					callback(sender, args);
				}
			}
		}
	}
}
