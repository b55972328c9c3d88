#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpDownloadFileProgressEventArgs

	/// <summary>
	/// ファイルのダウンロード進捗時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "D1103A6E-E269-43d9-8E60-F362DB71789E" )
	]
	public interface IFtpDownloadFileProgressEventArgs
	{
		/// <summary>
		/// ファイルのダウンロード状態の情報。
		/// </summary>
		[DispId( 1 )]
		FtpDownloadFileResponse Response{ get; }

		/// <summary>
		/// ファイルのダウンロード結果の内容。
		/// </summary>
		[DispId( 2 )]
		FtpDownloadFileContents Contents{ get; }
	}

	#endregion
}
