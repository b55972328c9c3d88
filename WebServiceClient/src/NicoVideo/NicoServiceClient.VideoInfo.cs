/*
 * Starts six operations that gather information about videos, ranging from single lookups to one
 * combined lookup. Each follows the client's common sequence: create the request through
 * CreateWebInfo with its NicoRequestType and the caller's userState plus the shared _userInfo, set
 * its parameters, attach the client's current completion handler, and return StartRequest's
 * result. Only completion events exist here, so none of these operations reports progress.
 * AllVideoInfoAsync takes just a video ID and attaches a single completion handler.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// 動画情報（サムネイル情報、サムネイルHTML、視聴ページ、広告、提供、全動画情報）の取得操作。
	/// </summary>
	public partial class NicoServiceClient
	{
		/// <summary>
		/// These delegate types are not exported to COM; each declares a request as its sender.
		/// </summary>
		[ComVisible(false)]
		public delegate void ThumbnailInfoCompletedDelegate(NicoHttpRequest sender, ThumbnailInfoCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void ThumbnailHtmlCompletedDelegate(NicoHttpRequest sender, ThumbnailHtmlCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void WatchInfoCompletedDelegate(NicoHttpRequest sender, WatchInfoCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void GetAdvertisementCompletedDelegate(NicoHttpRequest sender, GetAdvertisementCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void GetSponsorCompletedDelegate(NicoHttpRequest sender, GetSponsorCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void AllVideoInfoCompletedDelegate(NicoHttpRequest sender, AllVideoInfoCompletedEventArgs e);

		/// <summary>
		/// ニコニコ動画のサムネイル情報の取得操作の完了を知らせます。
		/// </summary>
		public event ThumbnailInfoCompletedDelegate ThumbnailInfoCompleted;
		/// <summary>
		/// ニコニコ動画のサムネイルHTMLの取得操作の完了を知らせます。
		/// </summary>
		public event ThumbnailHtmlCompletedDelegate ThumbnailHtmlCompleted;
		/// <summary>
		/// ニコニコ動画視聴情報取得操作の完了を知らせます。
		/// </summary>
		public event WatchInfoCompletedDelegate WatchInfoCompleted;
		/// <summary>
		/// ニコニコ動画の広告情報取得操作の完了を知らせます。
		/// </summary>
		public event GetAdvertisementCompletedDelegate GetAdvertisementCompleted;
		/// <summary>
		/// ニコニコ動画のスポンサー情報取得操作の完了を知らせます。
		/// </summary>
		public event GetSponsorCompletedDelegate GetSponsorCompleted;
		/// <summary>
		/// ニコニコ動画API動画情報、動画関連情報、書き込み情報の取得操作の完了を知らせます。
		/// </summary>
		public event AllVideoInfoCompletedDelegate AllVideoInfoCompleted;

		/// <summary>
		/// getthumbinfo で動画のサムネイル情報を取得します。threadId が空なら videoId で問い合わせます。
		/// </summary>
		public int ThumbnailInfoAsync(string videoId, string threadId, object userState)
		{
			ThumbnailInfoRequest request = new ThumbnailInfoRequest(CreateWebInfo((int)NicoRequestType.ThumbnailInfo, userState), _userInfo);
			// Pass an empty string for threadId when only the video ID is known.
			request.SetParam(videoId, threadId);
			// Only the handler the client holds at this moment is combined in; handlers attached
			// later do not hear about this request.
			request.ThumbnailInfoCompleted += ThumbnailInfoCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// サムネイルページ（thumb）から動画情報を取得します。
		/// </summary>
		public int ThumbnailHtmlAsync(string videoId, object userState)
		{
			ThumbnailHtmlRequest request = new ThumbnailHtmlRequest(CreateWebInfo((int)NicoRequestType.ThumbnailHtml, userState), _userInfo);
			// The thumbnail-page and watch-page lookups both take nothing but the video ID.
			request.SetParam(videoId);
			request.ThumbnailHtmlCompleted += ThumbnailHtmlCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// 視聴ページから動画情報を取得します。
		/// </summary>
		public int WatchInfoAsync(string videoId, object userState)
		{
			WatchInfoRequest request = new WatchInfoRequest(CreateWebInfo((int)NicoRequestType.WatchInfo, userState), _userInfo);
			request.SetParam(videoId);
			request.WatchInfoCompleted += WatchInfoCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// 複数の動画の広告情報を取得します。
		/// </summary>
		public int GetAdvertisementAsync(string[] videoIds, string referer, object userState)
		{
			GetAdvertisementRequest request = new GetAdvertisementRequest(CreateWebInfo((int)NicoRequestType.GetAdvertisement, userState), _userInfo);
			// The whole videoIds array and the referer go into one request, so a single completion
			// event covers every ID in the array.
			request.SetParam(videoIds, referer);
			request.GetAdvertisementCompleted += GetAdvertisementCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// 動画の提供情報を count 件まで取得します。
		/// </summary>
		public int GetSponsorAsync(string videoId, int count, object userState)
		{
			GetSponsorRequest request = new GetSponsorRequest(CreateWebInfo((int)NicoRequestType.GetSponsor, userState), _userInfo);
			// The count is not checked here; for example, 10 asks for at most 10 sponsor entries.
			request.SetParam(videoId, count);
			request.GetSponsorCompleted += GetSponsorCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// API動画情報を取得し、その削除状態に応じて視聴ページ、広告、提供、サムネイル情報またはサムネイルHTMLを取得します。
		/// </summary>
		public int AllVideoInfoAsync(string videoId, object userState)
		{
			AllVideoInfoRequest request = new AllVideoInfoRequest(CreateWebInfo((int)NicoRequestType.AllVideoInfo, userState), _userInfo);
			request.SetParam(videoId);
			// Only AllVideoInfoCompleted is attached, so the client's separate completion events
			// for the single lookups are not wired to this request.
			request.AllVideoInfoCompleted += AllVideoInfoCompleted;
			return StartRequest(request);
		}
	}
}
