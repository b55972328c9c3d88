/*
 * Signals that directory entries could not be retrieved. It is an AsyncWebException, so callers
 * that catch that base type also catch it. When a caller gives no text, the constructors fall back
 * to a fixed default message.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient
{
	[Serializable]
	[ComVisible(false)]
	public class FtpListDirectoryException : AsyncWebException
	{
		protected const String DefaultMessage = "ディレクトリエントリを取得できませんでした。";

		public FtpListDirectoryException()
			: base(DefaultMessage)
		{

		}

		public FtpListDirectoryException(String message)
			: base(message)
		{

		}

		public FtpListDirectoryException(Exception innerException)
			: base(DefaultMessage, innerException)
		{

		}

		public FtpListDirectoryException(String message, Exception innerException)
			: base(message, innerException)
		{

		}

		/// <summary>
		/// Serialization constructor, used when the exception is rebuilt from serialized data.
		/// </summary>
		protected FtpListDirectoryException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}
	}
}
