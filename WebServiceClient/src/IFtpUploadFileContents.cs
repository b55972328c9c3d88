#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpUploadFileContents

	/// <summary>
	/// ファイルのアップロード結果の内容のインターフェース。
	/// </summary>
	[
	Guid( "1EB56224-413C-483a-B8C8-B6617BE5775E" )
	]
	public interface IFtpUploadFileContents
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
		/// 存在しないサーバ上のファイルに対して、新しくファイルを作成するかどうかを指定する値。
		/// </summary>
		[DispId( 4 )]
		bool IsCreateNew{ get; }

		/// <summary>
		/// アップロードを再開する場所を示すバイト オフセット。
		/// </summary>
		[DispId( 5 )]
		int Resume{ get; }

		/// <summary>
		/// アップロードするオブジェクトのサイズを取得する。
		/// </summary>
		[DispId( 6 )]
		int Size{ get; }

		/// <summary>
		/// アップロードするオブジェクトの読み込み済みのサイズを取得する。
		/// </summary>
		[DispId( 7 )]
		int Upload{ get; }

		/// <summary>
		/// １回破棄に費やされた時間をミリ秒単位で取得する。
		/// </summary>
		[DispId( 8 )]
		int Milliseconds{ get; }
	}

	#endregion
}
