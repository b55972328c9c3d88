using System;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// IWebClientFactory のインターフェース。
	/// </summary>
	[
	Guid( "BF4F1700-4389-4338-B843-4AD01632727A" )
	]
	public interface IWebClientFactory
	{
		/// <summary>
		/// 新しい IWebClient のインスタンスを取得する。
		/// </summary>
		/// <returns>新しい IWebClient のインスタンス。</returns>
		[DispId( 1 )]
		IWebClient Create();
	}
}
