/*
 * Holds watch-page values behind get-only properties and serves them both to .NET callers and to
 * COM through IWatchInfoContents. The constructor sets every string field to "", creates an empty
 * tag collection, sets deletion to None, sets the locale to Japan and the access time to
 * DateTime.MinValue. Readers therefore see empty text rather than null before a subclass fills the
 * fields. The bool, int, length and first-retrieve fields keep their type defaults until set, so
 * an unfilled value reads the same as a real false, zero or zero length. Length has two forms: a
 * TimeSpan publicly and whole seconds through the interface.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    #region WatchInfoContents

    /// <summary>
    /// Read-only view of the video data on a watch page; the request fills the protected fields
    /// through a subclass.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DebuggerDisplay("VideoId = {VideoId}, Title = {Title}")]
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IWatchInfoContents))]
    public class WatchInfoContents : IWatchInfoContents
    {
        /// <summary>
        /// Stays at DateTime.MinValue until a subclass records when the data was fetched, which
        /// lets callers tell unfilled contents from filled ones.
        /// </summary>
        protected DateTime _accessTime;
        protected NicoDeletedStatus _deleted;
        protected LocaleCode _localeCode;
        protected string _videoId;
        protected string _threadId;
        protected string _nicowariId;
        protected string _communityId;
        protected string _communityGlobalId;
        protected string _title;
        protected string _description;
        protected string _type;
        /// <summary>
        /// Not set in the constructor, so it reads as TimeSpan.Zero until filled, and
        /// _firstRetrieve likewise reads as DateTime.MinValue.
        /// </summary>
        protected TimeSpan _length;
        protected DateTime _firstRetrieve;
        protected string _category;
        /// <summary>
        /// These flags default to false, so a page that never set one cannot be told from one that
        /// reported false.
        /// </summary>
        protected bool _isOwnerThread;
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
        protected string _thumbnailUrl;
        /// <summary>
        /// The counts default to 0 until a subclass assigns them.
        /// </summary>
        protected int _viewCount;
        protected int _mylistCount;
        protected NicoTags _tags;

        public WatchInfoContents()
        {
            _accessTime = DateTime.MinValue;
            _deleted = NicoDeletedStatus.None;
            // Japan is the starting locale until a subclass records the page's actual locale.
            _localeCode = LocaleCode.Japan;
            _videoId = "";
            _threadId = "";
            _nicowariId = "";
            _communityId = "";
            _communityGlobalId = "";
            _title = "";
            _description = "";
            _type = "";
            _category = "";
            _thumbnailUrl = "";
            // Created here so Tags is non-null even when no tags are parsed, unless a subclass
            // replaces the field.
            _tags = new NicoTags();
        }

        public DateTime AccessTime
        {
            get { return _accessTime; }
        }

        public NicoDeletedStatus Deleted
        {
            get { return _deleted; }
        }

        public LocaleCode LocaleCode
        {
            get { return _localeCode; }
        }

        public string VideoId
        {
            get { return _videoId; }
        }

        public string ThreadId
        {
            get { return _threadId; }
        }

        public string NicowariId
        {
            get { return _nicowariId; }
        }

        public string CommunityId
        {
            get { return _communityId; }
        }

        public string CommunityGlobalId
        {
            get { return _communityGlobalId; }
        }

        public string Title
        {
            get { return _title; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Type
        {
            get { return _type; }
        }

        public TimeSpan Length
        {
            get { return _length; }
        }

        /// <summary>
        /// An explicit implementation, visible only through an IWatchInfoContents reference; the
        /// class's own Length still returns the TimeSpan, so 125.9 seconds reads as 125 here but
        /// keeps its fraction there.
        /// </summary>
        int IWatchInfoContents.Length
        {
            // COM callers get whole seconds, with the fraction dropped.
            get { return (int)_length.TotalSeconds; }
        }

        public DateTime FirstRetrieve
        {
            get { return _firstRetrieve; }
        }

        public string Category
        {
            get { return _category; }
        }

        public bool IsOwnerThread
        {
            get { return _isOwnerThread; }
        }

        public bool IsMymemory
        {
            get { return _isMymemory; }
        }

        public bool IsMonetized
        {
            get { return _isMonetized; }
        }

        public bool IsMessenger
        {
            get { return _isMessenger; }
        }

        public bool IsR18
        {
            get { return _isR18; }
        }

        public bool IsCommunityVideo
        {
            get { return _isCommunityVideo; }
        }

        public bool IsCommunityThread
        {
            get { return _isCommunityThread; }
        }

        public bool IsCommunityMember
        {
            get { return _isCommunityMember; }
        }

        public bool ThreadPublic
        {
            get { return _threadPublic; }
        }

        public bool IsChannel
        {
            get { return _isChannel; }
        }

        public bool IsRelatedVideo
        {
            get { return _isRelatedVideo; }
        }

        public string ThumbnailUrl
        {
            get { return _thumbnailUrl; }
        }

        public int ViewCount
        {
            get { return _viewCount; }
        }

        public int MylistCount
        {
            get { return _mylistCount; }
        }

        public NicoTags Tags
        {
            get { return _tags; }
        }
    }

    #endregion
}
