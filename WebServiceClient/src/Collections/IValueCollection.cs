#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient.Collections
{
	#region IValueCollection

	/// <summary>
	/// 値のコレクションのアクセスを提供する。
	/// </summary>
	/// <typeparam name="TValue">値のコレクションの型。</typeparam>
	[
	ComVisible( false )
	]
	public interface IValueCollection<TValue> : ICollection<TValue>, ICollection, IDisposable
	{
		/// <summary>
		/// インデックスの値を取得、設定する。
		/// </summary>
		TValue this[ int index ]{ get; set; }

		/// <summary>
		/// 値の配列を取得する。
		/// </summary>
		/// <returns>値の配列。</returns>
		TValue[] ToArray();
	}

	#endregion
}
