using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient
{
    /// <summary>
    /// Common base for this library's web API failures; the default message says that an exception
    /// occurred in the Web API.
    /// </summary>
    [ComVisible(false)]
    public abstract class AsyncWebException : Exception, ISerializable
    {
        private const string DefaultMessage = "Web API で例外が発生しました。";

        public AsyncWebException() : base(DefaultMessage)
        {
        }

        public AsyncWebException(string message) : base(message)
        {
        }

        public AsyncWebException(Exception innerException) : base(DefaultMessage, innerException)
        {
        }

        public AsyncWebException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor so derived exceptions can cross remoting or be serialized.
        /// </summary>
        protected AsyncWebException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
