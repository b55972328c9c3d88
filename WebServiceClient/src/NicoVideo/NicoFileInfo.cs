/*
 * Holds the metadata of one video as read-only properties over protected fields, which derived
 * classes fill in; this class never changes them after construction. The constructor sets every
 * string field to an empty string and creates empty sponsor, tag and replacement collections, so a
 * fresh instance gives blanks rather than nulls for those members. Most properties return their
 * field unchanged. IsEconomy derives its value from the file URL, and Seconds, which is visible
 * only through the interface, derives its value from the length.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// 動画ファイルの情報。AllVideoInfoContents などの基底クラスで、派生クラスが保護フィールドを設定します。
	/// </summary>
	[DebuggerDisplay("VideoId = {VideoId}, Title = {Title}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(INicoFileInfo))]
	[ClassInterface(ClassInterfaceType.None)]
	public class NicoFileInfo : INicoFileInfo
	{
		protected DateTime _accessTime;
		protected NicoDeletedStatus _deleted;
		protected string _videoId;
		protected string _threadId;
		protected string _optionalId;
		protected string _nicosId;
		protected string _nicowariId;
		protected string _communityId;
		protected string _communityGlobalId;
		protected string _title;
		protected string _description;
		protected string _type;
		protected TimeSpan _length;
		/// <summary>
		/// The constructor does not set this field, so it keeps default(DateTime), which equals the
		/// DateTime.MinValue given explicitly to _accessTime.
		/// </summary>
		protected DateTime _firstRetrieve;
		protected string _lastResBody;
		protected string _category;
		protected bool _isPremium;
		protected bool _isMymemory;
		protected bool _isMonetized;
		protected bool _isMessenger;
		protected bool _isR18;
		protected bool _isCommunityVideo;
		protected bool _isCommunityThread;
		protected bool _isCommunityMember;
		protected bool _threadPublic;
		protected bool _isChannel;
		protected bool _isRelatedVideo;
		protected bool _embeddable;
		protected string _watchUrl;
		protected string _thumbnailUrl;
		protected string _fileUrl;
		protected string _reportUrl;
		protected string _messageServer;
		/// <summary>
		/// The three counts and every bool flag above keep their defaults, 0 and false, until a
		/// derived class assigns them.
		/// </summary>
		protected int _viewCount;
		protected int _commentCount;
		protected int _mylistCount;
		/// <summary>
		/// Unlike the three collections below it, this field is left null by the constructor, so
		/// Advertisement reads null until a derived class assigns one.
		/// </summary>
		protected NicoAdvertisement _advertisement;
		protected NicoSponsors _sponsors;
		protected NicoTags _tags;
		protected NicoReplaces _replace;
		public NicoFileInfo()
		{
			// AccessTime reads back this value until a derived class records a time.
			_accessTime = DateTime.MinValue;
			_deleted = NicoDeletedStatus.None;
			_videoId = "";
			_threadId = "";
			_optionalId = "";
			_nicosId = "";
			_nicowariId = "";
			_communityId = "";
			_communityGlobalId = "";
			_title = "";
			_description = "";
			_type = "";
			_lastResBody = "";
			_category = "";
			_watchUrl = "";
			_thumbnailUrl = "";
			_fileUrl = "";
			_reportUrl = "";
			_messageServer = "";
			_length = TimeSpan.Zero;
			_sponsors = new NicoSponsors();
			_tags = new NicoTags();
			_replace = new NicoReplaces();
		}
		public DateTime AccessTime {
			get { return _accessTime; }
		}
		public NicoDeletedStatus Deleted {
			get { return _deleted; }
		}
		public string VideoId {
			get { return _videoId; }
		}
		public string ThreadId {
			get { return _threadId; }
		}
		public string OptionalId {
			get { return _optionalId; }
		}
		/// <summary>
		/// The property and its field _nicosId have different names but hold the same value, so
		/// look for both when tracing its use.
		/// </summary>
		public string NicoScriptId {
			get { return _nicosId; }
		}
		public string NicowariId {
			get { return _nicowariId; }
		}
		public string CommunityId {
			get { return _communityId; }
		}
		public string CommunityGlobalId {
			get { return _communityGlobalId; }
		}
		public string Title {
			get { return _title; }
		}
		public string Description {
			get { return _description; }
		}
		public string Type {
			get { return _type; }
		}
		public TimeSpan Length {
			get { return _length; }
		}
		/// <summary>
		/// This is an explicit interface member, so only a reference typed as INicoFileInfo reaches
		/// it. The cast truncates toward zero, so a length of 1 minute 30.9 seconds gives 90.
		/// </summary>
		int INicoFileInfo.Seconds {
			get { return (int)_length.TotalSeconds; }
		}
		public DateTime FirstRetrieve {
			get { return _firstRetrieve; }
		}
		public string LastResBody {
			get { return _lastResBody; }
		}
		public string Category {
			get { return _category; }
		}
		public bool IsPremium {
			get { return _isPremium; }
		}
		/// <summary>
		/// 動画ファイルの URL が "low" で終わる（エコノミー画質）場合は true を返します。
		/// </summary>
		public bool IsEconomy {
			// The length test keeps Substring from receiving a negative start on strings shorter
			// than three characters. A URL of exactly three characters, even "low", gives false,
			// and so does the empty default.
			get { return (_fileUrl.Length > 3 && _fileUrl.Substring(_fileUrl.Length - 3) == "low"); }
		}
		public bool IsMymemory {
			get { return _isMymemory; }
		}
		public bool IsMonetized {
			get { return _isMonetized; }
		}
		public bool IsMessenger {
			get { return _isMessenger; }
		}
		public bool IsR18 {
			get { return _isR18; }
		}
		public bool IsCommunityVideo {
			get { return _isCommunityVideo; }
		}
		public bool IsCommunityThread {
			get { return _isCommunityThread; }
		}
		public bool IsCommunityMember {
			get { return _isCommunityMember; }
		}
		public bool ThreadPublic {
			get { return _threadPublic; }
		}
		public bool IsChannel {
			get { return _isChannel; }
		}
		public bool IsRelatedVideo {
			get { return _isRelatedVideo; }
		}
		public bool Embeddable {
			get { return _embeddable; }
		}
		public string WatchUrl {
			get { return _watchUrl; }
		}
		public string ThumbnailUrl {
			get { return _thumbnailUrl; }
		}
		public string FileUrl {
			get { return _fileUrl; }
		}
		public string ReportUrl {
			get { return _reportUrl; }
		}
		public string MessageServer {
			get { return _messageServer; }
		}
		public int ViewCount {
			get { return _viewCount; }
		}
		public int CommentCount {
			get { return _commentCount; }
		}
		public int MylistCount {
			get { return _mylistCount; }
		}
		public NicoAdvertisement Advertisement {
			get { return _advertisement; }
		}
		public NicoSponsors Sponsors {
			get { return _sponsors; }
		}
		public NicoTags Tags {
			get { return _tags; }
		}
		/// <summary>
		/// Returns the held collection object itself, not a copy, so entries later added to that
		/// object show through a reference a caller already has.
		/// </summary>
		public NicoReplaces Replace {
			get { return _replace; }
		}
	}
}
