#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IHttpDownloadFileContents

	/// <summary>
	/// ファイルのダウンロード結果の内容のインターフェース。
	/// </summary>
	[
	Guid( "308A66A8-2F86-4e9c-92FB-930883767D22" )
	]
	public interface IHttpDownloadFileContents
	{
		/// <summary>
		/// フォーマットの解析情報。
		/// </summary>
		[DispId( 1 )]
		IFormatAnalyzer FormatAnalyzer{ get; }

		/// <summary>
		/// URL。
		/// </summary>
		[DispId( 2 )]
		string Url{ get; }

		/// <summary>
		/// リファラー。
		/// </summary>
		[DispId( 3 )]
		string Referer{ get; }

		/// <summary>
		/// パラメータ。
		/// </summary>
		[DispId( 4 )]
		string Param{ get; }

		/// <summary>
		/// パスを取得、設定する。
		/// </summary>
		[DispId( 5 )]
		string FullPath{ get; set; }

		/// <summary>
		/// ディレクトリを取得する。
		/// </summary>
		[DispId( 6 )]
		string Directory{ get; }

		/// <summary>
		/// ファイル名を取得する。
		/// </summary>
		[DispId( 7 )]
		string FileName{ get; }

		/// <summary>
		/// ファイルの拡張子を取得する。
		/// </summary>
		[DispId( 8 )]
		string FileExt{ get; }

		/// <summary>
		/// ダウンロードを再開する場所を示すバイト オフセット。
		/// </summary>
		[DispId( 9 )]
		int Resume{ get; }

		/// <summary>
		/// ダウンロードするオブジェクトのサイズを取得する。
		/// </summary>
		[DispId( 10 )]
		int Size{ get; }

		/// <summary>
		/// ダウンロードするオブジェクトの読み込み済みのサイズを取得する。
		/// </summary>
		[DispId( 11 )]
		int Download{ get; }

		/// <summary>
		/// １回破棄に費やされた時間をミリ秒単位で取得する。
		/// </summary>
		[DispId( 12 )]
		int Milliseconds{ get; }
	}

	#endregion
}
