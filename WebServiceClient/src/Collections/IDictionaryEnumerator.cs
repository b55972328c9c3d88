#region Using Directives

using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient.Collections
{
	#region IDictionaryEnumerator

	/// <summary>
	/// 指定した型のキーとバリューを列挙するアクセスを提供する。
	/// </summary>
	/// <typeparam name="TKey">キーの型。</typeparam>
	/// <typeparam name="TValue">バリューの型。</typeparam>
	[
	ComVisible( false )
	]
	public interface IDictionaryEnumerator<TKey, TValue> : IEnumerator<KeyValuePair<TKey, TValue>>
	{
		/// <summary>
		/// キーとバリューのペアを取得する。
		/// <para>GetEnumator で取得する情報を IKeyValuePair にする。</para>
		/// </summary>
		IKeyValuePair<TKey, TValue> Entry{ get; }

		/// <summary>
		/// キーを取得する。
		/// </summary>
		TKey Key{ get; }

		/// <summary>
		/// 値を取得する。
		/// </summary>
		TValue Value{ get; }
	}

	#endregion
}
