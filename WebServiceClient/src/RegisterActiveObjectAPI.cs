#region Using Directives

using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient
{
	#region RegisterActiveObjectAPI

	/// <summary>
	/// ROT への登録を行う API の登録オプション。
	/// </summary>
	[
	ComVisible( false )
	]
	public enum RegisterActiveObjectAPI : uint
	{
		/// <summary>
		/// 強い登録を行う。
		/// </summary>
		ACTIVEOBJECT_STRONG = 0x00000000,

		/// <summary>
		/// 弱い登録を行う。弱い登録では外部アプリからの参照はされない。
		/// </summary>
		ACTIVEOBJECT_WEAK = 0x00000001,
	}

	#endregion
}
