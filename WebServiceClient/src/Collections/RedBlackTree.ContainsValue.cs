using System;
using System.Collections.Generic;

namespace WebServiceClient.Collections
{
    public partial class RedBlackTree<TKey, TValue>
    {
        /// <summary>
        /// 指定した値が赤黒木に存在するか調べます。
        /// </summary>
        /// <param name="value">存在を調べる値。</param>
        /// <returns>存在すれば true; それ以外の場合は false。</returns>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        public virtual bool ContainsValue(TValue value)
        {
            RaiseExceptionIfDisposed();

            // Values are not indexed, so every node is visited in key order and compared with the
            // default equality comparer.
            EqualityComparer<TValue> comparer = EqualityComparer<TValue>.Default;
            IDictionaryEnumerator<TKey, TValue> enumerator = new Enumerator(this, Enumerator.EnumeratorRetType.IKeyValuePair);
            while (enumerator.MoveNext()) {
                if (comparer.Equals(enumerator.Entry.Value, value))
                    return true;
            }
            return false;
        }
    }
}
