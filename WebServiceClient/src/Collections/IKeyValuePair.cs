#region Using Directives

using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient.Collections
{
	#region IKeyValuePair

	/// <summary>
	/// キーと値のペアのアクセスを提供する。
	/// </summary>
	/// <typeparam name="TKey">キーの型。</typeparam>
	/// <typeparam name="TValue">値の型。</typeparam>
	[
	ComVisible( false )
	]
	public interface IKeyValuePair<TKey, TValue>
	{
		/// <summary>
		/// キーを取得する。
		/// </summary>
		TKey Key{ get; }

		/// <summary>
		/// 値を取得、設定する。
		/// </summary>
		TValue Value{ get; set; }

		/// <summary>
		/// 値が消去されたかどうかを取得する。
		/// </summary>
		bool IsDeleted{ get; }
	}

	#endregion
}
