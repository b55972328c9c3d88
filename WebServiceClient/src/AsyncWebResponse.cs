using System;
using System.Net;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
    /// <summary>
    /// Base response wrapper that forwards status to the owning request and headers to the
    /// underlying WebResponse.
    /// </summary>
    [ComVisible(false)]
    public class AsyncWebResponse
    {
        protected AsyncWebRequest _request;
        protected WebResponse _response;

        public AsyncWebResponse(AsyncWebRequest request, WebResponse response)
        {
            _request = request;
            _response = response;
        }

        internal WebResponse InternalResponse
        {
            get
            {
                return _response;
            }
        }

        public int TaskId
        {
            get
            {
                return _request.TaskId;
            }
        }

        public bool Cancelled
        {
            get
            {
                return _request.Cancelled;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return _request.IsCompleted;
            }
        }

        public Exception Error
        {
            get
            {
                return _request.Error;
            }
        }

        public long ContentLength
        {
            get
            {
                // Throws if no WebResponse was set, as do the other members reading _response.
                return _response.ContentLength;
            }
        }

        public string ContentType
        {
            get
            {
                return _response.ContentType;
            }
        }

        public WebHeaderCollection Headers
        {
            get
            {
                return _response.Headers;
            }
        }

        public bool IsFromCache
        {
            get
            {
                return _response.IsFromCache;
            }
        }

        public bool IsMutuallyAuthenticated
        {
            get
            {
                return _response.IsMutuallyAuthenticated;
            }
        }

        public Uri ResponseUri
        {
            get
            {
                return _response.ResponseUri;
            }
        }
    }
}
