namespace WebServiceClient
{
	/// <summary>
	/// 要求の種類。
	/// </summary>
	internal enum WebRequestType : uint
	{
		/// <summary>
		/// 不明。
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// テキスト ダウンロード。
		/// </summary>
		DownloadText ,

		/// <summary>
		/// ストリーム ダウンロード。
		/// </summary>
		DownloadStream ,

		/// <summary>
		/// ファイル ダウンロード。
		/// </summary>
		DownloadFile ,

		/// <summary>
		/// Ftp ディレクトリ一覧取得。
		/// </summary>
		FtpListDirectory ,

		/// <summary>
		/// Ftp ファイル ダウンロード。
		/// </summary>
		FtpDownload ,

		/// <summary>
		/// Ftp ファイル アップロード。
		/// </summary>
		FtpUpload ,
	}
}
