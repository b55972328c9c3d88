#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IHttpDownloadFileBeginEventArgs

	/// <summary>
	/// ファイルのダウンロード開始直前に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "D7DAC9AB-01CA-45e9-BD4D-B5C627E6EB03" )
	]
	public interface IHttpDownloadFileBeginEventArgs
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
