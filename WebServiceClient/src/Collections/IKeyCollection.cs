#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient.Collections
{
	#region IKeyCollection

	/// <summary>
	/// キー コレクションのアクセスのインターフェース。
	/// </summary>
	/// <typeparam name="TKey">キーの型。</typeparam>
	[
	ComVisible( false )
	]
	public interface IKeyCollection<TKey> : ICollection<TKey>, ICollection, IDisposable
	{
		/// <summary>
		/// インデックスから位置を取得する。
		/// </summary>
		/// <param name="index">位置。</param>
		/// <returns>インデックスから取得したキー。</returns>
		TKey this[ int index ]{ get; }

		/// <summary>
		/// 配列を取得する。
		/// </summary>
		/// <returns>配列。</returns>
		TKey[] ToArray();
	}

	#endregion
}
