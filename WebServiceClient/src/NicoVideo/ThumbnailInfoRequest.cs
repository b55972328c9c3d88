/*
 * Fetches a video's thumbnail information over HTTP and parses it into contents for the caller.
 * SetParam must run before GetResponse or BeginGetResponse. RequestWorker then resolves the thread
 * id through a child WatchInfoRequest when it is empty and the locale is not Japan. Next it
 * downloads the thumbnail-info reply and hands the text to InternalContents, which deserializes
 * the XML and fills its fields or its error status. On completion OnAsyncCompleted raises
 * ThumbnailInfoCompleted once, through the synchronizing invoker when needed, and then clears the
 * handlers; the shared _syncTask lock guards disposal and completion.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using WebServiceClient;

namespace WebServiceClient.NicoVideo
{
    [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class ThumbnailInfoRequest : NicoHttpRequest
    {
        /// <summary>
        /// Null until SetParam runs and again after Dispose; the worker, the responses and the
        /// event args all share this one object.
        /// </summary>
        protected ThumbnailInfoRequest.InternalContents _contents;
        /// <summary>
        /// Handlers are cleared after the completion event fires, so each subscription receives at
        /// most one notification.
        /// </summary>
        private NicoServiceClient.ThumbnailInfoCompletedDelegate _thumbnailInfoCompleted;

        public ThumbnailInfoRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo) : base(initializer, userInfo)
        {
        }

        public ThumbnailInfoRequest(NicoHttpRequest parent) : base(parent)
        {
        }

        /// <summary>
        /// The early return makes a second Dispose a no-op. Taking _syncTask keeps disposal from
        /// interleaving with OnAsyncCompleted, which builds its event args from _contents under the
        /// same lock.
        /// </summary>
        public override void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            lock (AsyncWebRequest._syncTask)
            {
                _contents = null;
                base.Dispose();
            }
        }

        public event NicoServiceClient.ThumbnailInfoCompletedDelegate ThumbnailInfoCompleted
        {
            // Synchronized accessors lock on this instance, so concurrent subscribers cannot lose
            // each other's handlers in the delegate combine.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _thumbnailInfoCompleted += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _thumbnailInfoCompleted -= value;
            }
        }

        public override int TypeId
        {
            get
            {
                // Identifies this request kind by the ThumbnailInfo value of NicoRequestType.
                return (int)NicoRequestType.ThumbnailInfo;
            }
        }

        /// <summary>
        /// Each call replaces any earlier contents with a fresh object. A null argument becomes "",
        /// and an empty thread id is what later triggers the thread-id lookup.
        /// </summary>
        internal void SetParam(string videoId, string threadId)
        {
            _contents = new ThumbnailInfoRequest.InternalContents(videoId, threadId);
        }

        protected override AsyncWebResponse CreateResponse()
        {
            // Pairs the current HTTP response with the shared contents object, so the caller sees
            // the parsed fields the worker filled.
            return new ThumbnailInfoResponse(this, _response, _contents);
        }

        internal override AsyncWebResponse GetResponse()
        {
            // Refuses to start when SetParam has not run or after Dispose, since the worker reads
            // _contents without a null check.
            if (_contents == null)
            {
                throw new InvalidOperationException();
            }
            return base.GetResponse();
        }

        internal override void BeginGetResponse()
        {
            // Applies the same SetParam precondition to the asynchronous start.
            if (_contents == null)
            {
                throw new InvalidOperationException();
            }
            base.BeginGetResponse();
        }

        internal ThumbnailInfoResponse EndGetResponse()
        {
            // A cancelled request yields no response object; the caller gets
            // InvalidOperationException instead.
            if (_cancelled)
            {
                throw new InvalidOperationException();
            }
            return new ThumbnailInfoResponse(this, _response, _contents);
        }

        protected override void RequestWorker()
        {
            // Every failure here is rethrown as ThumbnailInfoException with the original exception
            // as its inner one, so callers see a single exception type.
            try
            {
                // Checked before any network call so that a request cancelled before it starts
                // does no work.
                RaiseExceptionIfCancelled();
                // The thread-id lookup runs only when no thread id was given and the locale is not
                // Japan. Otherwise GetThumbnailInfo queries by video id, or by thread id when one
                // was given.
                if (_contents.ThreadId == "")
                {
                    if (_userInfo.Locale != LocaleCode.Japan)
                    {
                        this.GetWatchInfo();
                    }
                }
                this.GetThumbnailInfo();
            }
            catch (Exception exception)
            {
                throw new ThumbnailInfoException(exception);
            }
        }

        /// <summary>
        /// Runs a child WatchInfoRequest synchronously to learn the thread id for the video, then
        /// stores that id in the shared contents so GetThumbnailInfo queries by it.
        /// </summary>
        protected void GetWatchInfo()
        {
            WatchInfoRequest watchInfoRequest = OpenChildRequest(typeof(WatchInfoRequest), this) as WatchInfoRequest;
            try
            {
                watchInfoRequest.SetParam(_contents.VideoId);
                WatchInfoResponse response = watchInfoRequest.GetResponse() as WatchInfoResponse;
                // The response passes through RaiseExceptionIfImpracticality before its thread id
                // is read.
                RaiseExceptionIfImpracticality(response);
                _contents.ThreadId = response.Contents.ThreadId;
            }
            finally
            {
                // The child request is disposed on every path, including when the lookup throws.
                if (watchInfoRequest != null)
                {
                    watchInfoRequest.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the query URL, performs the GET with the configured referer, keeps the reply text
        /// and parses it. Cancellation is checked before and after the download.
        /// </summary>
        protected void GetThumbnailInfo()
        {
            RaiseExceptionIfCancelled();
            // The configured URL template gets the thread id when one is known and the video id
            // otherwise; with ThreadId "" and VideoId "abc123", "abc123" fills the template.
            string url = string.Format(_userInfo.Url.ThumbnailInfo, (_contents.ThreadId == "") ? _contents.VideoId : _contents.ThreadId);
            base.HttpGetResponse(url, _userInfo.Url.ThumbnailInfoReferer);
            _contents.RawData = GetResponseText().ToString();
            // An empty body skips XML parsing, so the contents keep their defaults and Deleted
            // stays None.
            if (_contents.RawData.Length > 0)
            {
                _contents.SetThumbnailInfoXml();
            }
            // A cancellation that arrives during the download is reported even though the parsing
            // finished.
            RaiseExceptionIfCancelled();
        }

        protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
        {
            // Only this request's own completion raises ThumbnailInfoCompleted; completions of
            // child requests go straight to the base handling.
            if (request == this)
            {
                lock (AsyncWebRequest._syncTask)
                {
                    // The response is closed first, so the event args only wrap it; the parsed
                    // data travels in _contents.
                    base.CloseResponse();
                    ThumbnailInfoCompletedEventArgs e = new ThumbnailInfoCompletedEventArgs(new ThumbnailInfoResponse(this, _response, _contents), _contents);
                    ThumbnailInfoRequest.CompletedInvoke(_invoker, this._thumbnailInfoCompleted, this, e);
                    // Clearing the handlers makes the event fire once per request even if
                    // completion is processed again.
                    this._thumbnailInfoCompleted = null;
                    // The base handler receives the thumbnail-specific args instead of the generic
                    // ones it was called with.
                    base.OnAsyncCompleted(this, _response, e);
                }
            }
            else
            {
                base.OnAsyncCompleted(request, response, args);
            }
        }

        /// <summary>
        /// Calls the handler directly when there is no invoker or the caller is already on the
        /// invoker's thread, and marshals it through InvokerInvoke otherwise. With no handler it
        /// does nothing.
        /// </summary>
        protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.ThumbnailInfoCompletedDelegate callback, NicoHttpRequest sender, ThumbnailInfoCompletedEventArgs args)
        {
            if (callback != null)
            {
                if (!(invoker != null && invoker.InvokeRequired))
                {
                    callback(sender, args);
                }
                else
                {
                    // The lambda captures callback, sender and args, so the marshalled call sees
                    // the same values as a direct call would.
                    InvokerInvoke(invoker, new AsyncWebRequest.InvokeDelegate(() => callback(sender, args)), null);
                }
            }
        }

        /// <summary>
        /// Gives the request write access to the fields that ThumbnailInfoContents exposes
        /// read-only.
        /// </summary>
        [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
        protected internal class InternalContents : ThumbnailInfoContents
        {
            public InternalContents(string videoId, string threadId)
            {
                // A null video id or thread id becomes empty, so a missing thread id is looked up
                // or left to the video id.
                _videoId = (videoId != null) ? videoId : "";
                _threadId = (threadId != null) ? threadId : "";
            }

            /// <summary>
            /// These property pairs hide the base getters with settable versions over the same
            /// fields, so what is set here is what readers of the base type see.
            /// </summary>
            public string RawData
            {
                get
                {
                    return _rawData;
                }
                set
                {
                    _rawData = value;
                }
            }

            public string ErrorCode
            {
                get
                {
                    return _errorCode;
                }
                set
                {
                    _errorCode = value;
                }
            }

            public string ErrorDescription
            {
                get
                {
                    return _errorDescription;
                }
                set
                {
                    _errorDescription = value;
                }
            }

            public NicoDeletedStatus Deleted
            {
                get
                {
                    return _deleted;
                }
                set
                {
                    _deleted = value;
                }
            }

            public string VideoId
            {
                get
                {
                    return _videoId;
                }
                set
                {
                    _videoId = value;
                }
            }

            public string ThreadId
            {
                get
                {
                    return _threadId;
                }
                set
                {
                    _threadId = value;
                }
            }

            public string Title
            {
                get
                {
                    return _title;
                }
                set
                {
                    _title = value;
                }
            }

            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    _description = value;
                }
            }

            public string Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                }
            }

            public TimeSpan Length
            {
                get
                {
                    return _length;
                }
                set
                {
                    _length = value;
                }
            }

            public DateTime FirstRetrieve
            {
                get
                {
                    return _firstRetrieve;
                }
                set
                {
                    _firstRetrieve = value;
                }
            }

            public string LastResBody
            {
                get
                {
                    return _lastResBody;
                }
                set
                {
                    _lastResBody = value;
                }
            }

            public string WatchUrl
            {
                get
                {
                    return _watchUrl;
                }
                set
                {
                    _watchUrl = value;
                }
            }

            public string ThumbnailUrl
            {
                get
                {
                    return _thumbnailUrl;
                }
                set
                {
                    _thumbnailUrl = value;
                }
            }

            public int ViewCount
            {
                get
                {
                    return _viewCount;
                }
                set
                {
                    _viewCount = value;
                }
            }

            public int CommentCount
            {
                get
                {
                    return _commentCount;
                }
                set
                {
                    _commentCount = value;
                }
            }

            public int MylistCount
            {
                get
                {
                    return _mylistCount;
                }
                set
                {
                    _mylistCount = value;
                }
            }

            public NicoTags Tags
            {
                get
                {
                    return _tags;
                }
                set
                {
                    _tags = value;
                }
            }

            public bool Embeddable
            {
                get
                {
                    return _embeddable;
                }
                set
                {
                    _embeddable = value;
                }
            }

            /// <summary>
            /// Deserializes _rawData and copies the first thumb into the fields when the reply
            /// succeeded. Otherwise it records the error code and description and maps the code to
            /// a deleted status. Malformed XML or an unparsable length throws, and RequestWorker
            /// rethrows that as ThumbnailInfoException.
            /// </summary>
            public void SetThumbnailInfoXml()
            {
                ThumbnailInfoXmlRoot root = SerializeHelper.XmlDeserialize<ThumbnailInfoXmlRoot>(_rawData);
                // A reply counts as successful only when its status is "ok", it has no error
                // element and it has at least one thumb element; only the first thumb is used.
                if (root.Status == "ok" && root.Error == null && root.Thumb != null)
                {
                    _title = root.Thumb[0].Title;
                    _description = root.Thumb[0].Description;
                    _watchUrl = root.Thumb[0].WatchUrl;
                    _thumbnailUrl = root.Thumb[0].ThumbnailUrl;
                    _type = root.Thumb[0].ThumbType;
                    // The length is parsed as a time of day in the form m:s or H:m:s. For example
                    // "5:07" gives 5 minutes 7 seconds and "1:02:03" gives 1 hour 2 minutes 3
                    // seconds. Minute and second fields must therefore be 0–59, and a value
                    // outside both formats throws FormatException.
                    _length = DateTime.ParseExact(root.Thumb[0].Length, new string[]
                    {
                        "m:s",
                        "H:m:s"
                    }, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None).TimeOfDay;
                    _firstRetrieve = root.Thumb[0].FirstRetrieve;
                    _viewCount = root.Thumb[0].ViewCounter;
                    _commentCount = root.Thumb[0].CommentNum;
                    _mylistCount = root.Thumb[0].MylistCounter;
                    // The reply carries the last comment HTML-encoded; "&amp;" becomes "&".
                    _lastResBody = HttpUtility.HtmlDecode(root.Thumb[0].LastResBody);
                    // The reply uses an integer flag; any nonzero value counts as embeddable.
                    _embeddable = root.Thumb[0].Embeddable != 0;
                    this.SetTags(root.Thumb[0].Tags);
                }
                else
                {
                    // When a failed reply has no error element, _errorCode keeps its previous
                    // value, "" for new contents, and the switch then maps it to None.
                    if (root.Error != null)
                    {
                        _errorCode = root.Error.Code;
                        _errorDescription = root.Error.Description;
                    }
                    // Maps the error code to a deleted status: "NOT_FOUND" gives Unknown,
                    // "DELETED" gives User and "COMMUNITY" gives Living. Any other code gives
                    // None.
                    switch (_errorCode)
                    {
                        case "NOT_FOUND":
                            _deleted = NicoDeletedStatus.Unknown;
                            break;
                        case "DELETED":
                            _deleted = NicoDeletedStatus.User;
                            break;
                        case "COMMUNITY":
                            _deleted = NicoDeletedStatus.Living;
                            break;
                        default:
                            _deleted = NicoDeletedStatus.None;
                            break;
                    }
                }
            }

            /// <summary>
            /// Walks each tags group, turns its domain into a LocaleCode and adds every tag under
            /// that locale, with a nonzero lock flag meaning locked.
            /// </summary>
            public void SetTags(ThumbnailInfoXmlRoot.ThumbnailTagsXml[] tagsArray)
            {
                foreach (ThumbnailInfoXmlRoot.ThumbnailTagsXml tags in tagsArray)
                {
                    LocaleCode locale;
                    switch (tags.Locale)
                    {
                        case "jp":
                            locale = LocaleCode.Japan;
                            break;
                        case "tw":
                            locale = LocaleCode.Taiwan;
                            break;
                        case "es":
                            locale = LocaleCode.Spanien;
                            break;
                        case "de":
                            locale = LocaleCode.Germany;
                            break;
                        // An unrecognised or empty domain is filed under Japan, the same as "jp".
                        default:
                            locale = LocaleCode.Japan;
                            break;
                    }
                    foreach (ThumbnailInfoXmlRoot.ThumbnailTagXml tag in tags.Tags)
                    {
                        _tags.Add(locale, tag.Value, tag.Locked != 0);
                    }
                }
            }
        }
    }
}
