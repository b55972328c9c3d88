#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IHttpDownloadTextCompletedEventArgs

	/// <summary>
	/// テキストのダウンロード完了時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "2F429332-00A4-45a9-91D2-41FCE621CC92" )
	]
	public interface IHttpDownloadTextCompletedEventArgs
	{
		/// <summary>
		/// テキストのダウンロードの結果情報。
		/// </summary>
		[DispId( 1 )]
		HttpDownloadTextResponse Response{ get; }

		/// <summary>
		/// テキストのダウンロードの結果の内容。
		/// </summary>
		[DispId( 2 )]
		HttpDownloadTextContents Contents{ get; }
	}

	#endregion
}
