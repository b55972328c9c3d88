/*
 * Reports a failed thumbnail-info lookup; ThumbnailInfoRequest.RequestWorker wraps every error it
 * catches in this type.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
    [Serializable, ComVisible(false)]
    public class ThumbnailInfoException : AsyncWebException
    {
        /// <summary>
        /// Used by the constructors that take no message.
        /// </summary>
        protected const string DefaultMessage = "サムネイル情報を取得できませんでした。";

        public ThumbnailInfoException() : base(DefaultMessage)
        {
        }

        public ThumbnailInfoException(string message) : base(message)
        {
        }

        public ThumbnailInfoException(Exception innerException) : base(DefaultMessage, innerException)
        {
        }

        public ThumbnailInfoException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the exception be rebuilt from serialized data, as [Serializable] exceptions need.
        /// </summary>
        protected ThumbnailInfoException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
