#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpUploadFileBeginEventArgs

	/// <summary>
	/// ファイルのアップロード開始直前に発生した非同期処理のイベントデータのインターフェース。
	/// </summary>
	[
	Guid( "D6BB1AE1-388A-4cbd-AC72-A8634D4F7E3E" )
	]
	public interface IFtpUploadFileBeginEventArgs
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
