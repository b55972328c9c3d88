#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpDownloadFileContents

	/// <summary>
	/// ファイルのダウンロード結果の内容のインターフェース。
	/// </summary>
	[
	Guid( "8BCC9B4B-9731-4a73-ACFD-80E32E642BE1" )
	]
	public interface IFtpDownloadFileContents
	{
		/// <summary>
		/// ローカルパス。
		/// </summary>
		[DispId( 1 )]
		string LocalPath{ get; }

		/// <summary>
		/// リモートパス。
		/// </summary>
		[DispId( 2 )]
		string RemotePath{ get; }

		/// <summary>
		/// 転送をバイナリモードにするかどうか。
		/// </summary>
		[DispId( 3 )]
		bool UseBinary{ get; }

		/// <summary>
		/// ダウンロードを再開する場所を示すバイト オフセット。
		/// </summary>
		[DispId( 4 )]
		int Resume{ get; }

		/// <summary>
		/// ダウンロードするオブジェクトのサイズを取得する。
		/// </summary>
		[DispId( 5 )]
		int Size{ get; }

		/// <summary>
		/// ダウンロードするオブジェクトの読み込み済みのサイズを取得する。
		/// </summary>
		[DispId( 6 )]
		int Download{ get; }

		/// <summary>
		/// １回破棄に費やされた時間をミリ秒単位で取得する。
		/// </summary>
		[DispId( 7 )]
		int Milliseconds{ get; }
	}

	#endregion
}
