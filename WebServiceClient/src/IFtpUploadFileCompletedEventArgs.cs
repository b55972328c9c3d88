#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpUploadFileCompletedEventArgs

	/// <summary>
	/// ファイルのアップロード完了時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "C791C920-09E2-4a6f-9A45-B465391909E6" )
	]
	public interface IFtpUploadFileCompletedEventArgs
	{
		/// <summary>
		/// ファイルのアップロードの結果情報。
		/// </summary>
		[DispId( 1 )]
		FtpUploadFileResponse Response{ get; }

		/// <summary>
		/// ファイルのアップロード結果の内容。
		/// </summary>
		[DispId( 2 )]
		FtpUploadFileContents Contents{ get; }
	}

	#endregion
}
