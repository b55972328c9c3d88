/*
 * Carries the outcome of an asynchronous watch-page information request. WatchInfoResponse passes
 * the request, the raw WebResponse and the parsed WatchInfoContents to its base, then exposes them
 * to COM through IWatchInfoResponse by reading the inherited _request, _response and _contents
 * fields. WatchInfoCompletedEventArgs hands that response and contents to completion handlers.
 * Both types report login state by passing response headers to NicoUserInfo.IsLoggedIn.
 * WatchInfoException is the error type for a failed fetch.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace WebServiceClient.NicoVideo
{
    #region WatchInfoResponse

    [TypeConverter(typeof(ExpandableObjectConverter))]
    [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IWatchInfoResponse))]
    public class WatchInfoResponse : NicoHttpResponse<WatchInfoContents>, IWatchInfoResponse
    {

        public WatchInfoResponse(AsyncWebRequest request, WebResponse response, WatchInfoContents contents) : base(request, response, contents)
        {
        }

        #region IWatchInfoResponse メンバ

        /// <summary>
        /// Each read wraps the request's current Error in a new ExceptionInfo.
        /// </summary>
        ExceptionInfo IWatchInfoResponse.Error
        {
            get { return new ExceptionInfo(_request.Error); }
        }

        WatchInfoContents IWatchInfoResponse.Contents
        {
            get { return _contents; }
        }

        int IWatchInfoResponse.ContentLength
        {
            // The long content length from the response is narrowed to int for the COM interface.
            get { return (int)_response.ContentLength; }
        }

        WebCookieCollection IWatchInfoResponse.Cookies
        {
            // Cookies, ProtocolVersion and StatusCode rely on the response being an
            // HttpWebResponse, because the as cast yields null for any other WebResponse.
            get { return new WebCookieCollection((_response as HttpWebResponse).Cookies); }
        }

        WebHeaders IWatchInfoResponse.Headers
        {
            get { return new WebHeaders(_response.Headers); }
        }

        string IWatchInfoResponse.ProtocolVersion
        {
            get { return (_response as HttpWebResponse).ProtocolVersion.ToString(); }
        }

        string IWatchInfoResponse.ResponseUri
        {
            // ResponseUri is the address that actually answered, which may differ from the
            // requested one after a redirect.
            get { return _response.ResponseUri.AbsoluteUri; }
        }

        int IWatchInfoResponse.StatusCode
        {
            get { return (int)(_response as HttpWebResponse).StatusCode; }
        }

        /// <summary>
        /// Declared public and virtual rather than as an explicit member, so it can be called on
        /// the class and overridden. The answer comes only from this response's headers.
        /// </summary>
        public virtual bool LoggedIn
        {
            get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
        }

        #endregion

    }

    #endregion

    #region WatchInfoCompletedEventArgs

    [ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IWatchInfoCompletedEventArgs))]
    public class WatchInfoCompletedEventArgs : AsyncHttpEventArgs<WatchInfoResponse, WatchInfoContents>, IWatchInfoCompletedEventArgs
    {

        public WatchInfoCompletedEventArgs(WatchInfoResponse response, WatchInfoContents contents) : base(response, contents) { }

        #region IWatchInfoCompletedEventArgs メンバ

        public virtual bool LoggedIn
        {
            // Makes the same header check as WatchInfoResponse.LoggedIn, through the response that
            // the event args hold.
            get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
        }

        #endregion

    }

    #endregion

    #region WatchInfoException

    [Serializable()]
    [ComVisible(false)]
    public class WatchInfoException : AsyncWebException
    {

        #region Constant

        protected const string DefaultMessage = "視聴ページ情報を取得できませんでした。";

        #endregion

        public WatchInfoException() : base(DefaultMessage) { }

        public WatchInfoException(string message) : base(message) { }

        /// <summary>
        /// An inner exception alone keeps the default message.
        /// </summary>
        public WatchInfoException(Exception innerException) : base(DefaultMessage, innerException) { }

        public WatchInfoException(string message, Exception innerException) : base(message, innerException) { }

        protected WatchInfoException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    }

    #endregion

}
