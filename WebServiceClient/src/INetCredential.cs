#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region INetCredential

	/// <summary>
	/// ネットワークの証明情報のコレクションのインターフェース。
	/// </summary>
	[
	Guid( "37696B4D-CE5D-477d-8726-428A9EF7A727" )
	]
	public interface INetCredential
	{
		/// <summary>
		/// ドメインを取得、設定する。
		/// </summary>
		[DispId( 1 )]
		string Domain{ get; set; }

		/// <summary>
		/// ユーザー名を取得、設定する。
		/// </summary>
		[DispId( 2 )]
		string UserName{ get; set; }

		/// <summary>
		/// パスワードを取得、設定する。
		/// </summary>
		[DispId( 3 )]
		string Password{ get; set; }

		/// <summary>
		/// ネットワークの証明情報のインスタンスを取得する。
		/// </summary>
		/// <param name="url">Uniform Resource Identifier (URI)。</param>
		/// <param name="authType">認証仕様の型 (BASIC または DIGEST)。</param>
		/// <returns>ネットワークの証明情報のインスタンス。</returns>
		[DispId( 4 )]
		NetCredential GetCredential( string url, string authType );

		/// <summary>
		/// ネットワークの証明情報のインスタンスを取得する。
		/// </summary>
		/// <param name="host">ホスト名またはアドレス。</param>
		/// <param name="port">ポート番号。</param>
		/// <param name="authenticationType">認証仕様の型 (BASIC または DIGEST)。</param>
		/// <returns>ネットワークの証明情報のインスタンス。</returns>
		[DispId( 5 )]
		NetCredential GetCredential( string host , int port , string authenticationType );
	}

	#endregion
}
