/*
 * Defines an ArgumentException for an argument that is too small. Its default message is a format
 * string whose placeholder receives the parameter name, padded with spaces when one is given.
 */
using System;
using System.Runtime.Serialization;

using System.Runtime.InteropServices;

namespace WebServiceClient
{
    #region ArgumentSmallOfSizeException

    [Serializable()]
    [ComVisible(false)]
    public class ArgumentSmallOfSizeException : ArgumentException
    {

        #region Property

        protected const string DefaultMessage = "指定された引数{0}は十分なサイズが確保されていません。";

        #endregion

        public ArgumentSmallOfSizeException() : base(string.Format(DefaultMessage, "")) { }

        /// <summary>
        /// A non-empty name is wrapped in spaces before formatting, and an empty one leaves the
        /// placeholder blank. The name goes only into the message; ParamName is not set.
        /// </summary>
        public ArgumentSmallOfSizeException(string paramName) : base(string.Format(DefaultMessage, (paramName.Length > 0 ? " "+ paramName + " " : ""))) { }

        public ArgumentSmallOfSizeException(string message, string paramName) : base(message, paramName) { }

        public ArgumentSmallOfSizeException(string message, string paramName, Exception innerException) : base(message, paramName, innerException) { }

        protected ArgumentSmallOfSizeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion

}
