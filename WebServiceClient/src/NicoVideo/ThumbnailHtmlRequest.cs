/*
 * Fetches the thumbnail HTML page of one video and parses it into contents that the response and
 * the completion event share. SetParam must run before GetResponse or BeginGetResponse, which
 * throw InvalidOperationException otherwise. RequestWorker formats the URL from the video ID,
 * downloads the page and passes non-empty text to InternalContents for parsing. On completion the
 * request builds a ThumbnailHtmlResponse, calls its subscribers through the optional invoker,
 * clears them and then notifies the base. Any failure in the worker is rethrown as
 * ThumbnailHtmlException, with the original as the inner exception.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
    /// <summary>
    /// Request that fetches one video's thumb page and raises ThumbnailHtmlCompleted once when done.
    /// </summary>
    [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class ThumbnailHtmlRequest : NicoHttpRequest
    {
        /// <summary>
        /// Null until SetParam and again after Dispose; the response and the completion args get
        /// this same instance.
        /// </summary>
        protected ThumbnailHtmlRequest.InternalContents _contents;
        /// <summary>
        /// Backing delegate for ThumbnailHtmlCompleted; it is set to null after the completion
        /// call.
        /// </summary>
        private NicoServiceClient.ThumbnailHtmlCompletedDelegate _thumbnailHtmlCompleted;

        public ThumbnailHtmlRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo) : base(initializer, userInfo)
        {
        }

        /// <summary>
        /// Creates the request as a child of another request; the base constructor takes its
        /// settings from the parent.
        /// </summary>
        public ThumbnailHtmlRequest(NicoHttpRequest parent) : base(parent)
        {
        }

        public override void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            // Cleared under the shared task lock so it cannot interleave with OnAsyncCompleted,
            // which reads _contents under the same lock.
            lock (AsyncWebRequest._syncTask)
            {
                _contents = null;
                base.Dispose();
            }
        }

        public event NicoServiceClient.ThumbnailHtmlCompletedDelegate ThumbnailHtmlCompleted
        {
            // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
            // calls do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _thumbnailHtmlCompleted += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _thumbnailHtmlCompleted -= value;
            }
        }

        public override int TypeId
        {
            get
            {
                return (int)NicoRequestType.ThumbnailHtml;
            }
        }

        internal void SetParam(string videoId)
        {
            // A new call replaces any earlier contents.
            _contents = new ThumbnailHtmlRequest.InternalContents(videoId);
        }

        protected override AsyncWebResponse CreateResponse()
        {
            return new ThumbnailHtmlResponse(this, _response, _contents);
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
            try
            {
                RaiseExceptionIfCancelled();
                // The template's {0} is the video ID, which is "" when SetParam got null.
                string url = string.Format(_userInfo.Url.ThumbnailHtml, _contents.VideoId);
                base.HttpGetResponse(url, _userInfo.Url.ThumbnailHtmlReferer);
                string html = GetResponseText().ToString();
                // An empty body skips parsing, leaving the contents at their defaults.
                if (html.Length > 0)
                {
                    _contents.SetHtml(html);
                }
                // A second check after parsing means a cancel during the download still ends in an
                // exception rather than a normal result.
                RaiseExceptionIfCancelled();
            }
            catch (Exception exception)
            {
                // Wrapping includes the cancellation exceptions, so callers see only
                // ThumbnailHtmlException.
                throw new ThumbnailHtmlException(exception);
            }
        }

        protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args)
        {
            if (request == this)
            {
                lock (AsyncWebRequest._syncTask)
                {
                    base.CloseResponse();
                    ThumbnailHtmlCompletedEventArgs e = new ThumbnailHtmlCompletedEventArgs(new ThumbnailHtmlResponse(this, _response, _contents), _contents);
                    ThumbnailHtmlRequest.CompletedInvoke(_invoker, this._thumbnailHtmlCompleted, this, e);
                    this._thumbnailHtmlCompleted = null;
                    base.OnAsyncCompleted(this, _response, e);
                }
            }
            else
            {
                base.OnAsyncCompleted(request, response, args);
            }
        }

        protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.ThumbnailHtmlCompletedDelegate callback, NicoHttpRequest sender, ThumbnailHtmlCompletedEventArgs args)
        {
            if (callback != null)
            {
                // Calls directly unless an invoker exists and reports InvokeRequired; in that case
                // the call is marshalled through InvokerInvoke.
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
        protected internal class InternalContents : ThumbnailHtmlContents
        {
            public InternalContents(string videoId)
            {
                // A null ID is stored as "", so the URL format never gets null.
                _videoId = (videoId != null) ? videoId : "";
            }

            public void SetHtml(string html)
            {
                // Makes the base parser callable from RequestWorker.
                SetHtmlString(html);
            }
        }
    }

    [Serializable, ComVisible(false)]
    public class ThumbnailHtmlException : AsyncWebException
    {
        protected const string DefaultMessage = "サムネイルHTMLを取得できませんでした。";

        public ThumbnailHtmlException(Exception innerException) : base(DefaultMessage, innerException)
        {
        }

        protected ThumbnailHtmlException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
