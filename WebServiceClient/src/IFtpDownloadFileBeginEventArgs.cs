#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpDownloadFileBeginEventArgs

	/// <summary>
	/// ファイルのダウンロード開始直前に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "BE2D9AB9-2281-45e7-9E86-C52B56F909B0" )
	]
	public interface IFtpDownloadFileBeginEventArgs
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
