#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpDownloadFileResponse

	/// <summary>
	/// ファイルのダウンロードの応答データのインターフェース。
	/// </summary>
	[
	Guid( "BDB12C8E-2905-468d-AD44-373EDC588D69" )
	]
	public interface IFtpDownloadFileResponse
	{
		/// <summary>
		/// タスク ID を取得する。
		/// </summary>
		[DispId( 1 )]
		int TaskId{ get; }

		/// <summary>
		/// 取消要求が行われたかどうかを取得する。
		/// </summary>
		[DispId( 2 )]
		bool Cancelled{ get; }

		/// <summary>
		/// レスポンスの処理が完了しているかどうかを取得する。
		/// </summary>
		[DispId( 3 )]
		bool IsCompleted{ get; }

		/// <summary>
		/// 例外の情報を取得する。
		/// </summary>
		[DispId( 4 )]
		ExceptionInfo Error{ get; }

		/// <summary>
		/// ダウンロード結果の内容。
		/// </summary>
		[DispId( 5 )]
		FtpDownloadFileContents Contents{ get; }

		/// <summary>
		/// 次に続くボディ データのバイト数を取得する。
		/// </summary>
		[DispId( 6 )]
		int ContentLength{ get; }

		/// <summary>
		/// レスポンスの MIME コンテンツ タイプを取得する。
		/// </summary>
		[DispId( 7 )]
		string ContentType{ get; }

		/// <summary>
		/// ヘッダーのコレクションを取得する。
		/// </summary>
		[DispId( 8 )]
		WebHeaders Headers{ get; }

		/// <summary>
		/// ローカルのキャッシュにあるレスポンスを返したかどうかを示す値を取得する。
		/// </summary>
		[DispId( 9 )]
		bool IsFromCache{ get; }

		/// <summary>
		/// クライアント証明書を使って認証サーバがクライアントを認証したかどうかを示す値を取得する。
		/// </summary>
		[DispId( 10 )]
		bool IsMutuallyAuthenticated{ get; }

		/// <summary>
		/// 応答した Uniform Resource Identifier (URI) を取得する。
		/// </summary>
		[DispId( 11 )]
		string ResponseUri{ get; }

		/// <summary>
		/// サーバのバナー メッセージを取得する。
		/// </summary>
		[DispId( 12 )]
		string BannerMessage{ get; }

		/// <summary>
		/// サーバの終了メッセージを取得する。
		/// </summary>
		[DispId( 13 )]
		string ExitMessage{ get; }

		/// <summary>
		/// ファイルが変更した時刻を取得する。
		/// </summary>
		[DispId( 14 )]
		DateTime LastModified{ get; }

		/// <summary>
		/// サーバから受信したステータス コードを取得する。
		/// </summary>
		[DispId( 15 )]
		int StatusCode{ get; }

		/// <summary>
		/// サーバから受信したコードに関連するテキスト メッセージを取得する。
		/// </summary>
		[DispId( 16 )]
		string StatusDescription{ get; }

		/// <summary>
		/// サーバの欢迎メッセージを取得する。
		/// </summary>
		[DispId( 17 )]
		string WelcomeMessage{ get; }
	}

	#endregion
}
