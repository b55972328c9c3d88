/*
 * Describes the result of a watch-page request for COM and .NET callers. Task bookkeeping (TaskId,
 * Cancelled, IsCompleted, Error) comes first, then the parsed WatchInfoContents, then HTTP
 * response metadata such as headers, cookies and status.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	[Guid("648514C9-6162-42f7-8371-E486B85F0331")]
	public interface IWatchInfoResponse
	{
		[DispId(1)]  int TaskId { get; }
		[DispId(2)]  bool Cancelled { get; }
		[DispId(3)]  bool IsCompleted { get; }
		[DispId(4)]  ExceptionInfo Error { get; }
		[DispId(5)]  WatchInfoContents Contents { get; }
		[DispId(6)]  string CharacterSet { get; }
		[DispId(7)]  ContentDisposition ContentDisposition { get; }
		[DispId(8)]  string ContentEncoding { get; }
		[DispId(9)]  int ContentLength { get; }
		[DispId(10)] string ContentType { get; }
		[DispId(11)] WebCookieCollection Cookies { get; }
		[DispId(12)] WebHeaders Headers { get; }
		[DispId(13)] bool IsFromCache { get; }
		[DispId(14)] bool IsMutuallyAuthenticated { get; }
		[DispId(15)] DateTime LastModified { get; }
		[DispId(16)] string Method { get; }
		[DispId(17)] string ProtocolVersion { get; }
		[DispId(18)] string ResponseUri { get; }
		[DispId(19)] string Server { get; }
		[DispId(20)] int StatusCode { get; }
		[DispId(21)] string StatusDescription { get; }
		/// <summary>
		/// LoggedIn takes the last id, 22, after the HTTP metadata, so ids 1 to 21 are unchanged
		/// for callers bound to them.
		/// </summary>
		[DispId(22)] bool LoggedIn { get; }
	}
}
