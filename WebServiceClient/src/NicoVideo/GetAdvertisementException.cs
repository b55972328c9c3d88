/*
 * Signals that advertisement information could not be fetched. As an AsyncWebException subtype, it
 * is what GetAdvertisementRequest's worker throws around any failure. The constructors fall back
 * to a fixed default message.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.NicoVideo
{
	[Serializable]
	[ComVisible(false)]
	public class GetAdvertisementException : AsyncWebException
	{
		protected const String DefaultMessage = "広告情報を取得できませんでした。";

		public GetAdvertisementException()
			: base(DefaultMessage)
		{

		}

		public GetAdvertisementException(String message)
			: base(message)
		{

		}

		public GetAdvertisementException(Exception innerException)
			: base(DefaultMessage, innerException)
		{

		}

		public GetAdvertisementException(String message, Exception innerException)
			: base(message, innerException)
		{

		}

		protected GetAdvertisementException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}
	}
}
