#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IFtpUploadFileResponse

	/// <summary>
	/// ファイルのアップロードの応答データのインターフェース。
	/// </summary>
	[
	Guid( "26AFCF75-3FE8-4d13-8FB2-EEB514C83D99" )
	]
	public interface IFtpUploadFileResponse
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
		/// アップロード結果の内容。
		/// </summary>
		[DispId( 5 )]
		FtpUploadFileContents Contents{ get; }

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
