using System;
using System.Runtime.InteropServices;
#if COM_EXPOSE
using System.Runtime.InteropServices.ComTypes;
#endif

namespace WebServiceClient
{
	[GuidAttribute("F4D72EF0-FA99-4c8f-B8C8-360148B23EA3")]
	public interface IAsyncWebRequest
	{
		[DispId(1)] int TypeId { get; }
		[DispId(2)] int TaskId { get; }
		[DispId(3)] bool Cancelled { get; }
		[DispId(4)] bool IsCompleted { get; }
		[DispId(5)] int WaitTime { get; }
		[DispId(6)] int Interval { get; set; }
		[DispId(7)] object Tag { get; set; }
		[DispId(8)] void Cancel();
	}
}

namespace WebServiceClient
{
	[GuidAttribute("B50687A0-1C82-43a6-A0B4-16A07752878F")]
	public interface IAsyncHttpResponse
	{
		[DispId(1)] string CharacterSet { get; }
		[DispId(2)] ContentDisposition ContentDisposition { get; }
		[DispId(3)] string ContentEncoding { get; }
		[DispId(4)] int ContentLength { get; }
		[DispId(5)] string ContentType { get; }
		[DispId(6)] WebCookieCollection Cookies { get; }
		[DispId(7)] WebHeaders Headers { get; }
		[DispId(8)] bool IsFromCache { get; }
		[DispId(9)] bool IsMutuallyAuthenticated { get; }
		[DispId(10)] DateTime LastModified { get; }
		[DispId(11)] string Method { get; }
		[DispId(12)] string ProtocolVersion { get; }
		[DispId(13)] string ResponseUri { get; }
		[DispId(14)] string Server { get; }
		[DispId(15)] int StatusCode { get; }
		[DispId(16)] string StatusDescription { get; }
	}

	[GuidAttribute("9ACED89D-74CA-40f1-9688-B095A143BF79")]
	public interface IContentDisposition
	{
		[DispId(1)] HeaderNameValue this[int index] { get; }
		[DispId(2)] int Count { get; }
		[DispId(3)] string Type { get; }
		[DispId(4)] bool Contains(string name);
		[DispId(5)] string GetValue(string name);
	}

	public enum ContentType : int
	{
		Unknown = 0,
		Stream,
		Text,
		HTML,
		XHTML,
		XML,
		HDML,
		CSS,
		JS,
		CSV,
		TSV,
		PDF,
		Excel,
		Word,
		PowerPoint,
		JPEG,
		JPEG2000,
		GIF,
		PNG,
		BMP,
		TIFF,
		MIDI,
		WAV,
		WMA,
		MP3,
		OGGV,
		SWF,
		FLV,
		MPEG4,
		WMV,
		RM,
		QT,
		OGGT,
		TAR,
		CAB,
		ZIP,
		LZH,
		RAR
	}
}

namespace WebServiceClient
{
	[GuidAttribute("49B1477B-4AD1-43b2-B813-C3E7651B645D")]
	public interface IAsyncWebExceptionEventArgs
	{
		[DispId(1)] int TaskId { get; }
		[DispId(2)] ExceptionInfo Error { get; }
	}

	[GuidAttribute("7C04B0DA-D9C0-43a8-9CE8-7A2A71DFC43B")]
	public interface IExceptionInfo
	{
		[DispId(1)] string Type { get; }
		[DispId(2)] string HelpLink { get; }
		[DispId(3)] ExceptionInfo InnerException { get; }
		[DispId(4)] string Message { get; }
		[DispId(5)] string Source { get; }
		[DispId(6)] string StackTrace { get; }
	}
}
