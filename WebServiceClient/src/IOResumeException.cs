/*
 * Signals that a stream does not support resuming. It derives straight from Exception, not from
 * AsyncWebException, so handlers that catch only the async web exception type do not catch it.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient
{
	[Serializable]
	[ComVisible(false)]
	public class IOResumeException : Exception
	{
		protected const String DefaultMessage = "ストリームはリジュームをサポートしていません。";

		public IOResumeException()
			: base(DefaultMessage)
		{

		}

		public IOResumeException(String message)
			: base(message)
		{

		}

		public IOResumeException(Exception innerException)
			: base(DefaultMessage, innerException)
		{

		}

		public IOResumeException(String message, Exception innerException)
			: base(message, innerException)
		{

		}

		/// <summary>
		/// Serialization constructor, used when the exception is rebuilt from serialized data.
		/// </summary>
		protected IOResumeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}
	}
}
