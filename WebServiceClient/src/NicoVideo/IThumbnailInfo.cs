using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// COM-visible interfaces: the Guid and each DispId are what late-bound callers bind to, so
	/// keep them fixed and add new members after the last DispId.
	/// </summary>
	[Guid("C3239937-B6E0-4E03-A1BB-02C76E32176F")]
	public interface IThumbnailInfoContents
	{
		[DispId(1)]    string RawData { get; }
		[DispId(2)]    string ErrorCode { get; }
		[DispId(3)]    string ErrorDescription { get; }
		[DispId(4)]    NicoDeletedStatus Deleted { get; }
		[DispId(5)]    string VideoId { get; }
		[DispId(6)]    string ThreadId { get; }
		[DispId(7)]    string Title { get; }
		[DispId(8)]    string Description { get; }
		[DispId(9)]    string Type { get; }
		[DispId(10)]   int Length { get; }
		[DispId(11)]   DateTime FirstRetrieve { get; }
		[DispId(12)]   string LastResBody { get; }
		[DispId(13)]   string WatchUrl { get; }
		[DispId(14)]   string ThumbnailUrl { get; }
		[DispId(15)]   bool Embeddable { get; }
		[DispId(16)]   int ViewCount { get; }
		[DispId(17)]   int CommentCount { get; }
		[DispId(18)]   int MylistCount { get; }
		[DispId(19)]   NicoTags Tags { get; }
	}
	[Guid("71540100-F389-4B8C-9121-4273BAF8787A")]
	public interface IThumbnailInfoResponse
	{
		[DispId(1)]  int TaskId { get; }
		[DispId(2)]  bool Cancelled { get; }
		[DispId(3)]  bool IsCompleted { get; }
		[DispId(4)]  ExceptionInfo Error { get; }
		[DispId(5)]  ThumbnailInfoContents Contents { get; }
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
	[Guid("AC35F9D5-1EA5-4A98-A7E8-A934BEB5FEA7")]
	public interface IThumbnailInfoCompletedEventArgs
	{
		[DispId(1)] ThumbnailInfoResponse Response { get; }
		[DispId(2)] ThumbnailInfoContents Contents { get; }
		[DispId(3)] bool LoggedIn { get; }
	}
}
