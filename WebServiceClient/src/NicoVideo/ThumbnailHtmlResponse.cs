/*
 * Exposes a finished thumb-page request to COM callers through IThumbnailHtmlResponse. It combines
 * the request's error, the raw WebResponse and the parsed thumbnail contents. Each interface
 * member reads _request, _response or _contents when it is called, and LoggedIn is the only member
 * callable without going through the interface.
 */
using System.Diagnostics;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    /// <summary>
    /// COM-facing response of the thumb page; the explicit members cast the WebResponse to
    /// HttpWebResponse and throw InvalidCastException for other types.
    /// </summary>
    [ComVisible(true), ComDefaultInterface(typeof(IThumbnailHtmlResponse)), ClassInterface(ClassInterfaceType.None), TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class ThumbnailHtmlResponse : NicoHttpResponse<ThumbnailHtmlContents>, IThumbnailHtmlResponse
    {
        public ThumbnailHtmlResponse(AsyncWebRequest request, WebResponse response, ThumbnailHtmlContents contents)
            : base(request, response, contents)
        {
        }

        ExceptionInfo IThumbnailHtmlResponse.Error
        {
            get
            {
                // A new ExceptionInfo is built on every read, wrapping whatever error the request
                // holds at that moment.
                return new ExceptionInfo(_request.Error);
            }
        }

        ThumbnailHtmlContents IThumbnailHtmlResponse.Contents
        {
            get
            {
                return _contents;
            }
        }

        int IThumbnailHtmlResponse.ContentLength
        {
            get
            {
                // The long length is cast to int, so an unknown length, reported as -1, stays -1.
                return (int)_response.ContentLength;
            }
        }

        WebCookieCollection IThumbnailHtmlResponse.Cookies
        {
            get
            {
                // Builds a new wrapper on every read.
                return new WebCookieCollection(((HttpWebResponse)_response).Cookies);
            }
        }

        WebHeaders IThumbnailHtmlResponse.Headers
        {
            get
            {
                return new WebHeaders(_response.Headers);
            }
        }

        string IThumbnailHtmlResponse.ProtocolVersion
        {
            get
            {
                return ((HttpWebResponse)_response).ProtocolVersion.ToString();
            }
        }

        string IThumbnailHtmlResponse.ResponseUri
        {
            get
            {
                // The URI that actually answered; after a redirect it differs from the URL the
                // request asked for.
                return _response.ResponseUri.AbsoluteUri;
            }
        }

        int IThumbnailHtmlResponse.StatusCode
        {
            get
            {
                return (int)((HttpWebResponse)_response).StatusCode;
            }
        }

        public virtual bool LoggedIn
        {
            get
            {
                // Reads the auth-flag header of this response on each call, with the same rules as
                // NicoUserInfo.IsLoggedIn.
                return NicoUserInfo.IsLoggedIn(_response.Headers);
            }
        }
    }
}
