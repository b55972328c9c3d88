/*
 * Searches a video site's keyword or tag results page by page, scrapes each results page's HTML
 * into thumbnail entries, and reports them through progress and completion events.
 * VideoSearchRequest holds its query in a nested InternalContents object that SetParam creates.
 * Its RequestWorker builds each page URL, downloads the HTML through a child text request and
 * feeds it to VideoSearchContents.SetSearchResult, which appends new NicoThumbnail entries and
 * reports whether another page exists. For each page that added entries, the worker optionally
 * downloads thumbnail images, attaches advertisement data by video id and raises
 * VideoSearchProgress with a response wrapping the same shared contents object. On completion
 * VideoSearchCompleted is raised and then cleared, and any failure inside the worker surfaces as
 * VideoSearchException.
 */
namespace WebServiceClient.NicoVideo {
    #region VideoSearch
    using System;
    using System.Net;
    using System.Drawing;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web;
    using Html = WebServiceClient.Html;

    /// <summary>
    /// 動画検索リクエストを表します
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IAsyncWebRequest))]
    [ComVisible(true)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class VideoSearchRequest : NicoHttpRequest {
        /// <summary>
        /// Name and value of the cookie that HttpGetRequest adds to every GET this request issues
        /// for the site's cookie domain.
        /// </summary>
        public const string ThumbnailColumnName = "col";
        public const string ThumbnailColumnValue = "2";

        #region Field
        /// <summary>
        /// Query parameters plus accumulated results; null until SetParam runs and reset to null by
        /// Dispose, and GetResponse and BeginGetResponse refuse to start while it is null.
        /// </summary>
        protected InternalContents _contents;
        #endregion

        #region Constructor
        /// <summary>
        /// VideoSearchRequestクラスの新しいインスタンスを初期化します
        /// </summary>
        public VideoSearchRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo)
            : base(initializer, userInfo) {}

        /// <summary>
        /// VideoSearchRequestクラスの新しいインスタンスを初期化します
        /// </summary>
        /// <param name="parent">イベントハンドラを共有する親を指定します</param>
        public VideoSearchRequest(NicoHttpRequest parent)
            : base(parent) {}

        #endregion

        #region Method

        /// <summary>
        /// 関連付けられているすべてのリソースを解放します。
        /// </summary>
        public override void Dispose() {
            // The shared _syncTask lock is also taken in OnAsyncCompleted, so dropping the
            // contents and disposing the base cannot interleave with the completion callback
            // building its event data from _contents.
            if (!_isDisposed) {
                lock (AsyncWebRequest._syncTask) {
                    _contents = null;
                    base.Dispose();
                }
            }
        }

        #endregion

        #region InternalContents
        /// <summary>
        /// Queryの入出力データへの参照を保持するクラスです
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComVisible(false)]
        protected internal class InternalContents : VideoSearchContents {
            #region Constructor

            /// <summary>
            /// VideoSearchRequest.InternalContentsクラスの新しいインスタンスを初期化します
            /// </summary>
            public InternalContents(string keyword, NicoVideoSearchTarget target, NicoVideoSearchSort sort, NicoVideoSearchOrder order, int start, int pages, bool isGetImage) {
                // A null keyword is stored as an empty string so that GetRequestUrl can pass it to
                // UrlEncode and call ToUpper on the result without a null check.
                _keyword = keyword != null ? keyword : "";
                _target = target;
                _sort = sort;
                _order = order;
                _start = start;
                _pages = pages;
                _getImage = isGetImage;
            }

            #endregion

            #region Property

            /// <summary>
            /// Writable here, but exposed read-only through VideoSearchContents; RequestWorker sets
            /// it to the number of pages fetched so far, counting from 1.
            /// </summary>
            public int CurrentPage {
                get { return _currentPage; }
                set { _currentPage = value; }
            }

            /// <summary>
            /// Index in Thumbnails where the entries added by the latest page begin, so progress
            /// handlers can read only the new items; after the loop it equals the total entry
            /// count.
            /// </summary>
            public int CurrentIndex {
                get { return _currentIndex; }
                set { _currentIndex = value; }
            }

            #endregion

            #region Method

            /// <summary>
            /// Re-exposes the protected base parser so the owning request can feed it page HTML;
            /// the contents object itself stays the single accumulator across pages.
            /// </summary>
            public new bool SetSearchResult(string html, string topUrl) {
                return base.SetSearchResult(html, topUrl);
            }

            #endregion
        }
        #endregion

        #region Event

        /// <summary>
        /// Raised once for each page that added at least one new thumbnail; a page whose entries
        /// were all duplicates or lacked ids raises nothing.
        /// </summary>
        public event NicoServiceClient.VideoSearchProgressDelegate VideoSearchProgress;
        /// <summary>
        /// Raised from OnAsyncCompleted and then set to null, so handlers run once and are not kept
        /// referenced afterwards.
        /// </summary>
        public event NicoServiceClient.VideoSearchCompletedDelegate VideoSearchCompleted;

        #endregion

        #region PropertyOverride
        /// <summary>
        /// Identifies this request kind to the shared request infrastructure as the video search
        /// type.
        /// </summary>
        public override int TypeId {
            get { return (int)NicoRequestType.VideoSearch; }
        }
        #endregion

        #region MethodOverride

        /// <summary>
        /// Must be called before GetResponse or BeginGetResponse; calling it again replaces the
        /// whole contents object, discarding any results already collected.
        /// </summary>
        internal void SetParam(string keyword, NicoVideoSearchTarget target, NicoVideoSearchSort sort, NicoVideoSearchOrder order, int start, int pages, bool getImage) {
            _contents = new InternalContents(keyword, target, sort, order, start, pages, getImage);
        }

        /// <summary>
        /// The response shares the live contents object rather than a snapshot, so it reflects
        /// later pages too.
        /// </summary>
        protected override AsyncWebResponse CreateResponse() {
            return new VideoSearchResponse(this, _response, _contents);
        }

        internal override AsyncWebResponse GetResponse() {
            if (_contents == null) {
                throw new InvalidOperationException();
            }
            return base.GetResponse();
        }

        internal override void BeginGetResponse() {
            if (_contents == null) {
                throw new InvalidOperationException();
            }
            base.BeginGetResponse();
        }

        /// <summary>
        /// Unlike the start methods this does not check _contents, so a response can wrap null
        /// contents if SetParam was never called.
        /// </summary>
        internal VideoSearchResponse EndGetResponse() {
            if (_cancelled) {
                throw new InvalidOperationException();
            }
            return new VideoSearchResponse(this, _response, _contents);
        }

        /// <summary>
        /// Fetches pages Start, Start+1 and so on up to Pages pages, stopping early once a page has
        /// no next-page marker; with Pages at zero or below no request is made and CurrentIndex
        /// ends at 0.
        /// </summary>
        protected override void RequestWorker() {
            try {
                NicoThumbnails thumbs = _contents.Thumbnails;
                // cntIndex and prvIndex both track how many thumbnails existed before the current
                // page; cntIndex is advanced before the advertisement call and prvIndex only after
                // the progress event, so CurrentIndex still points at the start of the new items
                // when handlers run.
                int cntIndex = 0;
                int prvIndex = 0;
                for (int page = 0; page < _contents.Pages; page++) {
                    if (page != 0) {
                        // Runs before every page except the first.
                        OnAsyncNextRequest(this);
                    }
                    // Checked before each page download, so a cancellation takes effect at the
                    // next page boundary; the exception it raises is wrapped by the catch below
                    // like any other.
                    RaiseExceptionIfCancelled();
                    string refererUrl = GetRequestUrl(_contents.Start + page);
                    string html = VideoSearch(refererUrl);
                    bool nextPage = _contents.SetSearchResult(html, this._userInfo.Url.TopPage);
                    // True only when this page added entries. Example: page one adds 20 and gives
                    // ids 0 to 19 with CurrentIndex 0; page two adds 15 and gives ids 20 to 34
                    // with CurrentIndex 20.
                    if (prvIndex < thumbs.Count) {
                        string[] ids = new string[thumbs.Count - cntIndex];
                        for (int i = cntIndex; i < thumbs.Count; i++) {
                            ids[i - cntIndex] = thumbs[i].VideoId;
                        }
                        if (_contents.GetImage) {
                            DownloadThumbnailFiles(thumbs, cntIndex, refererUrl);
                        }
                        cntIndex = thumbs.Count;
                        // Advertisements are requested only for the ids added by this page, not
                        // for the whole list.
                        GetAdvertisement(ids, "");
                        _contents.CurrentPage = page + 1;
                        _contents.CurrentIndex = prvIndex;
                        VideoSearchResponse response = new VideoSearchResponse(this, _response, _contents);
                        VideoSearchProgressEventArgs args = new VideoSearchProgressEventArgs(response, _contents);
                        ProgressInvoke(_invoker, VideoSearchProgress, this, args);

                        prvIndex = thumbs.Count;
                    }
                    if (!nextPage) {
                        break;
                    }
                }
                _contents.CurrentIndex = prvIndex;
            }
            catch (Exception err) {
                // Every failure, including parse errors, session and lock exceptions and
                // cancellation, reaches callers as a VideoSearchException carrying the original as
                // its inner exception.
                throw new VideoSearchException(err);
            }
        }

        /// <summary>
        /// Downloads one results page through a disposable child text request that uses the
        /// configured search referer, and returns its HTML.
        /// </summary>
        protected string VideoSearch(string url) {
            HttpDownloadTextRequest req = OpenChildRequest(typeof(HttpDownloadTextRequest), this) as HttpDownloadTextRequest;
            try {
                req.SetParam(url, this._userInfo.Url.VideoSearchReferer, "");
                HttpDownloadTextResponse res = req.GetResponse() as HttpDownloadTextResponse;
                RaiseExceptionIfImpracticality(res);
                // レスポンスを保存する
                string html = res.Contents.Text;
                // An empty body is treated as a lost session and is not parsed as a page with zero
                // results.
                if (html.Length == 0) {
                    throw new InvalidSessionException();
                }
                return html;
            }
            finally {
                if (req != null) {
                    req.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills images for the entries from index current to the end; an entry whose download
        /// fails keeps a null image and the loop continues.
        /// </summary>
        protected void DownloadThumbnailFiles(NicoThumbnails thumbnails, int current, string referer) {
            for (int i = current; i < thumbnails.Count; i++) {
                Image image = DownloadThumbnailFile(thumbnails[i].ThumbnailUrl, referer);
                thumbnails[i].SetImage(image);
            }
        }

        protected Image DownloadThumbnailFile(string url, string referer) {
            HttpDownloadStreamRequest req = OpenChildRequest(typeof(HttpDownloadStreamRequest), this) as HttpDownloadStreamRequest;
            try {
                // The body is downloaded into a fresh in-memory stream that Image.FromStream reads
                // below.
                req.SetParam(url, referer, "", new MemoryStream(), 0, -1);
                HttpDownloadStreamResponse res = req.GetResponse() as HttpDownloadStreamResponse;
                // An image is built only when the download was not cancelled, had no error and its
                // downloaded byte count equals the reported size; any other outcome yields null
                // instead of a partial image.
                if (!res.Cancelled && res.Error == null && res.Contents.Size == res.Contents.Download) {
                    return Image.FromStream(res.Contents.Stream);
                }
                return null;
            }
            finally {
                if (req != null) {
                    req.Dispose();
                }
            }
        }

        /// <summary>
        /// Looks up advertisement data for the given ids and attaches each result to the thumbnail
        /// with the same video id in the shared contents.
        /// </summary>
        protected void GetAdvertisement(string[] videoIds, string referer) {
            GetAdvertisementRequest req = OpenChildRequest(typeof(GetAdvertisementRequest), this) as GetAdvertisementRequest;
            try {
                req.SetParam(videoIds, referer);
                GetAdvertisementResponse res = req.GetResponse() as GetAdvertisementResponse;
                RaiseExceptionIfImpracticality(res);
                if (res.Contents.Advertisements.Count > 0) {
                    NicoAdvertisements ads = res.Contents.Advertisements;
                    for (int i = 0; i < ads.Count; i++) {
                        // Lookup by video id relies on SetSearchResult having already added each
                        // of these ids to Thumbnails.
                        _contents.Thumbnails[ads[i].VideoId].SetAdvertisement(ads[i]);
                    }
                }
            }
            finally {
                if (req != null) {
                    req.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills the URL template for the chosen target with {0} the encoded keyword, {1} a
        /// one-letter sort code, {2} a one-letter order code and {3} the page number; an unmatched
        /// enum value leaves its part empty, and an unmatched target leaves the template empty,
        /// giving an empty URL.
        /// </summary>
        protected string GetRequestUrl(int page) {
            string url = "";
            string sort = "";
            string order = "";
            switch (_contents.Sort) {
                case NicoVideoSearchSort.FirstRetrieve: sort = "f"; break;
                case NicoVideoSearchSort.View: sort = "v"; break;
                case NicoVideoSearchSort.LastComment: sort = "n"; break;
                case NicoVideoSearchSort.Comments: sort = "r"; break;
                case NicoVideoSearchSort.Mylist: sort = "m"; break;
                case NicoVideoSearchSort.PlayTime: sort = "l"; break;
            }
            switch (_contents.Order) {
                case NicoVideoSearchOrder.Asc: order = "a"; break;
                case NicoVideoSearchOrder.Desc: order = "d"; break;
            }
            switch (_contents.Target) {
                case NicoVideoSearchTarget.Keyword: url = this._userInfo.Url.KeywordVideoSearch; break;
                case NicoVideoSearchTarget.Tag: url = this._userInfo.Url.TagVideoSearch; break;
            }
            // UrlEncode gives lowercase percent escapes, and ToUpper turns them uppercase; it also
            // uppercases plain letters in the keyword, so "abc" is sent as "ABC".
            return string.Format(url, HttpUtility.UrlEncode(_contents.Keyword).ToUpper(), sort, order, page);
        }

        /// <summary>
        /// Only this request's own completion builds the final event data; completions of child
        /// requests such as page, image and advertisement downloads are passed straight to the base
        /// handler.
        /// </summary>
        protected override void OnAsyncCompleted(AsyncWebRequest request, System.Net.WebResponse response, System.EventArgs args) {
            if (request == this) {
                lock (AsyncWebRequest._syncTask) {
                    CloseResponse();
                    VideoSearchCompletedEventArgs e = new VideoSearchCompletedEventArgs(new VideoSearchResponse(this, this._response, _contents), _contents);
                    CompletedInvoke(_invoker, VideoSearchCompleted, this, e);
                    // Clearing the event after invoking it keeps a repeated completion from
                    // reaching the same handlers again.
                    VideoSearchCompleted = null;
                    base.OnAsyncCompleted(this, _response, e);
                }
            }
            else {
                base.OnAsyncCompleted(request, response, args);
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise marshals the call through the
        /// invoker when the invoker reports InvokeRequired, else calls the handler on the current
        /// thread.
        /// </summary>
        protected static void ProgressInvoke(System.ComponentModel.ISynchronizeInvoke invoker, NicoServiceClient.VideoSearchProgressDelegate callback, NicoHttpRequest sender, VideoSearchProgressEventArgs args) {
            if (callback != null) {
                if (invoker != null && invoker.InvokeRequired) {
                    // Synchronous
                    InvokerInvoke(invoker, (AsyncWebRequest.InvokeDelegate)delegate() { callback(sender, args); }, null);
                }
                else {
                    // Asynchronous
                    callback(sender, args);
                }
            }
        }

        /// <summary>
        /// Same dispatch rule as ProgressInvoke, applied to the completion event.
        /// </summary>
        protected static void CompletedInvoke(System.ComponentModel.ISynchronizeInvoke invoker, NicoServiceClient.VideoSearchCompletedDelegate callback, NicoHttpRequest sender, VideoSearchCompletedEventArgs args) {
            if (callback != null) {
                if (invoker != null && invoker.InvokeRequired) {
                    // Synchronous
                    InvokerInvoke(invoker, (AsyncWebRequest.InvokeDelegate)delegate() { callback(sender, args); }, null);
                }
                else {
                    // Asynchronous
                    callback(sender, args);
                }
            }
        }

        protected override System.Net.HttpWebRequest HttpGetRequest(string url, string referer, string param) {
            System.Net.HttpWebRequest request = base.HttpGetRequest(url, referer, param);
            // Adds the column cookie to each GET this request makes, at path "/" for the
            // configured cookie domain.
            request.CookieContainer.Add(new System.Net.Cookie(ThumbnailColumnName, ThumbnailColumnValue, "/", this._userInfo.Url.CookieDomain));
            return request;
        }
        #endregion
    }

    #region VideoSearchContents
    /// <summary>
    /// Queryの入出力データへの参照を保持するクラスです
    /// </summary>
    [ComDefaultInterface(typeof(IVideoSearchContents))]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    [DebuggerDisplay("Keyword = {Keyword}, Thumbnails = {Thumbnails.Count}")]
    public class VideoSearchContents : IVideoSearchContents {
        #region Field
        protected string _keyword;
        protected NicoVideoSearchTarget _target;
        protected NicoVideoSearchSort _sort;
        protected NicoVideoSearchOrder _order;
        protected int _start;
        protected int _pages;
        protected int _total;
        protected bool _getImage;
        protected int _currentPage;
        protected int _currentIndex;
        protected NicoThumbnails _thumbnails;
        #endregion

        #region Constructor

        /// <summary>
        /// VideoSearchContentsクラスの新しいインスタンスを初期化します
        /// </summary>
        public VideoSearchContents() {
            // A total of -1 means the result count has not been read yet; SetSearchResult keeps
            // retrying on each page until it finds one.
            _keyword = "";
            _total = -1;
            _thumbnails = new NicoThumbnails();
        }

        /// <summary>
        /// VideoSearchContentsクラスの新しいインスタンスを初期化します
        /// </summary>
        public VideoSearchContents(string html, string topUrl)
            : this() {
            // Parses a single results page at construction; the query fields stay at their
            // defaults.
            SetSearchResult(html, topUrl);
        }

        #endregion

        #region Property

        public string Keyword {
            get { return _keyword; }
        }

        public NicoVideoSearchTarget Target {
            get { return _target; }
        }

        public NicoVideoSearchSort Sort {
            get { return _sort; }
        }

        public NicoVideoSearchOrder Order {
            get { return _order; }
        }

        public int Start {
            get { return _start; }
        }

        public int Pages {
            get { return _pages; }
        }

        /// <summary>
        /// Total number of hits reported by the site, or -1 if no page has shown a total so far.
        /// </summary>
        public int Total {
            get { return _total; }
        }

        public bool GetImage {
            get { return _getImage; }
        }

        public int CurrentPage {
            get { return _currentPage; }
        }
        public int CurrentIndex {
            get { return _currentIndex; }
        }

        public NicoThumbnails Thumbnails {
            get { return _thumbnails; }
        }
        #endregion

        #region Method

        /// <summary>
        /// Parses one results page into this object: a lock marker throws, the total is read once,
        /// new thumbnails are appended and the return value tells whether a next page exists.
        /// </summary>
        protected bool SetSearchResult(string html, string topUrl) {
            Html.HtmlDocument document = Html.HtmlDocument.Create(html);
            Html.HtmlNodeCollection collection = null;
            collection = document.Nodes.FindByAttributeNameValue("class", "mb16p4");
            // An element with this class marks a page the caller cannot use; AccessLockedException
            // is thrown before anything is added.
            if (collection.Count > 0) {
                throw new AccessLockedException();
            }
            // Both handled targets read the total the same way; any other target leaves Total at
            // -1.
            if (_total == -1) {
                switch (_target) {
                    case NicoVideoSearchTarget.Keyword:
                        collection = document.Nodes.FindByAttributeNameValue("class", "search_total");
                        if (collection.Count > 0) {
                            string strTotal = StringHelper.HexUnescape(collection[0].FirstChild.HTML);
                            // Takes the first run of digits that may contain commas, so text
                            // reading "12,345 hits" yields "12,345", which parses to 12345; text
                            // with no digits makes int.Parse throw, and the request wraps that in
                            // VideoSearchException.
                            Match reMatch = new Regex(@"[0-9]([0-9,]*[0-9])?").Match(strTotal);
                            _total = int.Parse(reMatch.Groups[0].Value, System.Globalization.NumberStyles.AllowThousands);
                        }
                        break;
                    case NicoVideoSearchTarget.Tag:
                        collection = document.Nodes.FindByAttributeNameValue("class", "search_total");
                        if (collection.Count > 0) {
                            string strTotal = StringHelper.HexUnescape(collection[0].FirstChild.HTML);
                            Match reMatch = new Regex(@"[0-9]([0-9,]*[0-9])?").Match(strTotal);
                            _total = int.Parse(reMatch.Groups[0].Value, System.Globalization.NumberStyles.AllowThousands);
                        }
                        break;
                }
            }
            collection = document.Nodes.FindByAttributeNameValue("class", "thumb_frm");
            for (int i = 0; i < collection.Count; i++) {
                // This is the nested NicoThumbnail subclass below, not the request's own
                // InternalContents.
                InternalContents thumbnail = new InternalContents();
                thumbnail.SetHtmlNode(collection[i] as Html.HtmlElement, topUrl);
                // Entries without a video id are dropped, and an id already present from an
                // earlier page is skipped, so results stay unique across pages.
                if (thumbnail.VideoId != "" && !_thumbnails.ContainsKey(thumbnail.VideoId)) {
                    _thumbnails.Add(thumbnail);
                }
            }
            collection = document.Nodes.FindByAttributeNameValue("class", "nextpage");
            // The caller stops paging when this returns false.
            return (collection.Count > 0);
        }
        #endregion

        #region InternalContents
        /// <summary>
        /// 検索結果の動画情報を設定するクラスです
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComVisible(true)]
        protected class InternalContents : NicoThumbnail {
            #region Constructor

            /// <summary>
            /// VideoSearchContents.InternalContentsクラスの新しいインスタンスを初期化します
            /// </summary>
            public InternalContents() : base() {
            }
            #endregion

            #region Method
            /// <summary>
            /// Fills each field only if its class-marked element exists and has a first child; a
            /// missing element leaves the constructor default, for example 0 for counts and an
            /// empty string for text.
            /// </summary>
            public void SetHtmlNode(Html.HtmlElement node, string topUrl) {
                Html.HtmlNodeCollection collection;
                collection = node.Nodes.FindByName("strong", true);
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_view", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    // Counts allow thousands separators, so "1,234" becomes 1234.
                    _viewCount = int.Parse(collection[0].FirstChild.HTML, System.Globalization.NumberStyles.AllowThousands);
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_res", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    _commentCount = int.Parse(collection[0].FirstChild.HTML, System.Globalization.NumberStyles.AllowThousands);
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_mylist", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    _mylistCount = int.Parse(collection[0].FirstChild.HTML, System.Globalization.NumberStyles.AllowThousands);
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_length", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    // Length text is read as minutes and seconds: "12:34" becomes 12 minutes 34
                    // seconds, and minutes over 59 roll over, so "75:10" becomes 1 hour 15 minutes
                    // 10 seconds.
                    string[] length = HttpUtility.HtmlDecode(collection[0].FirstChild.HTML).Split(new char[] { ':' });
                    _length = new TimeSpan(0, int.Parse(length[0]), int.Parse(length[1]));
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_posted", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    // Parsed with DateTime.Parse, which uses the current culture's date rules.
                    _firstRetrieve = DateTime.Parse(HttpUtility.HtmlDecode(collection[0].FirstChild.HTML));
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_title", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    _title = HttpUtility.HtmlDecode(collection[0].FirstChild.HTML);
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_description", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    _description = HttpUtility.HtmlDecode(collection[0].FirstChild.HTML);
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "vinfo_last_res", true);
                if (collection.Count > 0 && collection[0].FirstChild != null) {
                    _lastResBody = HttpUtility.HtmlDecode(collection[0].FirstChild.HTML);
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "video_w96", true);
                if (collection.Count > 0) {
                    _thumbnailUrl = ((Html.HtmlElement)collection[0]).Attributes["src"].Value;
                }
                collection = node.Nodes.FindByAttributeNameValue("class", "video", true);
                if (collection.Count > 0) {
                    // The href is appended to the site's top URL to form an absolute watch URL.
                    _watchUrl = topUrl + ((Html.HtmlElement)collection[0]).Attributes["href"].Value;
                }
                if (_watchUrl != "") {
                    // The video id is the last path segment of the watch URL, so a href ending in
                    // watch/abc123 gives abc123; with no watch link the id stays empty and
                    // SetSearchResult drops the entry.
                    _videoId = _watchUrl.Substring(_watchUrl.LastIndexOf('/') + 1);
                }
                // Keeps the entry's full source HTML for callers that need fields not parsed
                // above.
                _rawData = node.HTML;
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// 動画検索ページ情報を表すクラスです
    /// </summary>
    [ComDefaultInterface(typeof(INicoThumbnail))]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    [DebuggerDisplay("VideoId = {VideoId}, Title = {Title}")]
    public class NicoThumbnail : INicoThumbnail, IComparable<NicoThumbnail> {
        #region Field
        protected string _rawData;
        protected string _videoId;
        protected string _title;
        protected string _description;
        protected TimeSpan _length;
        protected DateTime _firstRetrieve;
        protected string _lastResBody;
        protected string _watchUrl;
        protected string _thumbnailUrl;
        protected int _viewCount;
        protected int _commentCount;
        protected int _mylistCount;
        protected Image _image;
        protected NicoAdvertisement _advertisement;
        #endregion

        #region Constructor

        /// <summary>
        /// NicoThumbnailクラスの新しいインスタンスを初期化します
        /// </summary>
        public NicoThumbnail() : base() {
            // All string fields start empty rather than null, which the empty-id check in
            // SetSearchResult relies on.
            _rawData = "";
            _videoId = "";
            _title = "";
            _description = "";
            _lastResBody = "";
            _watchUrl = "";
            _thumbnailUrl = "";
        }
        #endregion

        #region Property

        public string RawData {
           get { return _rawData; }
        }

        public string VideoId {
            get { return _videoId; }
        }

        public string Title {
            get { return _title; }
        }

        public string Description {
            get { return _description; }
        }

        public TimeSpan Length {
            get { return _length; }
        }
        /// <summary>
        /// The COM view of Length reports whole seconds, so 12 minutes 34 seconds is exposed as
        /// 754.
        /// </summary>
        int INicoThumbnail.Length {
            get { return (int)_length.TotalSeconds; }
        }

        public DateTime FirstRetrieve {
            get { return _firstRetrieve; }
        }

        public string LastResBody {
            get { return _lastResBody; }
        }

        public string WatchUrl {
            get { return _watchUrl; }
        }

        public string ThumbnailUrl {
            get { return _thumbnailUrl; }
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

        public Image Image {
            get { return _image; }
        }
        /// <summary>
        /// COM callers receive a picture object converted from the stored Image on every read.
        /// </summary>
        object INicoThumbnail.Image {
           get { return Win32Api.IPictureDispHost.GetIPictureDispFromPicture(_image); }
        }

        public NicoAdvertisement Advertisement {
            get { return _advertisement; }
        }

        #endregion

        #region Method
        /// <summary>
        /// Set by RequestWorker after a thumbnail download; stays null when images were not
        /// requested or the download failed.
        /// </summary>
        internal void SetImage(Image image) {
            _image = image;
        }

        /// <summary>
        /// Set by GetAdvertisement when the lookup returns data for this video id.
        /// </summary>
        internal void SetAdvertisement(NicoAdvertisement advertisement) {
            _advertisement = advertisement;
        }

        /// <summary>
        /// Orders entries by video id using the string's default comparison.
        /// </summary>
        int IComparable<NicoThumbnail>.CompareTo(NicoThumbnail thumbnail) {
            return _videoId.CompareTo(thumbnail._videoId);
        }

        #endregion
    }

    /// <summary>
    /// データの検索結果を取得するためのレスポンスメッセージを表します
    /// </summary>
    [ComDefaultInterface(typeof(IVideoSearchResponse))]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class VideoSearchResponse : NicoHttpResponse<VideoSearchContents>, IVideoSearchResponse {
        #region Constructor

        /// <summary>
        /// Wraps the request, its raw web response and the shared contents object without copying
        /// the contents.
        /// </summary>
        public VideoSearchResponse(AsyncWebRequest request, System.Net.WebResponse response, VideoSearchContents contents) : base(request, response, contents) { }

        #endregion

        #region PropertyOverride
        ExceptionInfo IVideoSearchResponse.Error {
            // Wraps the request's current error in a new ExceptionInfo on each read.
            get { return new ExceptionInfo(_request.Error); }
        }
        VideoSearchContents IVideoSearchResponse.Contents {
            get { return _contents; }
        }
        int IVideoSearchResponse.ContentLength {
            // Narrows the response's content length to int; it is -1 when the length header is
            // absent.
            get { return (int)_response.ContentLength; }
        }
        WebCookieCollection IVideoSearchResponse.Cookies {
            // This and the following members cast the raw response to HttpWebResponse, so they
            // assume an HTTP response.
            get { return new WebCookieCollection(((HttpWebResponse)_response).Cookies); }
        }
        WebHeaders IVideoSearchResponse.Headers {
            get { return new WebHeaders(_response.Headers); }
        }
        string IVideoSearchResponse.ProtocolVersion {
            get { return ((HttpWebResponse)_response).ProtocolVersion.ToString(); }
        }
        string IVideoSearchResponse.ResponseUri {
            get { return _response.ResponseUri.AbsoluteUri; }
        }
        int IVideoSearchResponse.StatusCode {
            get { return (int)((HttpWebResponse)_response).StatusCode; }
        }
        public virtual bool LoggedIn {
            // Decided from the response headers each time it is read.
            get { return WebServiceClient.NicoVideo.NicoUserInfo.IsLoggedIn(_response.Headers); }
        }
        #endregion
    }

    /// <summary>
    /// 動画検索中にレスポンスを受信した場合のイベントデータを提供します
    /// </summary>
    [ComDefaultInterface(typeof(IVideoSearchProgressEventArgs))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class VideoSearchProgressEventArgs : AsyncHttpEventArgs<VideoSearchResponse, VideoSearchContents>, IVideoSearchProgressEventArgs {
        #region Constructor
        /// <summary>
        /// VideoSearchProgressEventArgsクラスの新しいインスタンスを初期化します
        /// </summary>
        public VideoSearchProgressEventArgs(VideoSearchResponse response, VideoSearchContents contents)
            : base(response, contents) {
        }
        #endregion

        #region PropertyOverride
        public virtual bool LoggedIn {
            // Same header-based check as VideoSearchResponse.LoggedIn, read from the event's
            // response.
            get { return WebServiceClient.NicoVideo.NicoUserInfo.IsLoggedIn(_response.Headers); }
        }
        #endregion
    }

    /// <summary>
    /// 動画検索完了時のイベントデータを提供します。
    /// </summary>
    [ComDefaultInterface(typeof(IVideoSearchCompletedEventArgs))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class VideoSearchCompletedEventArgs : AsyncHttpEventArgs<VideoSearchResponse, VideoSearchContents>, IVideoSearchCompletedEventArgs {
        #region Constructor
        /// <summary>
        /// VideoSearchCompletedEventArgsクラスの新しいインスタンスを初期化します
        /// </summary>
        public VideoSearchCompletedEventArgs(VideoSearchResponse response, VideoSearchContents contents)
            : base(response, contents) {
        }
        #endregion

        #region PropertyOverride
        public virtual bool LoggedIn {
            // Same header-based check as VideoSearchResponse.LoggedIn, read from the completion
            // response.
            get { return WebServiceClient.NicoVideo.NicoUserInfo.IsLoggedIn(_response.Headers); }
        }
        #endregion
    }
    #endregion

    #region VideoSearchException

    /// <summary>
    /// 動画検索中に発生するデータソースエラーを表します
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class VideoSearchException : AsyncWebException {
        #region Serialization
        /// <summary>
        /// Message used whenever a constructor does not receive an explicit one, including the
        /// inner-exception form used by RequestWorker.
        /// </summary>
        protected const string DefaultMessage = "動画検索結果を取得できませんでした。";

        public VideoSearchException()
            : base(DefaultMessage) {
        }

        /// <summary>
        /// .NET Framework をサポートしていないため、対象外です
        /// </summary>
        public VideoSearchException(string message)
            : base(message) {
        }

        /// <summary>
        /// RequestWorker uses this form to wrap any failure, keeping the default message and the
        /// original exception.
        /// </summary>
        public VideoSearchException(Exception innerException)
            : base(DefaultMessage, innerException) {
        }

        /// <summary>
        /// .NET Framework をサポートしていないため、対象外です
        /// </summary>
        public VideoSearchException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// .NET Framework をサポートしていないため、対象外です
        /// </summary>
        protected VideoSearchException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
        #endregion
    }
    #endregion
    #endregion
}
