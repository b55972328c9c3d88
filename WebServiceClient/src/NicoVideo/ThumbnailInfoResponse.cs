/*
 * Wraps the finished HTTP response and the parsed thumbnail contents for the caller, exposing
 * status, headers, cookies and errors through IThumbnailInfoResponse. Each member reads the
 * underlying WebResponse or request when it is called. Headers, cookies and errors come back as
 * new wrapper objects on every read.
 */
using System.Diagnostics;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    [ComVisible(true), ComDefaultInterface(typeof(IThumbnailInfoResponse)), ClassInterface(ClassInterfaceType.None), TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
    public class ThumbnailInfoResponse : NicoHttpResponse<ThumbnailInfoContents>, IThumbnailInfoResponse
    {
        public ThumbnailInfoResponse(AsyncWebRequest request, WebResponse response, ThumbnailInfoContents contents)
            : base(request, response, contents)
        {
        }

        ExceptionInfo IThumbnailInfoResponse.Error
        {
            get
            {
                // A new ExceptionInfo wraps the request's Error on each read, so two reads give
                // distinct objects.
                return new ExceptionInfo(_request.Error);
            }
        }

        ThumbnailInfoContents IThumbnailInfoResponse.Contents
        {
            get
            {
                return _contents;
            }
        }

        int IThumbnailInfoResponse.ContentLength
        {
            get
            {
                // Reports -1 when the server sent no Content-Length header.
                return (int)_response.ContentLength;
            }
        }

        WebCookieCollection IThumbnailInfoResponse.Cookies
        {
            get
            {
                // This member, ProtocolVersion and StatusCode cast the response to
                // HttpWebResponse, so they need an HTTP response underneath.
                return new WebCookieCollection(((HttpWebResponse)_response).Cookies);
            }
        }

        WebHeaders IThumbnailInfoResponse.Headers
        {
            get
            {
                return new WebHeaders(_response.Headers);
            }
        }

        string IThumbnailInfoResponse.ProtocolVersion
        {
            get
            {
                return ((HttpWebResponse)_response).ProtocolVersion.ToString();
            }
        }

        string IThumbnailInfoResponse.ResponseUri
        {
            get
            {
                return _response.ResponseUri.AbsoluteUri;
            }
        }

        int IThumbnailInfoResponse.StatusCode
        {
            get
            {
                // The HttpStatusCode value is returned as its number; for example OK gives 200.
                return (int)((HttpWebResponse)_response).StatusCode;
            }
        }

        public virtual bool LoggedIn
        {
            get
            {
                // Decided by NicoUserInfo from the reply headers each time the property is read.
                return NicoUserInfo.IsLoggedIn(_response.Headers);
            }
        }
    }
}
