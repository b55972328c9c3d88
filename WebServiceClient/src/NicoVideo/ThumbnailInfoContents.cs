/*
 * Holds the parsed result of one thumbnail-info lookup as read-only properties over protected
 * fields. Text fields start empty until something fills them. ThumbnailInfoRequest's
 * InternalContents subclass writes these fields while it parses the reply. Callers read them
 * through this type or through IThumbnailInfoContents, whose Length is whole seconds instead of a
 * TimeSpan.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Web;

namespace WebServiceClient.NicoVideo
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid unfold the fields, and the debugger display
    /// shows the video id and error code together.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("VideoId = {VideoId}, ErrorCode = {ErrorCode}"), ComDefaultInterface(typeof(IThumbnailInfoContents))]
    public class ThumbnailInfoContents : IThumbnailInfoContents
    {
        /// <summary>
        /// The reply body exactly as received; it is kept even when the XML inside it carries an
        /// error.
        /// </summary>
        protected string _rawData;
        /// <summary>
        /// Empty for a successful lookup; otherwise the code taken from the reply's error element.
        /// </summary>
        protected string _errorCode;
        protected string _errorDescription;
        /// <summary>
        /// Derived from the error code during parsing, so it stays None for a successful or empty
        /// reply.
        /// </summary>
        protected NicoDeletedStatus _deleted;
        protected string _videoId;
        protected string _threadId;
        protected string _title;
        protected string _description;
        protected string _type;
        /// <summary>
        /// Left at zero and default(DateTime) until a successful reply sets them; the constructor
        /// does not touch these or the counters.
        /// </summary>
        protected TimeSpan _length;
        protected DateTime _firstRetrieve;
        protected string _lastResBody;
        protected string _watchUrl;
        protected string _thumbnailUrl;
        protected bool _embeddable;
        protected int _viewCount;
        protected int _commentCount;
        protected int _mylistCount;
        /// <summary>
        /// Parsed tags are added to this one collection, so every caller that reads Tags sees the
        /// same instance.
        /// </summary>
        protected NicoTags _tags;

        /// <summary>
        /// Strings start as "" rather than null, so a failed or empty reply still yields readable,
        /// empty text fields.
        /// </summary>
        public ThumbnailInfoContents()
        {
            _rawData = "";
            _errorCode = "";
            _errorDescription = "";
            _deleted = NicoDeletedStatus.None;
            _videoId = "";
            _threadId = "";
            _title = "";
            _description = "";
            _type = "";
            _lastResBody = "";
            _watchUrl = "";
            _thumbnailUrl = "";
            _tags = new NicoTags();
        }

        public string RawData
        {
            get
            {
                return _rawData;
            }
        }

        public string ErrorCode
        {
            get
            {
                return _errorCode;
            }
        }

        public string ErrorDescription
        {
            get
            {
                return _errorDescription;
            }
        }

        public NicoDeletedStatus Deleted
        {
            get
            {
                return _deleted;
            }
        }

        public string VideoId
        {
            get
            {
                return _videoId;
            }
        }

        public string ThreadId
        {
            get
            {
                return _threadId;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
        }

        public TimeSpan Length
        {
            get
            {
                return _length;
            }
        }

        /// <summary>
        /// COM callers get the length in whole seconds, with fractions truncated; a length of
        /// 1:02:03 gives 3723.
        /// </summary>
        int IThumbnailInfoContents.Length
        {
            get
            {
                return (int) _length.TotalSeconds;
            }
        }

        public DateTime FirstRetrieve
        {
            get
            {
                return _firstRetrieve;
            }
        }

        public string LastResBody
        {
            get
            {
                return _lastResBody;
            }
        }

        public string WatchUrl
        {
            get
            {
                return _watchUrl;
            }
        }

        public string ThumbnailUrl
        {
            get
            {
                return _thumbnailUrl;
            }
        }

        public bool Embeddable
        {
            get
            {
                return _embeddable;
            }
        }

        public int ViewCount
        {
            get
            {
                return _viewCount;
            }
        }

        public int CommentCount
        {
            get
            {
                return _commentCount;
            }
        }

        public int MylistCount
        {
            get
            {
                return _mylistCount;
            }
        }

        /// <summary>
        /// This is the collection created in the constructor, filled only by SetTags.
        /// </summary>
        public NicoTags Tags
        {
            get
            {
                return _tags;
            }
        }
    }
}
