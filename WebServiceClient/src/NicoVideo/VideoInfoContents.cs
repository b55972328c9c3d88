/*
 * Holds the parsed result of a NicoVideo video-info request, wraps the HTTP response that carried
 * it, and supplies the event data and exception type for that download. VideoInfoContents exposes
 * read-only properties over protected fields, so only this class or derived types can fill them
 * in. The same contents instance is handed to both the VideoInfoResponse and
 * VideoInfoCompletedEventArgs constructors, which pass it on to their generic bases.
 * VideoInfoResponse adapts the underlying WebResponse to the COM-visible IVideoInfoResponse
 * members. Both the response and the event args compute login state from the response headers on
 * each read.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
#region VideoInfoContents

	/// <summary>
	/// ニコニコ動画の動画情報の応答内容。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IVideoInfoContents))]
	[System.ComponentModel.TypeConverter( typeof(System.ComponentModel.ExpandableObjectConverter) )]
	[System.Diagnostics.DebuggerDisplay("VideoId = {VideoId}, ErrorCode = {ErrorCode}")]
	public class VideoInfoContents
		: IVideoInfoContents
	{
	#region -Constructor
		/// <summary>
		/// デフォルトコンストラクタ。要素を初期化します。
		/// </summary>
		public VideoInfoContents()
		{
			// Every string field starts as empty rather than null, so callers of a fresh instance
			// get "" from each string property, and IsEconomy can read _fileUrl.Length without a
			// null check.
			_rawData = "";
			// AccessTime reads DateTime.MinValue until something assigns _accessTime.
			_accessTime = DateTime.MinValue;
			_errorCode = "";
			_deleted = NicoDeletedStatus.None;
			_loggedIn = false;
			
			_userId = "";
			_nickname = "";
			_videoId = "";
			_threadId = "";
			_optionalId = "";
			_nicosId = "";
			_length = TimeSpan.Zero;
			_isPremium = false;
			_isCommunityVideo = false;
			_reportUrl = "";
			_messageServer = "";
			_fileUrl = "";
			// A new NicoReplaces is created here so that Replace is never null on a freshly
			// constructed instance.
			_replace = new NicoReplaces();
			_NgRv = "";
			
			_hms = "";
			_hmsp = "";
			_hmst = "";
			_hmstk = "";
		}
	#endregion
	
	#region -Properties
		/// <summary>
		/// 応答された生のデータ。
		/// </summary>
		public string RawData {
			get { return _rawData; }
		}
		/// <summary>
		/// NicoVideo に接続した日時。
		/// </summary>
		public DateTime AccessTime {
			get { return _accessTime; }
		}
		
		/// <summary>
		/// 動画情報の取得に失敗している場合はそのエラーコード、そうでない場合は "ok" を返します。
		/// </summary>
		public string ErrorCode {
			get { return _errorCode; }
		}
		
		/// <summary>
		/// コンテンツの種類が削除されている場合はその原因を、そうでない場合は NicoDeletedStatus.None を返します。
		/// </summary>
		public NicoDeletedStatus Deleted {
			get { return _deleted; }
		}
		
		/// <summary>
		/// NicoVideo にログインしている場合は true、そうでなければ false を返します。
		/// </summary>
		public bool LoggedIn {
			get { return _loggedIn; }
		}
		
		/// <summary>
		/// 投稿者の ID を返します。
		/// </summary>
		public string UserId {
			get { return _userId; }
		}
		
		/// <summary>
		/// 投稿者のニックネーム。
		/// </summary>
		public string Nickname {
			get { return _nickname; }
		}
		
		/// <summary>
		/// 動画の ID を返します。
		/// </summary>
		public string VideoId {
			get { return _videoId; }
		}
		
		/// <summary>
		/// コメントを投稿する際に必要な ID を返します。
		/// </summary>
		public string ThreadId {
			get { return _threadId; }
		}
		
		/// <summary>
		/// OptionalThreadId を返します。
		/// </summary>
		public string OptionalId {
			get { return _optionalId; }
		}
		/// <summary>
		/// Nicoscript ID を返します。
		/// </summary>
		public string NicoScriptId {
			get { return _nicosId; }
		}
		
		/// <summary>
		/// 動画の再生時間を返します。
		/// </summary>
		public TimeSpan Length {
			get { return _length; }
		}
		/// <summary>
		/// 動画の再生時間（単位：秒）を返します。
		/// </summary>
		int IVideoInfoContents.Length {
			// The COM view gets whole seconds with the fraction truncated, so a length of 95.7
			// seconds reports 95 here, while the public TimeSpan property keeps the full value.
			get { return (int)_length.TotalSeconds; }
		}
		
		/// <summary>
		/// 動画ファイルの URL が "low" で終わる場合は true を返します。
		/// </summary>
		public bool IsEconomy {
			// The length must be greater than 3, so a URL of exactly "low" gives false. For a
			// longer URL such as "x?v=1low", the last three characters are "low" and the result is
			// true. The == comparison is ordinal and case-sensitive, so "LOW" gives false.
			get { return (_fileUrl.Length > 3 && _fileUrl.Substring(_fileUrl.Length-3) == "low"); }
		}
		
		/// <summary>
		/// 動画がプレミアム会員向けならここに値が入ります。
		/// </summary>
		public bool IsPremium {
			get { return _isPremium; }
		}
		
		/// <summary>
		/// コミュニティ・チャンネル動画かどうかを表します。
		/// </summary>
		public bool IsCommunityVideo {
			get { return _isCommunityVideo; }
		}
		
		/// <summary>
		/// 動画ファイルの URL。
		/// </summary>
		public string FileUrl {
			get { return _fileUrl; }
		}
		
		/// <summary>
		/// 動画を報告する際に使用する URL。
		/// </summary>
		public string ReportUrl {
			get { return _reportUrl; }
		}
		
		public string MessageServer {
			get { return _messageServer; }
		}
		
		public NicoReplaces Replace {
			get { return _replace; }
		}
		
		public string NgRv {
			get { return _NgRv; }
		}
		
		public string hms {
			get { return _hms; }
		}
		
		public string hmsp {
			get { return _hmsp; }
		}
		
		public string hmst {
			get { return _hmst; }
		}
		
		public string hmstk {
			get { return _hmstk; }
		}
	#endregion
	
	#region -Variables
		/// <summary>
		/// These fields are protected and have no setters, so the public surface stays read-only
		/// and only this class or derived types can change the values.
		/// </summary>
		protected string _rawData;
		protected DateTime _accessTime;
		protected string _errorCode;
		protected NicoDeletedStatus _deleted;
		protected bool _loggedIn;
		protected string _userId;
		protected string _nickname;
		protected string _videoId;
		protected string _threadId;
		protected string _optionalId;
		protected string _nicosId;
		protected TimeSpan _length;
		protected bool _isPremium;
		protected bool _isCommunityVideo;
		protected string _fileUrl;
		protected string _reportUrl;
		
		protected string _messageServer;
		protected NicoReplaces _replace;
		protected string _NgRv;
		
		protected string _hms;
		protected string _hmsp;
		protected string _hmst;
		protected string _hmstk;
	#endregion
	}

#endregion

#region VideoInfoResponse

	/// <summary>
	/// VideoInfo への応答を表します。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[System.ComponentModel.TypeConverter( typeof(System.ComponentModel.ExpandableObjectConverter) )]
	[System.Diagnostics.DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
	[ComDefaultInterface(typeof(IVideoInfoResponse))]
	public class VideoInfoResponse
		: NicoHttpResponse<VideoInfoContents>
		, IVideoInfoResponse
	{
	#region -Constructor
		/// <summary>
		/// The request, response and contents are passed unchanged to NicoHttpResponse, which
		/// exposes them to this class as _request, _response and _contents.
		/// </summary>
		public VideoInfoResponse(AsyncWebRequest request, System.Net.WebResponse response, VideoInfoContents contents)
			: base(request, response, contents)
		{
		}
	#endregion
		
	#region -IVideoInfoResponse
		ExceptionInfo IVideoInfoResponse.Error
		{
			// Each read builds a new ExceptionInfo around the request's current Error rather than
			// caching one.
			get { return new ExceptionInfo(_request.Error); }
		}
		
		VideoInfoContents IVideoInfoResponse.Contents
		{
			get { return _contents; }
		}
		
		int IVideoInfoResponse.ContentLength
		{
			// WebResponse.ContentLength is a long, and it is narrowed to int to fit the COM
			// interface.
			get { return (int)_response.ContentLength; }
		}
		
		WebCookieCollection IVideoInfoResponse.Cookies
		{
			// This requires _response to be an HttpWebResponse; otherwise the as-cast yields null
			// and reading Cookies throws. A new wrapper collection is built on each access.
			get { return new WebCookieCollection((_response as System.Net.HttpWebResponse).Cookies); }
		}
		
		WebHeaders IVideoInfoResponse.Headers
		{
			get { return new WebHeaders(_response.Headers); }
		}
		
		string IVideoInfoResponse.ProtocolVersion
		{
			// This assumes an HttpWebResponse, as Cookies does, and renders the Version as a
			// string such as "1.1".
			get { return (_response as System.Net.HttpWebResponse).ProtocolVersion.ToString(); }
		}
		
		string IVideoInfoResponse.ResponseUri
		{
			// ResponseUri is the URI that actually answered, which can differ from the requested
			// one after a redirect.
			get { return _response.ResponseUri.AbsoluteUri; }
		}
		
		int IVideoInfoResponse.StatusCode
		{
			// This casts the HttpStatusCode enum to its numeric value, so HttpStatusCode.OK
			// becomes 200. Like Cookies, it depends on the response being an HttpWebResponse.
			get { return (int)(_response as System.Net.HttpWebResponse).StatusCode; }
		}
	#endregion
		
	#region -Properties
		public virtual bool LoggedIn
		{
			// Login state is read from the response headers on every access, not from the contents
			// object's LoggedIn, so the two values are computed separately.
			get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
		}
	#endregion
	}

#endregion

#region VideoInfoCompletedEventArgs

	/// <summary>
	/// DownloadVideoInfoAsync メソッドの完了時に発生するイベントのデータを提供します。
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IVideoInfoCompletedEventArgs))]
	public class VideoInfoCompletedEventArgs
		: AsyncHttpEventArgs<VideoInfoResponse, VideoInfoContents>
		, IVideoInfoCompletedEventArgs
	{
	#region -Constructor
		/// <summary>
		/// NicoVideo からの応答を指定してインスタンスを初期化します。
		/// </summary>
		public VideoInfoCompletedEventArgs(VideoInfoResponse response, VideoInfoContents contents)
			: base(response, contents)
		{
		}
	#endregion
		
	#region -Properties
		/// <summary>
		/// NicoVideo にログインしている場合は真、そうでなければ偽。
		/// </summary>
		public virtual bool LoggedIn
		{
			// This repeats the response's header-based check against the _response held by the
			// event-args base.
			get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
		}
	#endregion
	}

#endregion

#region VideoInfoException

	/// <summary>
	/// VideoInfo のダウンロードの過程でエラーが生じた場合にスローされるエラーを表します。
	/// </summary>
	[Serializable()]
	[ComVisible(false)]
	public class VideoInfoException
		: AsyncWebException
	{
	#region -Constructor
		/// <summary>
		/// Both the parameterless constructor and the constructor taking only an inner exception
		/// fall back to this message.
		/// </summary>
		protected const string DefaultMessage = "動画情報を取得できませんでした。";
		
		/// <summary>
		/// 既定のメッセージを指定して、
		/// VideoInfoException クラスの新しいインスタンスを初期化します。
		/// </summary>
		public VideoInfoException()
			: base(DefaultMessage)
		{
		}
		
		/// <summary>
		/// エラーに関する情報を含むメッセージを指定して、
		/// VideoInfoException クラスの新しいインスタンスを初期化します。
		/// </summary>
		public VideoInfoException(string message)
			: base(message)
		{
		}
		
		/// <summary>
		/// 内部例外を指定して、
		/// VideoInfoException クラスの新しいインスタンスを初期化します。
		/// </summary>
		public VideoInfoException(Exception innerException)
			: base(DefaultMessage, innerException)
		{
		}
		
		/// <summary>
		/// エラーに関する情報を含むメッセージと
		/// その原因となった内部例外を指定して、
		/// VideoInfoException クラスの新しいインスタンスを初期化します。
		/// </summary>
		public VideoInfoException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
#pragma warning disable 1591
		/// <summary>
		/// シリアル化したデータを使用して、
		/// VideoInfoException クラスの新しいインスタンスを初期化します。
		/// </summary>
		protected VideoInfoException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context
		)
			: base(info, context)
		{
		}
#pragma warning restore 1591
	#endregion
	}

#endregion

}
