/*
 * Fetches one video's watch page and turns it into watch info that is handed to callers through a
 * single completion event. SetParam must be called first: it creates the InternalContents that
 * GetResponse and BeginGetResponse insist on. RequestWorker runs the HTTP GET, stamps the access
 * time, takes the locale from the host's first label and passes the page text to
 * InternalContents.SetWatchHtml, which reads the embedded video object. OnAsyncCompleted then
 * wraps the same contents in a WatchInfoResponse and event args, calls the subscribers (through
 * the invoker when one needs it), and drops them so the event fires once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    #region WatchInfoRequest

    /// <summary>
    /// Request that fetches one video's watch page and raises WatchInfoCompleted once when done.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IAsyncWebRequest))]
    public class WatchInfoRequest : NicoHttpRequest
    {
        /// <summary>
        /// Null until SetParam runs; the worker fills it, and both the response and the event args
        /// reference this same object. Dispose clears it under _syncTask.
        /// </summary>
        protected InternalContents _contents;
        /// <summary>
        /// Backing delegate for WatchInfoCompleted; set to null after the first completion, so
        /// handlers are called at most once per request.
        /// </summary>
        private NicoServiceClient.WatchInfoCompletedDelegate _watchInfoCompleted;

        public WatchInfoRequest(AsyncWebInfo initializer, NicoUserInfo userInfo) : base(initializer, userInfo) { }

        public WatchInfoRequest(NicoHttpRequest parent) : base(parent) { }

        public override void Dispose()
        {
            // Takes _syncTask so that clearing _contents cannot interleave with OnAsyncCompleted,
            // which reads it under the same lock.
            if (!_isDisposed)
            {
                lock (_syncTask)
                {
                    _contents = null;
                    base.Dispose();
                }
            }
        }

        public event NicoServiceClient.WatchInfoCompletedDelegate WatchInfoCompleted
        {
            // Synchronized instance accessors lock on the object itself, not on _syncTask, so
            // add/remove do not wait for a running completion.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _watchInfoCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _watchInfoCompleted -= value; }
        }

        public override int TypeId
        {
            get { return (int)NicoRequestType.WatchInfo; }
        }

        /// <summary>
        /// Calling it again replaces the previous contents; a null id becomes an empty string in
        /// InternalContents.
        /// </summary>
        internal void SetParam(string videoId)
        {
            _contents = new InternalContents(videoId);
        }

        protected override AsyncWebResponse CreateResponse()
        {
            return new WatchInfoResponse(this, _response, _contents);
        }

        internal override AsyncWebResponse GetResponse()
        {
            // Both entry points reject a request whose video id was never set.
            if (_contents == null)
            {
                throw new InvalidOperationException();
            }
            return base.GetResponse();
        }

        internal override void BeginGetResponse()
        {
            if (_contents == null)
            {
                throw new InvalidOperationException();
            }
            base.BeginGetResponse();
        }

        protected override void RequestWorker()
        {
            try
            {
                // Cancellation is checked before the GET and after parsing; anything thrown here,
                // including the cancellation itself, reaches callers wrapped in
                // WatchInfoException.
                RaiseExceptionIfCancelled();
                // The configured URL is a format string whose {0} receives the video id.
                string url = string.Format(_userInfo.Url.WatchInfo, _contents.VideoId);
                HttpGetResponse(url, _userInfo.Url.WatchInfoReferer);
                _contents.AccessTime = DateTime.Now;
                // The locale is the sub domain of the page finally reached (www, tw, es, de).
                string host = _response.ResponseUri.Host;
                // Uses the host after redirects: a host of tw.example.jp gives "tw". A host with
                // no dot makes IndexOf return -1, Substring throws, and the error is wrapped
                // below.
                _contents.LocaleCode = NicoUrl.GetLocaleCode(host.Substring(0, host.IndexOf('.')));
                // LocaleCode must be set before this call, because SetWatchHtml files each tag
                // under the current locale.
                _contents.SetWatchHtml(GetResponseText().ToString());
                RaiseExceptionIfCancelled();
            }
            catch (Exception exception)
            {
                throw new WatchInfoException(exception);
            }
        }

        protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
        {
            // Completions for other requests pass straight to the base handling unchanged.
            if (request == this)
            {
                lock (_syncTask)
                {
                    // The response is closed before the event args are built, so handlers get the
                    // already parsed contents, not a live stream.
                    CloseResponse();
                    WatchInfoCompletedEventArgs e = new WatchInfoCompletedEventArgs(new WatchInfoResponse(this, _response, _contents), _contents);
                    CompletedInvoke(_invoker, _watchInfoCompleted, this, e);
                    // Cleared inside the lock right after the call, so a repeated completion finds
                    // no subscribers.
                    _watchInfoCompleted = null;
                    base.OnAsyncCompleted(this, _response, e);
                }
            }
            else
            {
                base.OnAsyncCompleted(request, response, args);
            }
        }

        protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.WatchInfoCompletedDelegate callback, NicoHttpRequest sender, WatchInfoCompletedEventArgs args)
        {
            // With no invoker, or one that reports InvokeRequired as false, the callback runs
            // synchronously on the completing thread.
            if (callback != null)
            {
                if (invoker != null && invoker.InvokeRequired)
                {
                    InvokerInvoke(invoker, new InvokeDelegate(() => callback(sender, args)), null);
                }
                else
                {
                    callback(sender, args);
                }
            }
        }

        #region InternalContents

        [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
        protected internal class InternalContents : WatchInfoContents
        {
            /// <summary>
            /// The watch page carries the video data as one JSON object after this marker in a
            /// script element.
            /// </summary>
            public const string VideoMarker = "var Video = ";

            public InternalContents(string videoId)
            {
                // Keeps the id non-null even when SetWatchHtml later finds no video object.
                _videoId = (videoId != null) ? videoId : "";
            }

            public DateTime AccessTime
            {
                get { return _accessTime; }
                set { _accessTime = value; }
            }

            public LocaleCode LocaleCode
            {
                get { return _localeCode; }
                set { _localeCode = value; }
            }

            /// <summary>
            /// Fills the fields from the page's video object, for example
            /// var Video = {"id":"sm9","thread_id":"1173108780","title":"...","length":319,...};
            /// A page without it (an error or login page) leaves the contents at their defaults;
            /// a missing or differently typed field throws.
            /// </summary>
            public void SetWatchHtml(string html)
            {
                // The text after the marker goes to the parser; a page without the marker returns
                // here with only the id, time and locale set.
                int index = html.IndexOf(VideoMarker);
                if (index < 0)
                {
                    return;
                }
                // If the parsed value is not an object, video is null and the next line throws.
                Dictionary<string, object> video = JSON.Paese(html.Substring(index + VideoMarker.Length)) as Dictionary<string, object>;
                // The casts unbox, so each value must be boxed as exactly that type; a number
                // boxed as something other than int, for example, throws InvalidCastException.
                _deleted = (NicoDeletedStatus)(int)video["deleted"];
                _videoId = (string)video["id"];
                _threadId = (string)video["thread_id"];
                _nicowariId = (string)video["nicowari_id"];
                _communityId = (string)video["community_id"];
                _communityGlobalId = (string)video["community_global_id"];
                _title = (string)video["title"];
                _description = (string)video["description"];
                _type = (string)video["movie_type"];
                // Seconds to TimeSpan: a length of 319 becomes 00:05:19.
                _length = TimeSpan.FromSeconds((int)video["length"]);
                // Parsed with the current culture's date rules.
                _firstRetrieve = DateTime.Parse((string)video["posted_at"]);
                _category = (string)video["category"];
                _isOwnerThread = (bool)video["is_owner_thread"];
                _isMymemory = (bool)video["is_mymemory"];
                _isMonetized = (bool)video["is_monetized"];
                _isMessenger = (bool)video["is_messenger"];
                _isR18 = (bool)video["is_r18"];
                _isCommunityVideo = (bool)video["is_community_video"];
                _isCommunityThread = (bool)video["is_community_thread"];
                _isCommunityMember = (bool)video["is_community_member"];
                _threadPublic = (bool)video["thread_public"];
                _isChannel = (bool)video["is_channel"];
                _isRelatedVideo = (bool)video["is_related_video"];
                _thumbnailUrl = (string)video["thumbnail"];
                _viewCount = (int)video["view_counter"];
                _mylistCount = (int)video["mylist_counter"];
                // The page lists the tags of its own locale.
                foreach (object tag in (List<object>)video["tags"])
                {
                    // Each tag entry is an object with a string name and a boolean lock flag.
                    Dictionary<string, object> item = (Dictionary<string, object>)tag;
                    _tags.Add(_localeCode, (string)item["name"], (bool)item["lock"]);
                }
            }
        }

        #endregion
    }

    #endregion
}
