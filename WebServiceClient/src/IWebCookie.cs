#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region IWebCookie

	/// <summary>
	/// Cookie を所得のインターフェース。
	/// </summary>
	[
	Guid( "E91530B8-A505-4166-8FAB-A65D25B0C349" )
	]
	public interface IWebCookie
	{
		/// <summary>
		/// Comment の現在の値を取得、設定する。
		/// </summary>
		[DispId( 1 )]
		string Comment{ get; set; }

		/// <summary>
		/// CommentUri の現在の値を取得、設定する。
		/// </summary>
		[DispId( 2 )]
		string CommentUri{ get; set; }

		/// <summary>
		/// HTML のヘッダー情報に「secure」属性が設定されている Cookie を破棄するかどうか。
		/// </summary>
		[DispId( 3 )]
		bool Discard{ get; set; }

		/// <summary>
		/// Domain の状態を取得、設定する。
		/// </summary>
		[DispId( 4 )]
		string Domain{ get; set; }

		/// <summary>
		/// Expires の現在の値を取得、設定する。
		/// </summary>
		[DispId( 5 )]
		DateTime Expires{ get; set; }

		/// <summary>
		/// Web サーバーだけが Cookie にアクセス可能であるかどうかを取得、設定する。
		/// </summary>
		[DispId( 6 )]
		bool HttpOnly{ get; set; }

		/// <summary>
		/// Cookie に対する新しいオブジェクトの初期化の現在の値を取得、設定する。
		/// </summary>
		[DispId( 7 )]
		string Name{ get; set; }

		/// <summary>
		/// Cookie がクライアントに返されるためのリソースの URI を取得、設定する。 
		/// </summary>
		[DispId( 8 )]
		string Path{ get; set; }

		/// <summary>
		/// クライアントに対して Cookie を返すことができるポートのリストを取得する。 
		/// </summary>
		[DispId( 9 )]
		string Port{ get; set; }

		/// <summary>
		/// Cookie の取得のために、セキュリティを設定するかどうかを取得、設定する。 
		/// </summary>
		[DispId( 10 )]
		bool Secure{ get; set; }

		/// <summary>
		/// Cookie が最後に「たたかれた」時刻を取得する。
		/// </summary>
		[DispId( 11 )]
		DateTime TimeStamp { get; }

		/// <summary>
		/// Cookie の現在の値を取得、設定する。
		/// </summary>
		[DispId( 12 )]
		string Value{ get; set; }

		/// <summary>
		/// Cookie の HTTP 状態維持機構 のバージョンを取得、設定する。
		/// </summary>
		[DispId( 13 )]
		int Version{ get; set; }
	}

	#endregion
}
