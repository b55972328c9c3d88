#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpDownloadFileCompletedEventArgs

	/// <summary>
	/// ファイルのダウンロード完了時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "E81239A2-15EA-4617-B30B-7B37B168BA28" )
	]
	public interface IFtpDownloadFileCompletedEventArgs
	{
		/// <summary>
		/// ファイルのダウンロードの結果情報。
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
