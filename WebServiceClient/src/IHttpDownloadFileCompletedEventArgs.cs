#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IHttpDownloadFileCompletedEventArgs

	/// <summary>
	/// ファイルのダウンロード完了時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "B975558C-300C-4649-8ABF-292CA59CEAE8" )
	]
	public interface IHttpDownloadFileCompletedEventArgs
	{
		/// <summary>
		/// ファイルのダウンロードの結果情報。
		/// </summary>
		[DispId( 1 )]
		HttpDownloadFileResponse Response{ get; }

		/// <summary>
		/// ファイルのダウンロード結果の内容。
		/// </summary>
		[DispId( 2 )]
		HttpDownloadFileContents Contents{ get; }
	}

	#endregion
}
