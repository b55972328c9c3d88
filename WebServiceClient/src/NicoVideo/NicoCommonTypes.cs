/*
 * Defines shared constants for the site client: an ordinal request kind, a bit mask of request
 * kinds, search options, a video's deletion states and the user classes for a command.
 * NicoRequestType and NicoRequestFlags name the same operations but number them independently.
 */
using System;

namespace WebServiceClient.NicoVideo
{
	//フラグ定数等はここにしかないっぽいので、定義しとく
	public enum NicoRequestType : uint
	{
		Unknown = 0,

		DownloadText,       //NicoSitePage::GetText
		DownloadStream,     //NicoSitePage::GetStream
		DownloadFile,       //NicoSitePage::GetFile

		Login,	            //NicoSitePage::Login
		LoginState,	        //NicoSitePage::LoginState

		ThumbnailInfo,      //NicoVideos::getthumbinfo
		ThumbnailHtml,      //NicoVideos::THUMB

		WatchInfo,          //NicoVideo::watch

		VideoInfo,          //NicoVideo::getuploaderinfo
		GetComment,         //NicoVideo::get_thread(memo)
		PostComment,        //NicoVideo::post_thread(memo)
		GetRelation,        //NicoVideo::getrelation

		DownloadVideo,      //NicoVideo::GetVideo::NicoSitePage::GetStream
		/// <summary>
		/// The explicit 14 equals what implicit numbering gives here, and VideoSearch through
		/// GetSponsor continue as 15 to 18. A member inserted above this line would also take 14,
		/// and the compiler accepts that duplicate without complaint.
		/// </summary>
		AllVideoInfo = 14,  //NicoVideos::getthumbinfo + NicoVideos::THUMB + NicoVideo::watch

		VideoSearch,        //search.nicovideo.jp/search::SEARCH
		TagSearch,          //search.nicovideo.jp/tag::TAG

		GetAdvertisement,   //ext.nicovideo.jp/api/getadthumbinfo/***
		GetSponsor,         //ext.nicovideo.jp/api/getsponsorinfo/***
	}
	[Flags]
	public enum NicoRequestFlags : uint
	{
		/// <summary>
		/// Each request kind has its own bit, so a set of kinds is an OR, such as Login | WatchInfo
		/// = 0x0011. A bit cannot be derived from the NicoRequestType value: Login is type 4 but
		/// bit 0x0001.
		/// </summary>
		None = 0,

		//NicoSitePage::***
		DownloadText = 0x0200,		//NicoSitePage::GetText
		DownloadStream = 0x0400,	//NicoSitePage::GetStream
		DownloadFile = 0x0800,		//NicoSitePage::GetFile

		Login = 0x0001,				//NicoSitePage::Login
		LoginState = 0x0002,		//NicoSitePage::LoginState

		//NicoVideo::***
		ThumbnailInfo = 0x0004,		//NicoVideos::getthumbinfo
		ThumbnailHtml = 0x0008,		//NicoVideos::THUMB

		WatchInfo = 0x0010,			//NicoVideo::watch

		VideoInfo = 0x0020,			//NicoVideo::getuploaderinfo
		GetComment = 0x0040,		//NicoVideo::get_thread(memo)
		PostComment = 0x0080,		//NicoVideo::post_thread(memo)
		GetRelation = 0x0100,		//NicoVideo::getrelation

		//NicoSitePage::GetVideo
		DownloadVideo = 0x1000,

		//NicoVideo_DAO
		AllVideoInfo = 0x2000,

		//NicoSearch::***
		VideoSearch = 0x4000,
		TagSearch = 0x8000,

		//NicoAudit::***
		GetAdvertisement = 0x00010000,
		GetSponsor = 0x00020000,
	}
	public enum NicoVideoSearchTarget
	{
		Keyword,
		Tag,
	}
	public enum NicoVideoSearchOrder
	{
		Asc, Desc
	}
	public enum NicoVideoSearchSort
	{
		FirstRetrieve, View, LastComment, Comments, Mylist, PlayTime
	}
	/// <summary>
	/// Values have gaps (4 to 6, 9, 10), and None is 100 rather than 0. So
	/// default(NicoDeletedStatus) is Living, and a range check cannot tell whether a value is
	/// valid.
	/// </summary>
	public enum NicoDeletedStatus
	{
		/// <summary>成功</summary>
		Living = 0,
		/// <summary>投稿者による削除</summary>
		User = 1,
		/// <summary>システムによる削除</summary>
		Administrator = 2,
		/// <summary>著作権者による削除</summary>
		Copyright = 3,
		/// <summary>不明</summary>
		Unknown = 7,
		/// <summary>非表示中</summary><remarks>指定IDを使用してユーザーページ、ログインページにアクセスした場合</remarks>
		Hide = 8,
		/// <summary>アカウント乗っ取り等による差し止め中のため視聴不可</summary>
		AcountStop = 11,
		/// <summary>判別不能</summary><remarks>サーバー内部エラー等</remarks>
		None = 100,
	}
	/// <summary>
	/// Classes combine with OR, for example User | Premium gives 0x0003.
	/// </summary>
	[Flags]
	public enum NicoCommandUsers
	{
		None = 0x0000,
		User = 0x0001,		//一般会員
		Premium = 0x0002,	//プレミアム会員
		Fork = 0x0004,		//投げ銭ユーザー
	}
}
