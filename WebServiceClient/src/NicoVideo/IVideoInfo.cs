using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画の動画情報 (getflv) の応答内容のインターフェース。
	/// </summary>
	[Guid("8C875C6F-3D73-4710-998C-FF443D8AAD5C")]
	public interface IVideoInfoContents
	{
		[DispId(1)]  string RawData { get; }
		[DispId(2)]  DateTime AccessTime { get; }
		[DispId(3)]  string ErrorCode { get; }
		[DispId(4)]  NicoDeletedStatus Deleted { get; }
		[DispId(5)]  bool LoggedIn { get; }
		[DispId(6)]  string UserId { get; }
		[DispId(7)]  string Nickname { get; }
		[DispId(8)]  string VideoId { get; }
		[DispId(9)]  string ThreadId { get; }
		[DispId(10)] string OptionalId { get; }
		[DispId(11)] string NicoScriptId { get; }
		/// <summary>
		/// 動画の再生時間（単位：秒）。
		/// </summary>
		[DispId(12)] int Length { get; }
		[DispId(13)] bool IsEconomy { get; }
		[DispId(14)] bool IsPremium { get; }
		[DispId(15)] bool IsCommunityVideo { get; }
		[DispId(16)] string FileUrl { get; }
		[DispId(17)] string ReportUrl { get; }
		[DispId(18)] string MessageServer { get; }
		[DispId(19)] NicoReplaces Replace { get; }
		[DispId(20)] string NgRv { get; }
		[DispId(21)] string hms { get; }
		[DispId(22)] string hmsp { get; }
		[DispId(23)] string hmst { get; }
		[DispId(24)] string hmstk { get; }
	}

	/// <summary>
	/// VideoInfo への応答のインターフェース。DispId 1 から 21 は他の応答と同じ並びです。
	/// </summary>
	[Guid("882B1192-282C-4AF7-9F95-A83E1DE4DB39")]
	public interface IVideoInfoResponse
	{
		[DispId(1)]  int TaskId { get; }
		[DispId(2)]  bool Cancelled { get; }
		[DispId(3)]  bool IsCompleted { get; }
		[DispId(4)]  ExceptionInfo Error { get; }
		[DispId(5)]  VideoInfoContents Contents { get; }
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

	/// <summary>
	/// VideoInfoAsync の完了イベントのデータのインターフェース。
	/// </summary>
	[Guid("7B8E8761-87E1-41DA-A19E-41CB08C01CF9")]
	public interface IVideoInfoCompletedEventArgs
	{
		[DispId(1)]  VideoInfoResponse Response { get; }
		[DispId(2)]  VideoInfoContents Contents { get; }
		[DispId(3)]  bool LoggedIn { get; }
	}
}
