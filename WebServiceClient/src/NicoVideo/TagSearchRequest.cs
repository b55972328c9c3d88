/*
 * Runs a paged tag search and reports tags page by page. SetParam must come first, because
 * GetResponse and BeginGetResponse throw InvalidOperationException while no contents exist.
 * RequestWorker downloads each result page through TagSearch, lets InternalContents parse it into
 * one shared tag collection, raises TagSearchProgress for pages that added tags, and stops when
 * the parser reports no next page. On completion the same contents go into a TagSearchResponse for
 * TagSearchCompleted, whose subscribers are then dropped. Any failure in the worker leaves as
 * TagSearchException.
 */
namespace WebServiceClient.NicoVideo {
    #region TagSearch
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Web;

    /// <summary>
    /// タグ検索リクエストを表します
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IAsyncWebRequest))]
    [ComVisible(true)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class TagSearchRequest : NicoHttpRequest {
        #region Field
        /// <summary>
        /// Input and output of the search; it is null until SetParam and again after Dispose, and
        /// every progress and completion response shares this same instance.
        /// </summary>
        protected InternalContents _contents;
        #endregion

        #region Constructor
        /// <summary>
        /// TagSearchRequestクラスの新しいインスタンスを初期化します
        /// </summary>
        public TagSearchRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo)
            : base(initializer, userInfo) {}
        #endregion

        #region Method
        /// <summary>
        /// 関連付けられているすべてのリソースを解放します。
        /// </summary>
        public override void Dispose() {
            if (!_isDisposed) {
                // Cleared under the shared task lock, so it cannot interleave with
                // OnAsyncCompleted, which reads _contents under that same lock.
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
        protected internal class InternalContents : TagSearchContents {
            /// <summary>
            /// TagSearchRequest.InternalContentsクラスの新しいインスタンスを初期化します
            /// </summary>
            public InternalContents(string keyword, int start, int pages) {
                // Only the keyword is defaulted; start and pages are kept as given, so pages of
                // zero or less makes the worker fetch nothing.
                _keyword = keyword != null ? keyword : "";
                _start = start;
                _pages = pages;
            }

            /// <summary>
            /// Position within this run, not the site page number: with Start 3, the first fetched
            /// page gives CurrentPage 1 and the second gives 2.
            /// </summary>
            public int CurrentPage {
                get { return _currentPage; }
                set { _currentPage = value; }
            }

            /// <summary>
            /// After the worker ends, this holds the tag count reached at the last progress event,
            /// or 0 if none fired.
            /// </summary>
            public int CurrentIndex {
                get { return _currentIndex; }
                set { _currentIndex = value; }
            }

            /// <summary>
            /// Makes the base parser callable from the request worker, which adds each page's
            /// tags to the same collection.
            /// </summary>
            public new bool SetSearchResult(string html) {
                return base.SetSearchResult(html);
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised from RequestWorker through ProgressInvoke, possibly several times per search.
        /// </summary>
        public event NicoServiceClient.TagSearchProgressDelegate TagSearchProgress;
        /// <summary>
        /// Raised at most once; OnAsyncCompleted sets it to null after invoking it.
        /// </summary>
        public event NicoServiceClient.TagSearchCompletedDelegate TagSearchCompleted;
        #endregion

        #region PropertyOverride
        public override int TypeId {
            get { return (int)NicoRequestType.TagSearch; }
        }
        #endregion

        #region MethodOverride
        internal void SetParam(string keyword, int start, int pages) {
            // A new call replaces any earlier contents and the tags they held.
            _contents = new InternalContents(keyword, start, pages);
        }

        protected override AsyncWebResponse CreateResponse() {
            return new TagSearchResponse(this, _response, _contents);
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
        /// Fetches at most Pages result pages from page Start and stops early once a page has no
        /// "nextpage" marker; a page that adds new tags raises TagSearchProgress.
        /// </summary>
        protected override void RequestWorker() {
            try {
                NicoSearchTags tags = _contents.Tags;
                int prvIndex = 0;
                // Example: Start 3 and Pages 2 fetch site pages 3 and 4, unless page 3 has no next
                // page, in which case only page 3 is fetched.
                for (int page = 0; page < _contents.Pages; page++) {
                    if (page != 0) {
                        // The base is told before each page after the first, so the first page is
                        // not reported as a further request.
                        OnAsyncNextRequest(this);
                    }
                    RaiseExceptionIfCancelled();
                    string html = TagSearch(GetRequestUrl(_contents.Start + page));
                    bool nextPage = _contents.SetSearchResult(html);
                    // Example: the tags grew from 20 to 35, so the event covers tags 20 through 34
                    // and prvIndex becomes 35; a page that adds nothing raises no event.
                    if (prvIndex < tags.Count) {
                        // CurrentIndex is the index of the first tag this page added.
                        _contents.CurrentPage = page + 1;
                        _contents.CurrentIndex = prvIndex;
                        TagSearchProgressEventArgs args = new TagSearchProgressEventArgs(new TagSearchResponse(this, _response, _contents), _contents);
                        ProgressInvoke(_invoker, TagSearchProgress, this, args);
                        prvIndex = tags.Count;
                    }
                    // The break comes after parsing and progress, so the last page's tags are
                    // still reported.
                    if (!nextPage) {
                        break;
                    }
                }
                _contents.CurrentIndex = prvIndex;
            }
            catch (Exception err) {
                // Everything thrown above, including exceptions from RaiseExceptionIfCancelled and
                // InvalidSessionException, reaches callers wrapped in a single TagSearchException.
                throw new TagSearchException(err);
            }
        }

        protected string TagSearch(string url) {
            HttpGetResponse(url, _userInfo.Url.TagSearchReferer);
            string html = GetResponseText().ToString();
            // An empty page body is treated as an expired or invalid session rather than as an
            // empty result.
            if (html.Length == 0) {
                throw new InvalidSessionException();
            }
            return html;
        }

        protected string GetRequestUrl(int page) {
            // The URL template receives the URL-encoded keyword as {0} and the site page number as
            // {1}.
            return string.Format(_userInfo.Url.TagSearch, HttpUtility.UrlEncode(_contents.Keyword), page);
        }

        protected override void OnAsyncCompleted(AsyncWebRequest request, System.Net.WebResponse response, EventArgs args) {
            // Only this request's own completion is handled here; completions of other requests go
            // to the base unchanged.
            if (request == this) {
                lock (AsyncWebRequest._syncTask) {
                    CloseResponse();
                    TagSearchCompletedEventArgs e = new TagSearchCompletedEventArgs(new TagSearchResponse(this, _response, _contents), _contents);
                    CompletedInvoke(_invoker, TagSearchCompleted, this, e);
                    // Clearing the subscribers after the call keeps a second completion from
                    // reaching them and drops the request's references to them.
                    TagSearchCompleted = null;
                    // The base is notified last, with the completed args built above.
                    base.OnAsyncCompleted(this, _response, e);
                }
            }
            else {
                base.OnAsyncCompleted(request, response, args);
            }
        }

        /// <summary>
        /// ProgressInvoke and CompletedInvoke follow one rule: with no subscribers nothing happens;
        /// when an invoker exists and reports InvokeRequired, the call is marshalled through
        /// InvokerInvoke, otherwise it runs directly on the calling thread.
        /// </summary>
        protected static void ProgressInvoke(ISynchronizeInvoke invoker, NicoServiceClient.TagSearchProgressDelegate callback, NicoHttpRequest sender, TagSearchProgressEventArgs args) {
            if (callback != null) {
                if (invoker != null && invoker.InvokeRequired) {
                    InvokerInvoke(invoker, (AsyncWebRequest.InvokeDelegate)delegate() { callback(sender, args); }, null);
                }
                else {
                    callback(sender, args);
                }
            }
        }

        protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.TagSearchCompletedDelegate callback, NicoHttpRequest sender, TagSearchCompletedEventArgs args) {
            if (callback != null) {
                if (invoker != null && invoker.InvokeRequired) {
                    InvokerInvoke(invoker, (AsyncWebRequest.InvokeDelegate)delegate() { callback(sender, args); }, null);
                }
                else {
                    callback(sender, args);
                }
            }
        }
        #endregion
    }
    #endregion
}
