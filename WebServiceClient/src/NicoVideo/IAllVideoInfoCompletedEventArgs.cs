using System;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// IAllVideoInfoCompletedEventArgs のインターフェース。
	/// </summary>
	[
	Guid( "EEC5CC21-6832-4825-A9C2-2ED4EFBB04EC" )
	]
	public interface IAllVideoInfoCompletedEventArgs
	{
		/// <summary>
		/// ニコ動動画の取得の実行結果を取得する。
		/// </summary>
		[DispId( 1 )]
		AllVideoInfoResponse Response{ get; }

		/// <summary>
		/// ニコ動動画の取得結果を取得する。
		/// </summary>
		[DispId( 2 )]
		AllVideoInfoContents Contents{ get; }

		/// <summary>
		/// ログインかどうかを取得する。
		/// </summary>
		[DispId( 3 )]
		bool LoggedIn{ get; }
	}
}
