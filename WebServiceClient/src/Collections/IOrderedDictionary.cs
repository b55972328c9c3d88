#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#endregion

namespace WebServiceClient.Collections
{
	#region IOrderedDictionary

	/// <summary>
	/// 指定した型のキーとバリューのペアの辞書のアクセスのインターフェース。
	/// </summary>
	/// <typeparam name="TKey">キーの型。</typeparam>
	/// <typeparam name="TValue">バリューの型。</typeparam>
	[
	ComVisible( false )
	]
	public interface IOrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		/// <summary>
		/// インデックスのバリューを取得、設定する。
		/// </summary>
		TValue this[ int index ]{ get; set; }

		/// <summary>
		/// キーとバリューのペアの数を取得する。
		/// </summary>
		int Count{ get; }

		/// <summary>
		/// キーの取得のアクセスを提供する。
		/// </summary>
		IKeyCollection<TKey> Keys{ get; }

		/// <summary>
		/// 値の取得のアクセスを提供する。
		/// </summary>
		IValueCollection<TValue> Values{ get; }

		/// <summary>
		/// キーで整列されたキーの取得のアクセスを提供する。
		/// </summary>
		ICollection<TKey> KeyOrderedKeys{ get; }

		/// <summary>
		/// キーで整列された値の取得のアクセスを提供する。
		/// </summary>
		ICollection<TValue> KeyOrderedValues{ get; }

		/// <summary>
		/// 等値演算に使うコンパレータを取得する。
		/// </summary>
		IComparer<TKey> KeyComparer{ get; }

		/// <summary>
		/// インデックスにキーとバリューのペアを挿入する。
		/// </summary>
		/// <param name="index">挿入する位置。</param>
		/// <param name="key">挿入するキー。</param>
		/// <param name="value">挿入する値。</param>
		void Insert( int index , TKey key , TValue value );

		/// <summary>
		/// 指定したインデックスのキーとバリューのペアを削除する。
		/// </summary>
		/// <param name="index">削除するキーとバリューのペアのインデックス。</param>
		void RemoveAt( int index );

		/// <summary>
		/// キーとバリューのペアのアクセスを提供する IEnumerator を返す。
		/// </summary>
		/// <returns>キーとバリューのペアのアクセスを提供する IEnumerator。</returns>
		IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator();

		/// <summary>
		/// 値が含まれているかどうかを取得する。
		/// </summary>
		/// <param name="value">値。</param>
		/// <returns>値が含まれているかどうか。</returns>
		bool ContainsValue( TValue value );

		/// <summary>
		/// インデックスから値を取得する。
		/// </summary>
		/// <param name="index">位置。</param>
		/// <returns>値。</returns>
		TValue GetValueOfIndex( int index );

		/// <summary>
		/// インデックスに値を設定する。
		/// </summary>
		/// <param name="index">位置。</param>
		/// <param name="value">値。</param>
		void SetValueOfIndex( int index , TValue value );

		/// <summary>
		/// キーから値を取得する。
		/// </summary>
		/// <param name="key">キー。</param>
		/// <returns>取得した値。</returns>
		TValue GetValueOfKey( TKey key );

		/// <summary>
		/// キーに値を設定する。
		/// </summary>
		/// <param name="key">キー。</param>
		/// <param name="value">値。</param>
		void SetValueOfKey( TKey key , TValue value );

		/// <summary>
		/// データを操作する。
		/// </summary>
		/// <param name="action">データを操作するアクション。</param>
		void ForEach( Action<IKeyValuePair<TKey, TValue>> action );
	}

	#endregion
}
