/*
 * Starts four asynchronous operations: posting a comment, reading related videos, and the paged
 * video and tag searches. Each creates its request with CreateWebInfo for its own NicoRequestType
 * and the caller's userState, and passes the shared _userInfo. It then hands its arguments
 * unchanged to SetParam, attaches the handlers the client currently holds, and calls StartRequest.
 * The two searches report both progress and completion, while posting and the related-video read
 * report completion only.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// コメント投稿、関連動画、動画検索、タグ検索の操作。
	/// </summary>
	public partial class NicoServiceClient
	{
		/// <summary>
		/// These delegate types are not exported to COM, like the others in this client.
		/// </summary>
		[ComVisible(false)]
		public delegate void PostCommentCompletedDelegate(NicoHttpRequest sender, PostCommentCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void GetRelationCompletedDelegate(NicoHttpRequest sender, GetRelationCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void VideoSearchProgressDelegate(NicoHttpRequest sender, VideoSearchProgressEventArgs e);
		[ComVisible(false)]
		public delegate void VideoSearchCompletedDelegate(NicoHttpRequest sender, VideoSearchCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void TagSearchProgressDelegate(NicoHttpRequest sender, TagSearchProgressEventArgs e);
		[ComVisible(false)]
		public delegate void TagSearchCompletedDelegate(NicoHttpRequest sender, TagSearchCompletedEventArgs e);

		/// <summary>
		/// ニコニコ動画の書き込み操作の完了を知らせます。
		/// </summary>
		public event PostCommentCompletedDelegate PostCommentCompleted;
		/// <summary>
		/// ニコニコ動画API動画関連情報取得操作の完了を知らせます。
		/// </summary>
		public event GetRelationCompletedDelegate GetRelationCompleted;
		/// <summary>
		/// ニコニコ動画の動画検索操作の進捗を知らせます。
		/// </summary>
		public event VideoSearchProgressDelegate VideoSearchProgress;
		/// <summary>
		/// ニコニコ動画の動画検索操作の完了を知らせます。
		/// </summary>
		public event VideoSearchCompletedDelegate VideoSearchCompleted;
		/// <summary>
		/// ニコニコ動画のタグ検索操作の進捗を知らせます。
		/// </summary>
		public event TagSearchProgressDelegate TagSearchProgress;
		/// <summary>
		/// ニコニコ動画のタグ検索操作の完了を知らせます。
		/// </summary>
		public event TagSearchCompletedDelegate TagSearchCompleted;

		/// <summary>
		/// 動画にコメントを投稿します。position は動画の先頭からの位置 (ミリ秒)、
		/// command はコマンド、anonymous が true なら 184 (匿名) で投稿します。
		/// </summary>
		public int PostCommentAsync(string videoId, int position, string command, string comment, bool anonymous, object userState)
		{
			PostCommentRequest request = new PostCommentRequest(CreateWebInfo((int)NicoRequestType.PostComment, userState), _userInfo);
			// The arguments go through unchanged. With position in milliseconds, 90000 places the
			// comment 90 seconds from the start.
			request.SetParam(videoId, position, command, comment, anonymous);
			// The client's handler is attached before the start, so a post that completes quickly
			// still reaches it.
			request.PostCommentCompleted += PostCommentCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// 関連動画の page ページ目 (1 から) を取得します。threadId が空なら videoId で問い合わせます。
		/// </summary>
		public int GetRelationAsync(string videoId, string threadId, NicoRelationSort sort, NicoRelationOrder order, int page, object userState)
		{
			GetRelationRequest request = new GetRelationRequest(CreateWebInfo((int)NicoRequestType.GetRelation, userState), _userInfo);
			// Neither threadId nor page is checked here, so an empty threadId or a page below 1
			// goes to the request as given.
			request.SetParam(videoId, threadId, sort, order, page);
			request.GetRelationCompleted += GetRelationCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// キーワードまたはタグで動画を検索します。start ページ目 (1 から) から最大 pages ページを取得し、
		/// getImage が true ならサムネイル画像も取得します。
		/// </summary>
		public int VideoSearchAsync(string keyword, NicoVideoSearchTarget target, NicoVideoSearchSort sort, NicoVideoSearchOrder order, int start, int pages, bool getImage, object userState)
		{
			VideoSearchRequest request = new VideoSearchRequest(CreateWebInfo((int)NicoRequestType.VideoSearch, userState), _userInfo);
			// For example, start 2 with pages 3 asks for at most pages 2 through 4; neither bound
			// is checked here.
			request.SetParam(keyword, target, sort, order, start, pages, getImage);
			// Both events are attached before StartRequest, so progress for the first page cannot
			// be raised before a handler is in place.
			request.VideoSearchProgress += VideoSearchProgress;
			request.VideoSearchCompleted += VideoSearchCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// キーワードに関連するタグを検索します。start ページ目 (1 から) から最大 pages ページを取得します。
		/// </summary>
		public int TagSearchAsync(string keyword, int start, int pages, object userState)
		{
			TagSearchRequest request = new TagSearchRequest(CreateWebInfo((int)NicoRequestType.TagSearch, userState), _userInfo);
			// This is the same paging pair as the video search; start 1 with pages 1 fetches only
			// the first page.
			request.SetParam(keyword, start, pages);
			request.TagSearchProgress += TagSearchProgress;
			request.TagSearchCompleted += TagSearchCompleted;
			// The int returned is StartRequest's result, passed back untouched.
			return StartRequest(request);
		}
	}
}
