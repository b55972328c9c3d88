using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// COM-visible interfaces: the Guid and each DispId are what late-bound callers bind to, so
	/// keep them fixed and add new members after the last DispId.
	/// </summary>
	[Guid("3C703F3A-BC2B-4CCB-BA97-B255C19759C0")]
	public interface IThumbnailHtmlContents
	{
		[DispId(1)]    string RawData { get; }
		[DispId(2)]    string VideoId { get; }
		[DispId(3)]    string Title { get; }
		[DispId(4)]    string Description { get; }
		[DispId(5)]    int Length { get; }
		[DispId(6)]    DateTime FirstRetrieve { get; }
		[DispId(7)]    string LastResBody { get; }
		[DispId(8)]    string WatchUrl { get; }
		[DispId(9)]    string ThumbnailUrl { get; }
		[DispId(10)]   int ViewCount { get; }
		[DispId(11)]   int CommentCount { get; }
		[DispId(12)]   int MylistCount { get; }
	}
	[Guid("AAC528D4-790F-4073-8275-B9030D568D63")]
	public interface IThumbnailHtmlResponse
	{
		[DispId(1)]  int TaskId { get; }
		[DispId(2)]  bool Cancelled { get; }
		[DispId(3)]  bool IsCompleted { get; }
		[DispId(4)]  ExceptionInfo Error { get; }
		[DispId(5)]  ThumbnailHtmlContents Contents { get; }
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
		[DispId(22)] bool LoggedIn { get; }
	}
	[Guid("84133A06-ADF5-463E-8234-1FDA44FF1A3A")]
	public interface IThumbnailHtmlCompletedEventArgs
	{
		[DispId(1)] ThumbnailHtmlResponse Response { get; }
		[DispId(2)] ThumbnailHtmlContents Contents { get; }
		[DispId(3)] bool LoggedIn { get; }
	}
}
