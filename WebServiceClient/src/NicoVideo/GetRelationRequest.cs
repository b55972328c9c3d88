/*
 * Fetches one page of a video's related videos. SetParam stores the query in an InternalContents,
 * and RequestWorker sends a single GET built from page, sort, order and video. The XML reply is
 * then deserialized into those contents. Any failure inside the worker, cancellation included, is
 * rethrown wrapped in GetRelationException. On completion the request closes the HTTP response,
 * calls GetRelationCompleted, on the invoker's thread when required, and then clears the handler
 * so it fires once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace WebServiceClient.NicoVideo
{
    /// <summary>
    /// Request that fetches one page of a video's related videos and raises GetRelationCompleted
    /// once when done.
    /// </summary>
    [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class GetRelationRequest : NicoHttpRequest
    {
        /// <summary>
        /// Null until SetParam and again after Dispose. The response wrappers and the completion
        /// event all share this one instance.
        /// </summary>
        protected GetRelationRequest.InternalContents _contents;
        private NicoServiceClient.GetRelationCompletedDelegate _getRelationCompleted;

        public GetRelationRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo) : base(initializer, userInfo)
        {
        }

        public override void Dispose()
        {
            // Repeated disposal returns early. The contents are cleared under the task lock that
            // OnAsyncCompleted also takes.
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

        public event NicoServiceClient.GetRelationCompletedDelegate GetRelationCompleted
        {
            // Synchronized accessors lock the instance so concurrent subscribe and unsubscribe
            // calls do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _getRelationCompleted += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _getRelationCompleted -= value;
            }
        }

        public override int TypeId
        {
            get
            {
                return (int)NicoRequestType.GetRelation;
            }
        }

        /// <summary>
        /// Must be called before GetResponse or BeginGetResponse, which throw
        /// InvalidOperationException while the contents are still null.
        /// </summary>
        internal void SetParam(string videoId, string threadId, NicoRelationSort sort, NicoRelationOrder order, int page)
        {
            // Each call replaces the contents, so relations from an earlier reply are not carried
            // over.
            _contents = new GetRelationRequest.InternalContents(videoId, threadId, sort, order, page);
        }

        protected override AsyncWebResponse CreateResponse()
        {
            return new GetRelationResponse(this, _response, _contents);
        }

        internal override AsyncWebResponse GetResponse()
        {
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
            // The cancellation check's exception is inside the try too, so a cancelled fetch also
            // surfaces as GetRelationException.
            try
            {
                RaiseExceptionIfCancelled();
                this.GetRelation();
            }
            catch (Exception exception)
            {
                throw new GetRelationException(exception);
            }
        }

        /// <summary>
        /// Asks for the related videos of the thread id when known, else of the video id.
        /// </summary>
        protected void GetRelation()
        {
            string sort = "";
            // Maps the sort enum to its one-letter query value, and an unlisted value leaves sort
            // empty. Example: Views, Desc, page 2 gives page=2, sort=v, order=d.
            switch (_contents.Sort)
            {
                case NicoRelationSort.Relation: sort = "p"; break;
                case NicoRelationSort.Views: sort = "v"; break;
                case NicoRelationSort.Comments: sort = "r"; break;
                case NicoRelationSort.Mylists: sort = "m"; break;
                case NicoRelationSort.FirstRetrieve: sort = "f"; break;
            }
            // Every order other than Asc is sent as descending.
            string order = (_contents.Order == NicoRelationOrder.Asc) ? "a" : "d";
            // An empty thread id falls back to the video id. InternalContents turns null into "",
            // so this test also covers null.
            string video = (_contents.ThreadId == "") ? _contents.VideoId : _contents.ThreadId;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("page", _contents.Page.ToString());
            param.Add("sort", sort);
            param.Add("order", order);
            param.Add("video", video);
            base.HttpGetResponse(_userInfo.Url.Relation, _userInfo.Url.RelationReferer, HttpHelper.CreateUrlValues(param, Encoding.UTF8));
            // The raw text is stored before parsing, so RawData is set even when deserialization
            // throws.
            _contents.RawData = GetResponseText().ToString();
            _contents.SetRelationXml();
            // Checked after parsing, so a cancelled request still throws, and the exception is
            // wrapped by RequestWorker.
            RaiseExceptionIfCancelled();
        }

        protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
        {
            // Only this request's completion raises GetRelationCompleted; completions reported for
            // other requests go to the base unchanged.
            if (request == this)
            {
                lock (AsyncWebRequest._syncTask)
                {
                    // Closed before handlers run, while the new response wrapper keeps the
                    // reference.
                    base.CloseResponse();
                    GetRelationCompletedEventArgs e = new GetRelationCompletedEventArgs(new GetRelationResponse(this, _response, _contents), _contents);
                    GetRelationRequest.CompletedInvoke(_invoker, this._getRelationCompleted, this, e);
                    // Cleared so the event fires only once and handlers are released.
                    this._getRelationCompleted = null;
                    base.OnAsyncCompleted(this, _response, e);
                }
            }
            else
            {
                base.OnAsyncCompleted(request, response, args);
            }
        }

        /// <summary>
        /// A null callback does nothing. With no invoker, or when no invoke is required, the
        /// handler runs directly. Otherwise InvokerInvoke runs it through a closure over sender and
        /// args.
        /// </summary>
        protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.GetRelationCompletedDelegate callback, NicoHttpRequest sender, GetRelationCompletedEventArgs args)
        {
            if (callback != null)
            {
                if (!(invoker != null && invoker.InvokeRequired))
                {
                    callback(sender, args);
                }
                else
                {
                    InvokerInvoke(invoker, new AsyncWebRequest.InvokeDelegate(() => callback(sender, args)), null);
                }
            }
        }

        [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
        protected internal class InternalContents : GetRelationContents
        {
            public InternalContents(string videoId, string threadId, NicoRelationSort sort, NicoRelationOrder order, int page)
            {
                // Null ids become "" so GetRelation's empty test and the query never see null.
                _videoId = (videoId != null) ? videoId : "";
                _threadId = (threadId != null) ? threadId : "";
                _sort = sort;
                _order = order;
                _page = page;
            }

            /// <summary>
            /// This writable RawData hides the read-only base property so GetRelation can store the
            /// reply text.
            /// </summary>
            public new string RawData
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

            /// <summary>
            /// Total comes from total_count; Page keeps the requested page rather than the
            /// reply's page_count. A video listed twice is kept once.
            /// </summary>
            public void SetRelationXml()
            {
                // Throws on malformed XML, which RequestWorker wraps. Example: a reply with total
                // 40 and three thumbnails, one repeating a video id, gives Total 40 and two
                // relations.
                NicoRelation.GetRelationXml root = SerializeHelper.XmlDeserialize<NicoRelation.GetRelationXml>(_rawData);
                _total = root.Total;
                // A reply without thumbnails leaves the relation list empty, while Total is still
                // taken from the reply.
                if (root.Thumbnail != null)
                {
                    foreach (NicoRelation.GetRelationXml.ThumbnailXml video in root.Thumbnail)
                    {
                        NicoRelation relation = new NicoRelation(video);
                        if (!_relations.ContainsKey(relation.VideoId))
                        {
                            _relations.Add(relation);
                        }
                    }
                }
            }
        }
    }
}
