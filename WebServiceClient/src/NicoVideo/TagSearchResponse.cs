/*
 * Wraps a completed tag-search HTTP response and its parsed contents for COM callers, and defines
 * the exception type the tag search throws. The ITagSearchResponse members are implemented
 * explicitly, so they can be reached only through that interface. Each one reads the stored
 * request, response or contents at call time, and Error, Cookies and Headers create a new wrapper
 * on every read. TagSearchException always carries the Japanese default message, with the original
 * failure as its inner exception.
 */
namespace WebServiceClient.NicoVideo {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Net;
    using System.Runtime.InteropServices;

    /// <summary>
    /// タグ検索結果を取得するためのレスポンスメッセージを表します
    /// </summary>
    [ComDefaultInterface(typeof(ITagSearchResponse))]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class TagSearchResponse : NicoHttpResponse<TagSearchContents>, ITagSearchResponse {
        public TagSearchResponse(AsyncWebRequest request, WebResponse response, TagSearchContents contents) : base(request, response, contents) { }

        ExceptionInfo ITagSearchResponse.Error {
            get { return new ExceptionInfo(_request.Error); }
        }
        TagSearchContents ITagSearchResponse.Contents {
            get { return _contents; }
        }
        int ITagSearchResponse.ContentLength {
            // The long length is cast to int, so an unknown length, reported as -1, stays -1.
            get { return (int)_response.ContentLength; }
        }
        WebCookieCollection ITagSearchResponse.Cookies {
            // Cookies, ProtocolVersion and StatusCode cast to HttpWebResponse and throw
            // InvalidCastException for any other response type.
            get { return new WebCookieCollection(((HttpWebResponse)_response).Cookies); }
        }
        WebHeaders ITagSearchResponse.Headers {
            get { return new WebHeaders(_response.Headers); }
        }
        string ITagSearchResponse.ProtocolVersion {
            get { return ((HttpWebResponse)_response).ProtocolVersion.ToString(); }
        }
        string ITagSearchResponse.ResponseUri {
            get { return _response.ResponseUri.AbsoluteUri; }
        }
        int ITagSearchResponse.StatusCode {
            get { return (int)((HttpWebResponse)_response).StatusCode; }
        }
        /// <summary>
        /// Public, outside the interface; reads the auth-flag header of this response on every
        /// call.
        /// </summary>
        public virtual bool LoggedIn {
            get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
        }
    }

    /// <summary>
    /// タグ検索中に発生するデータソースエラーを表します
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class TagSearchException : AsyncWebException {
        protected const string DefaultMessage = "タグ検索結果を取得できませんでした。";

        public TagSearchException(Exception innerException)
            : base(DefaultMessage, innerException) {
        }

        /// <summary>
        /// Lets the exception be rebuilt from serialized data.
        /// </summary>
        protected TagSearchException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) {
        }
    }
}
