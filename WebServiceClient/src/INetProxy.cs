#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region INetProxy

	/// <summary>
	/// プロキシのアドレス情報のインターフェース。
	/// </summary>
	[
	Guid( "52BB68D6-9C62-4105-BDA6-6AC86FA5F32C" )
	]
	public interface INetProxy
	{
		/// <summary>
		/// プロキシ アドレスのインスタンスを取得、設定する。
		/// </summary>
		[DispId( 1 )]
		string Address{ get; set; }

		/// <summary>
		/// 省略可能な除外リストを取得、設定する。
		/// </summary>
		[DispId( 2 )]
		string[] BypassList{ get; set; }

		/// <summary>
		/// ローカルなアドレスの場合にプロキシ サーバを使用しないかどうかを取得、設定する。
		/// </summary>
		[DispId( 3 )]
		bool BypassProxyOnLocal{ get; set; }

		/// <summary>
		/// プロキシの証明情報を取得、設定する。
		/// </summary>
		[DispId( 4 )]
		NetCredential Credentials{ get; set; }

		/// <summary>
		/// シングル サインオンのアカウントを設定されているアカウントを使用するかどうかを取得、設定する。
		/// </summary>
		[DispId( 5 )]
		bool UseDefaultCredentials{ get; set; }

		/// <summary>
		/// 特定の destination に対するプロキシへの URI を取得する。
		/// </summary>
		/// <param name="destination">特定の URI。</param>
		/// <returns>特定の destination に対するプロキシへの URI。</returns>
		[DispId( 6 )]
		string GetProxy( string destination );

		/// <summary>
		/// プロキシ サーバを host に使用しないかどうかを調べる。
		/// </summary>
		/// <param name="host">バイパスするかどうかを判断するホスト名または URI。</param>
		/// <returns>プロキシ サーバを host に使用しないかどうか。</returns>
		[DispId( 7 )]
		bool IsBypassed( string host );
	}

	#endregion
}
