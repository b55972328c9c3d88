using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// 汎用の HTTP ダウンロード (テキスト、ストリーム、ファイル) と FTP (一覧、ダウンロード、アップロード)
	/// を非同期に実行するクライアントです。
	/// </summary>
	[ComVisible(false)]
	public class AsyncWebClient : WebClientBase
	{
		#region Delegates
		public delegate void DownloadTextCompletedDelegate(AsyncHttpRequest sender, HttpDownloadTextCompletedEventArgs e);
		public delegate void DownloadStreamCompletedDelegate(AsyncHttpRequest sender, HttpDownloadStreamCompletedEventArgs e);
		public delegate void DownloadFileBeginDelegate(AsyncHttpRequest sender, HttpDownloadFileBeginEventArgs e);
		public delegate void DownloadFileProgressDelegate(AsyncHttpRequest sender, HttpDownloadFileProgressEventArgs e);
		public delegate void DownloadFileCompletedDelegate(AsyncHttpRequest sender, HttpDownloadFileCompletedEventArgs e);
		public delegate void FtpListDirectoryCompletedDelegate(AsyncFtpRequest sender, FtpListDirectoryCompletedEventArgs e);
		public delegate void FtpDownloadFileBeginDelegate(AsyncFtpRequest sender, FtpDownloadFileBeginEventArgs e);
		public delegate void FtpDownloadFileProgressDelegate(AsyncFtpRequest sender, FtpDownloadFileProgressEventArgs e);
		public delegate void FtpDownloadFileCompletedDelegate(AsyncFtpRequest sender, FtpDownloadFileCompletedEventArgs e);
		public delegate void FtpUploadFileBeginDelegate(AsyncFtpRequest sender, FtpUploadFileBeginEventArgs e);
		public delegate void FtpUploadFileProgressDelegate(AsyncFtpRequest sender, FtpUploadFileProgressEventArgs e);
		public delegate void FtpUploadFileCompletedDelegate(AsyncFtpRequest sender, FtpUploadFileCompletedEventArgs e);
		#endregion

		#region Events
		/// <summary>HTTPのテキスト ダウンロード操作の完了を知らせます。</summary>
		public event DownloadTextCompletedDelegate DownloadTextCompleted;
		/// <summary>HTTPのストリーム ダウンロード操作の完了を知らせます。</summary>
		public event DownloadStreamCompletedDelegate DownloadStreamCompleted;
		/// <summary>HTTPのファイル ダウンロード操作の開始を知らせます。</summary>
		public event DownloadFileBeginDelegate DownloadFileBegin;
		/// <summary>HTTPのファイル ダウンロード操作の進捗を知らせます。</summary>
		public event DownloadFileProgressDelegate DownloadFileProgress;
		/// <summary>HTTPのファイル ダウンロード操作の完了を知らせます。</summary>
		public event DownloadFileCompletedDelegate DownloadFileCompleted;
		/// <summary>FTPのディレクトリ一覧取得操作の完了を知らせます。</summary>
		public event FtpListDirectoryCompletedDelegate FtpListDirectoryCompleted;
		/// <summary>FTPのファイル ダウンロード操作の開始を知らせます。</summary>
		public event FtpDownloadFileBeginDelegate FtpDownloadFileBegin;
		/// <summary>FTPのファイル ダウンロード操作の進捗を知らせます。</summary>
		public event FtpDownloadFileProgressDelegate FtpDownloadFileProgress;
		/// <summary>FTPのファイル ダウンロード操作の完了を知らせます。</summary>
		public event FtpDownloadFileCompletedDelegate FtpDownloadFileCompleted;
		/// <summary>FTPのファイル アップロード操作の開始を知らせます。</summary>
		public event FtpUploadFileBeginDelegate FtpUploadFileBegin;
		/// <summary>FTPのファイル アップロード操作の進捗を知らせます。</summary>
		public event FtpUploadFileProgressDelegate FtpUploadFileProgress;
		/// <summary>FTPのファイル アップロード操作の完了を知らせます。</summary>
		public event FtpUploadFileCompletedDelegate FtpUploadFileCompleted;
		#endregion

		#region Methods
		/// <summary>
		/// 種別ごとの同時実行数を設定します。
		/// </summary>
		public void SetTaskExecution(int typeId, int max)
		{
			SetTypeExecution(typeId, max);
		}

		/// <summary>
		/// 種別ごとのタスクの待ち時間を設定します (-1 は待ち時間なし)。
		/// </summary>
		public void SetTaskWaitTime(int typeId, int milliseconds)
		{
			SetTypeWaitTime(typeId, milliseconds);
		}

		/// <summary>
		/// URL の内容をテキストとして非同期にダウンロードします。
		/// </summary>
		/// <param name="param">'?' を含まないクエリ文字列。空の場合は付加しません。</param>
		/// <returns>タスク ID。</returns>
		public int DownloadTextAsync(string url, string referer, string param, object userState)
		{
			return StartDownloadText((int)WebRequestType.DownloadText, url, referer, param, this.DownloadTextCompleted, userState);
		}

		/// <summary>
		/// URL の内容を、start の位置から length バイト (-1 は最後まで) ストリームに非同期にダウンロードします。
		/// </summary>
		/// <returns>タスク ID。</returns>
		public int DownloadStreamAsync(string url, string referer, string param, Stream stream, long start, long length, object userState)
		{
			return StartDownloadStream((int)WebRequestType.DownloadStream, url, referer, param, stream, start, length, this.DownloadStreamCompleted, userState);
		}

		/// <summary>
		/// URL の内容をファイルに非同期にダウンロードします。resume が true でファイルが存在する場合は、
		/// ファイルの長さの位置から続きをダウンロードします。
		/// </summary>
		/// <returns>タスク ID。</returns>
		public int DownloadFileAsync(string url, string referer, string param, string fullPath, bool resume, object userState)
		{
			return StartDownloadFile((int)WebRequestType.DownloadFile, url, referer, param, fullPath, resume, this.DownloadFileBegin, this.DownloadFileProgress, this.DownloadFileCompleted, userState);
		}

		/// <summary>
		/// FTP のディレクトリの一覧を非同期に取得します。
		/// </summary>
		/// <param name="isDetails">詳細 (サイズ、属性、日時) を取得する場合 true、名前だけの場合 false。</param>
		/// <returns>タスク ID。</returns>
		public int FtpListDirectoryAsync(string remotePath, bool isDetails, object userState)
		{
			FtpListDirectoryRequest request = new FtpListDirectoryRequest(CreateWebInfo((int)WebRequestType.FtpListDirectory, userState));
			request.SetParam(remotePath, isDetails);
			request.FtpListDirectoryCompleted += this.FtpListDirectoryCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// FTP のファイルを非同期にダウンロードします。resume が true でファイルが存在する場合は、
		/// ファイルの長さの位置から続きをダウンロードします。
		/// </summary>
		/// <returns>タスク ID。</returns>
		public int FtpDownloadFileAsync(string remotePath, string localPath, bool useBinary, bool resume, object userState)
		{
			long start = (resume && File.Exists(localPath)) ? new FileInfo(localPath).Length : 0L;
			FtpDownloadFileRequest request = new FtpDownloadFileRequest(CreateWebInfo((int)WebRequestType.FtpDownload, userState));
			request.SetParam(remotePath, localPath, useBinary, start);
			request.FtpDownloadFileBegin += this.FtpDownloadFileBegin;
			request.FtpDownloadFileProgress += this.FtpDownloadFileProgress;
			request.FtpDownloadFileCompleted += this.FtpDownloadFileCompleted;
			return StartRequest(request);
		}

		/// <summary>
		/// ファイルを FTP に非同期にアップロードします。isCreateNew が false の場合は、サーバーのファイルの
		/// 長さの位置から続きを追加します。
		/// </summary>
		/// <returns>タスク ID。</returns>
		public int FtpUploadFileAsync(string localPath, string remotePath, bool useBinary, bool isCreateNew, object userState)
		{
			FtpUploadFileRequest request = new FtpUploadFileRequest(CreateWebInfo((int)WebRequestType.FtpUpload, userState));
			request.SetParam(localPath, remotePath, useBinary, isCreateNew);
			request.FtpUploadFileBegin += this.FtpUploadFileBegin;
			request.FtpUploadFileProgress += this.FtpUploadFileProgress;
			request.FtpUploadFileCompleted += this.FtpUploadFileCompleted;
			return StartRequest(request);
		}
		#endregion
	}
}
