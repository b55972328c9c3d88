#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpUploadFileProgressEventArgs

	/// <summary>
	/// ファイルのアップロード進捗時に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "ADCF0F4A-1179-4325-8756-ADD377334CEC" )
	]
	public interface IFtpUploadFileProgressEventArgs
	{
		/// <summary>
		/// ファイルのアップロード状態の情報。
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
