#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IHttpDownloadTextResponse

	/// <summary>
	/// テキストのダウンロードの応答データのインターフェース。
	/// </summary>
	[
	Guid( "2A0F54EE-5035-42ac-AAF9-BC0883ABC23A" )
	]
	public interface IHttpDownloadTextResponse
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
		HttpDownloadTextContents Contents{ get; }

		/// <summary>
		/// レスポンスの文字セットを取得する。
		/// </summary>
		[DispId( 6 )]
		string CharacterSet{ get; }

		/// <summary>
		/// ファイルのダウンロードの方法に関する情報を取得する。
		/// </summary>
		[DispId( 7 )]
		ContentDisposition ContentDisposition{ get; }

		/// <summary>
		/// ファイル データに適用されているコンテンツ エンコードを取得する。
		/// </summary>
		[DispId( 8 )]
		string ContentEncoding{ get; }

		/// <summary>
		/// 次に続くボディ データのバイト数を取得する。
		/// </summary>
		[DispId( 9 )]
		int ContentLength{ get; }

		/// <summary>
		/// レスポンスの MIME コンテンツ タイプを取得する。
		/// </summary>
		[DispId( 10 )]
		string ContentType{ get; }

		/// <summary>
		/// Cookie のコレクションを取得する。
		/// </summary>
		[DispId( 11 )]
		WebCookieCollection Cookies{ get; }

		/// <summary>
		/// ヘッダーのコレクションを取得する。
		/// </summary>
		[DispId( 12 )]
		WebHeaders Headers{ get; }

		/// <summary>
		/// ローカルのキャッシュにあるレスポンスを返したかどうかを示す値を取得する。
		/// </summary>
		[DispId( 13 )]
		bool IsFromCache{ get; }

		/// <summary>
		/// クライアント証明書を使って認証サーバがクライアントを認証したかどうかを示す値を取得する。
		/// </summary>
		[DispId( 14 )]
		bool IsMutuallyAuthenticated{ get; }

		/// <summary>
		/// ファイルが変更した時刻を取得する。
		/// </summary>
		[DispId( 15 )]
		DateTime LastModified{ get; }

		/// <summary>
		/// システムがレスポンスの取得に使用する方法を取得する。
		/// </summary>
		[DispId( 16 )]
		string Method{ get; }

		/// <summary>
		/// HTTP プロトコルのバージョンを取得する。
		/// </summary>
		[DispId( 17 )]
		string ProtocolVersion{ get; }

		/// <summary>
		/// 応答した Uniform Resource Identifier (URI) を取得する。
		/// </summary>
		[DispId( 18 )]
		string ResponseUri{ get; }

		/// <summary>
		/// サーバの名前を示す値を取得する。
		/// </summary>
		[DispId( 19 )]
		string Server{ get; }

		/// <summary>
		/// サーバから受信したステータス コードを取得する。
		/// </summary>
		[DispId( 20 )]
		int StatusCode{ get; }

		/// <summary>
		/// サーバから受信したコードに関連するテキスト メッセージを取得する。
		/// </summary>
		[DispId( 21 )]
		string StatusDescription{ get; }
	}

	#endregion
}
