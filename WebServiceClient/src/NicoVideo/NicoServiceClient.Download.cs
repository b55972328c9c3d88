/*
 * Starts three asynchronous operations that all follow the same sequence. Each builds a request
 * from CreateWebInfo, which takes the operation's request type and the caller's userState, and
 * from the shared _userInfo. It then sets the request's parameters, attaches the client's event
 * handlers to the request, and passes the request to StartRequest, whose result it returns. The
 * client's delegates are combined into the request at the moment the operation starts, so handlers
 * attached to the client afterwards are not called for requests already running.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// 動画情報 (getflv)、動画のダウンロード、コメントの取得操作。
	/// </summary>
	public partial class NicoServiceClient
	{
		/// <summary>
		/// These delegate types are not exported to COM; the sender type they declare is the
		/// request, not this client.
		/// </summary>
		[ComVisible(false)]
		public delegate void VideoInfoCompletedDelegate(NicoHttpRequest sender, VideoInfoCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void DownloadVideoBeginDelegate(NicoHttpRequest sender, DownloadVideoBeginEventArgs e);
		[ComVisible(false)]
		public delegate void DownloadVideoProgressDelegate(NicoHttpRequest sender, DownloadVideoProgressEventArgs e);
		[ComVisible(false)]
		public delegate void DownloadVideoCompletedDelegate(NicoHttpRequest sender, DownloadVideoCompletedEventArgs e);
		[ComVisible(false)]
		public delegate void GetCommentProgressDelegate(NicoHttpRequest sender, GetCommentProgressEventArgs e);
		[ComVisible(false)]
		public delegate void GetCommentCompletedDelegate(NicoHttpRequest sender, GetCommentCompletedEventArgs e);

		/// <summary>
		/// ニコニコ動画API動画情報取得操作の完了を知らせます。
		/// </summary>
		public event VideoInfoCompletedDelegate VideoInfoCompleted;
		/// <summary>
		/// ニコニコ動画の動画ダウンロード操作の開始を知らせます。
		/// </summary>
		public event DownloadVideoBeginDelegate DownloadVideoBegin;
		/// <summary>
		/// ニコニコ動画の動画ダウンロード操作の進捗を知らせます。
		/// </summary>
		public event DownloadVideoProgressDelegate DownloadVideoProgress;
		/// <summary>
		/// ニコニコ動画の動画ダウンロード操作の完了を知らせます。
		/// </summary>
		public event DownloadVideoCompletedDelegate DownloadVideoCompleted;
		/// <summary>
		/// ニコニコ動画のコメント取得操作の進捗を知らせます。
		/// </summary>
		public event GetCommentProgressDelegate GetCommentProgress;
		/// <summary>
		/// ニコニコ動画のコメント取得操作の完了を知らせます。
		/// </summary>
		public event GetCommentCompletedDelegate GetCommentCompleted;

		/// <summary>
		/// getflv で動画の情報 (スレッド ID、動画ファイルの URL、メッセージサーバー等) を取得します。
		/// </summary>
		public int VideoInfoAsync(string videoId, object userState)
		{
			// CreateWebInfo receives the request kind cast to an int, together with the caller's
			// userState; the shared _userInfo goes to the request alongside it.
			VideoInfoRequest request = new VideoInfoRequest(CreateWebInfo((int)NicoRequestType.VideoInfo, userState), _userInfo);
			// Only the video ID varies here; the second parameter is always given as an empty
			// string.
			request.SetParam(videoId, "");
			// Handlers are attached before StartRequest so that a request that finishes quickly
			// cannot raise its event before anyone is listening. If the client has no handler yet,
			// the value added is null and nothing is subscribed.
			request.VideoInfoCompleted += VideoInfoCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// 動画ファイルをダウンロードします。pathFormat の &lt;TITLE&gt;、&lt;ID&gt;、&lt;EXT&gt; は
		/// 動画のタイトル、ID、ファイルの形式の拡張子に置き換えられます。
		/// </summary>
		/// <param name="videoId">動画の ID</param>
		/// <param name="pathFormat">保存先のパスの書式</param>
		/// <param name="getComment">コメントも取得するかどうか (Contents.GetComment に保持するだけで、コメントは取得しません)</param>
		/// <param name="resume">一時ファイルが残っていれば続きからダウンロードするかどうか</param>
		/// <param name="useCache">キャッシュを使うかどうか (Contents.UseCache に保持するだけで、キャッシュは使いません)</param>
		/// <param name="userState">要求に付ける任意のオブジェクト</param>
		public int DownloadVideoAsync(string videoId, string pathFormat, bool getComment, bool resume, bool useCache, object userState)
		{
			DownloadVideoRequest request = new DownloadVideoRequest(CreateWebInfo((int)NicoRequestType.DownloadVideo, userState), _userInfo);
			// The three bools are taken by position in the order getComment, resume, useCache;
			// swapping two of them still compiles but changes what the request does.
			request.SetParam(videoId, pathFormat, getComment, resume, useCache);
			// All three download events are attached before the start, so Begin, Progress and
			// Completed reach the handlers the client held at this moment.
			request.DownloadVideoBegin += DownloadVideoBegin;
			request.DownloadVideoProgress += DownloadVideoProgress;
			request.DownloadVideoCompleted += DownloadVideoCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// コメントを取得します。when が DateTime.MinValue なら最新の、そうでなければその日時より前のコメントを、
		/// resFrom が負の値なら新しいほうからその件数だけ取得します。
		/// </summary>
		public int GetCommentAsync(string videoId, DateTime when, int resFrom, object userState)
		{
			GetCommentRequest request = new GetCommentRequest(CreateWebInfo((int)NicoRequestType.GetComment, userState), _userInfo);
			// The when and resFrom values pass through unchanged. For example, DateTime.MinValue
			// with resFrom -100 asks for the newest 100 comments.
			request.SetParam(videoId, when, resFrom);
			request.GetCommentProgress += GetCommentProgress;
			request.GetCommentCompleted += GetCommentCompleted;
			// Returns StartRequest's result unchanged, as every method in this client part does.
			return StartRequest(request);
		}
	}
}
