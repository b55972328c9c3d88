#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IHttpDownloadFileProgressEventArgs

	/// <summary>
	/// ファイルのダウンロード進捗時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "DDF77514-25F7-4dab-88BB-7383FE5379A5" )
	]
	public interface IHttpDownloadFileProgressEventArgs
	{
		/// <summary>
		/// ファイルのダウンロード状態の情報。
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
