using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.Collections
{
    /// <summary>
    /// 追加した順序を保持するキーと値の辞書クラスです。
    /// キーの検索は赤黒木で、位置による参照は追加順のリストで行います。
    /// </summary>
    /// <typeparam name="TKey">キーのデータ型。</typeparam>
    /// <typeparam name="TValue">要素のデータ型。</typeparam>
    [Serializable]
    [DebuggerDisplay("Count = {Count}")]
    [ComVisible(false)]
    public class OrderedDictionary<TKey, TValue> : IOrderedDictionary<TKey, TValue>, IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable where TKey : IComparable
    {
        /// <summary>
        /// キーと値のペアです。木とリストの両方から同じインスタンスを参照するので、値の変更は両方に現れます。
        /// </summary>
        [Serializable]
        [DebuggerDisplay("Key = {Key}, Value = {Value}")]
        protected class Entry : IKeyValuePair<TKey, TValue>
        {
            #region フィールド

            protected TKey _key;
            protected TValue _value;
            protected bool _deleted;

            #endregion

            public Entry(TKey key, TValue value)
            {
                this._key = key;
                this._value = value;
                this._deleted = false;
            }

            #region IKeyValuePair<TKey,TValue> メンバ

            public TKey Key
            {
                get { return _key; }
            }

            public TValue Value
            {
                get { return _value; }
                set { _value = value; }
            }

            /// <summary>
            /// 辞書から取り除かれたときに true になります。
            /// </summary>
            public bool IsDeleted
            {
                get { return _deleted; }
                set { _deleted = value; }
            }

            bool IKeyValuePair<TKey, TValue>.IsDeleted
            {
                get { return IsDeleted; }
            }

            #endregion
        }

        #region フィールド

        protected RedBlackTree<TKey, Entry> _tree;
        protected List<Entry> _list;
        protected KeyCollection _keys;
        protected ValueCollection _values;
        protected int _version;

        #endregion

        #region 初期化系

        public OrderedDictionary()
            : this(Comparer<TKey>.Default)
        {
        }

        public OrderedDictionary(IComparer<TKey> comparer)
        {
            this._tree = new RedBlackTree<TKey, Entry>(comparer);
            this._list = new List<Entry>();
            this._keys = null;
            this._values = null;
            this._version = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 追加順の位置の値を取得、設定します。
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">index が 0 から Count - 1 の範囲外の場合。</exception>
        public virtual TValue this[int index]
        {
            get { return _list[index].Value; }
            set { _list[index].Value = value; }
        }

        /// <summary>
        /// キーの値を取得、設定します。存在しないキーに設定すると末尾に追加します。
        /// </summary>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">取得で key が存在しない場合。</exception>
        public virtual TValue this[TKey key]
        {
            get { return _tree[key].Value; }
            set {
                Entry entry;
                if (_tree.TryGetValue(key, out entry))
                    entry.Value = value;
                else
                    Add(key, value);
            }
        }

        public virtual int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// 追加順のキーのコレクションを取得します。
        /// </summary>
        public virtual IKeyCollection<TKey> Keys
        {
            get {
                if (_keys == null)
                    _keys = new KeyCollection(this);
                return _keys;
            }
        }

        /// <summary>
        /// 追加順の値のコレクションを取得します。
        /// </summary>
        public virtual IValueCollection<TValue> Values
        {
            get {
                if (_values == null)
                    _values = new ValueCollection(this);
                return _values;
            }
        }

        /// <summary>
        /// キーで整列されたキーのコレクションを取得します。
        /// </summary>
        public virtual ICollection<TKey> KeyOrderedKeys
        {
            get { return _tree.Keys; }
        }

        /// <summary>
        /// キーで整列された値の、取得した時点の複製を取得します。
        /// </summary>
        public virtual ICollection<TValue> KeyOrderedValues
        {
            get {
                List<TValue> values = new List<TValue>(_list.Count);
                foreach (Entry entry in _tree.Values)
                    values.Add(entry.Value);
                return values.AsReadOnly();
            }
        }

        public virtual IComparer<TKey> KeyComparer
        {
            get { return _tree.KeyComparer; }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 末尾に要素を追加します。
        /// </summary>
        /// <param name="key">追加するキー。</param>
        /// <param name="value">追加する値。</param>
        /// <returns>追加した位置。</returns>
        /// <exception cref="System.ArgumentNullException">keyがnullの場合。</exception>
        /// <exception cref="KeyConflictException">keyが既に存在する場合。</exception>
        public virtual int Add(TKey key, TValue value)
        {
            Entry entry = new Entry(key, value);
            // The tree refuses a repeated key before the list is touched.
            _tree.Add(key, entry);
            _list.Add(entry);
            ++_version;
            return _list.Count - 1;
        }

        /// <summary>
        /// 指定した位置に要素を挿入します。
        /// </summary>
        /// <exception cref="KeyConflictException">keyが既に存在する場合。</exception>
        public virtual void Insert(int index, TKey key, TValue value)
        {
            if ((index < 0) || (index > _list.Count))
                throw new ArgumentOutOfRangeException("index");

            Entry entry = new Entry(key, value);
            _tree.Add(key, entry);
            _list.Insert(index, entry);
            ++_version;
        }

        /// <summary>
        /// キーの要素を削除します。
        /// </summary>
        /// <returns>削除した場合は true; キーが存在しなかった場合は false。</returns>
        public virtual bool Remove(TKey key)
        {
            Entry entry;
            if (!_tree.TryGetValue(key, out entry))
                return false;

            _tree.Remove(key);
            _list.Remove(entry);
            entry.IsDeleted = true;
            ++_version;
            return true;
        }

        /// <summary>
        /// 指定した位置の要素を削除します。
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            Entry entry = _list[index];
            _tree.Remove(entry.Key);
            _list.RemoveAt(index);
            entry.IsDeleted = true;
            ++_version;
        }

        public virtual void Clear()
        {
            foreach (Entry entry in _list)
                entry.IsDeleted = true;
            _tree.Clear();
            _list.Clear();
            ++_version;
        }

        public virtual bool ContainsKey(TKey key)
        {
            return _tree.ContainsKey(key);
        }

        /// <summary>
        /// 値が含まれているかどうかを線型探索で調べます。
        /// </summary>
        public virtual bool ContainsValue(TValue value)
        {
            EqualityComparer<TValue> comparer = EqualityComparer<TValue>.Default;
            foreach (Entry entry in _list) {
                if (comparer.Equals(entry.Value, value))
                    return true;
            }
            return false;
        }

        public virtual bool TryGetValue(TKey key, out TValue value)
        {
            Entry entry;
            if (_tree.TryGetValue(key, out entry)) {
                value = entry.Value;
                return true;
            }
            value = default(TValue);
            return false;
        }

        public virtual TValue GetValueOfIndex(int index)
        {
            return _list[index].Value;
        }

        public virtual void SetValueOfIndex(int index, TValue value)
        {
            _list[index].Value = value;
        }

        /// <exception cref="System.Collections.Generic.KeyNotFoundException">key が存在しない場合。</exception>
        public virtual TValue GetValueOfKey(TKey key)
        {
            return _tree[key].Value;
        }

        /// <exception cref="System.Collections.Generic.KeyNotFoundException">key が存在しない場合。</exception>
        public virtual void SetValueOfKey(TKey key, TValue value)
        {
            _tree[key].Value = value;
        }

        /// <summary>
        /// 追加順に要素を操作します。アクションで値を書き換えると辞書の値も変わります。
        /// </summary>
        public virtual void ForEach(Action<IKeyValuePair<TKey, TValue>> action)
        {
            int version = _version;
            foreach (Entry entry in _list) {
                if (version != _version)
                    throw new InvalidOperationException();
                action(entry);
            }
        }

        /// <summary>
        /// 要素の並び (位置) を比較子で並べ替えます。キーによる検索には影響しません。
        /// </summary>
        public virtual void Sort(Comparison<IKeyValuePair<TKey, TValue>> comparison)
        {
            if (comparison == null)
                throw new ArgumentNullException("comparison");

            _list.Sort((x, y) => comparison(x, y));
            ++_version;
        }

        /// <summary>
        /// 追加順 (Sort 後はその順) に要素を列挙します。列挙中に要素を追加、削除、並べ替えると例外になります。
        /// </summary>
        public virtual IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            int version = _version;
            for (int i = 0; i < _list.Count; i++) {
                Entry entry = _list[i];
                yield return new KeyValuePair<TKey, TValue>(entry.Key, entry.Value);
                if (version != _version)
                    throw new InvalidOperationException();
            }
        }

        #endregion

        #region IDictionary<TKey,TValue> メンバ

        void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
        {
            Add(key, value);
        }

        ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            get { return Keys; }
        }

        ICollection<TValue> IDictionary<TKey, TValue>.Values
        {
            get { return Values; }
        }

        TValue IDictionary<TKey, TValue>.this[TKey key]
        {
            get { return this[key]; }
            set { this[key] = value; }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> メンバ

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            Entry entry;
            if (_tree.TryGetValue(item.Key, out entry))
                return EqualityComparer<TValue>.Default.Equals(item.Value, entry.Value);
            return false;
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if ((this as ICollection<KeyValuePair<TKey, TValue>>).Contains(item))
                return Remove(item.Key);
            return false;
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int index)
        {
            CopyToArrayCheck(array, index);
            foreach (Entry entry in _list)
                array[index++] = new KeyValuePair<TKey, TValue>(entry.Key, entry.Value);
        }

        #endregion

        #region IEnumerable メンバ

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ヘルパー メソッド

        /// <summary>
        /// 配列への変換メソッドの入力チェックを行います。
        /// </summary>
        protected void CopyToArrayCheck(Array array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            if (array.Rank != 1)
                throw new ArgumentInvalidTypeException("array");
            if ((index < 0) || (index > array.Length))
                throw new ArgumentOutOfRangeException("index");
            if (array.Length - index < _list.Count)
                throw new ArgumentSmallOfSizeException("array");
        }

        #endregion

        /// <summary>
        /// 追加順のキーのコレクションクラスです。辞書の現在の内容を参照します。
        /// </summary>
        [Serializable]
        [DebuggerDisplay("Count = {Count}")]
        [ComVisible(false)]
        public sealed class KeyCollection : IKeyCollection<TKey>
        {
            private OrderedDictionary<TKey, TValue> _dictionary;

            public KeyCollection(OrderedDictionary<TKey, TValue> dictionary)
            {
                this._dictionary = dictionary;
            }

            public TKey this[int index]
            {
                get { return _dictionary._list[index].Key; }
            }

            public int Count
            {
                get { return _dictionary._list.Count; }
            }

            public TKey[] ToArray()
            {
                TKey[] array = new TKey[_dictionary._list.Count];
                CopyTo(array, 0);
                return array;
            }

            public void CopyTo(TKey[] array, int index)
            {
                _dictionary.CopyToArrayCheck(array, index);
                foreach (Entry entry in _dictionary._list)
                    array[index++] = entry.Key;
            }

            public bool Contains(TKey item)
            {
                return _dictionary.ContainsKey(item);
            }

            public void Dispose()
            {
                this._dictionary = null;
            }

            bool ICollection<TKey>.IsReadOnly
            {
                get { return true; }
            }

            void ICollection<TKey>.Add(TKey item)
            {
                throw new NotSupportedException();
            }

            bool ICollection<TKey>.Remove(TKey item)
            {
                throw new NotSupportedException();
            }

            void ICollection<TKey>.Clear()
            {
                throw new NotSupportedException();
            }

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { return _dictionary; }
            }

            void ICollection.CopyTo(Array array, int index)
            {
                _dictionary.CopyToArrayCheck(array, index);
                foreach (Entry entry in _dictionary._list)
                    array.SetValue(entry.Key, index++);
            }

            public IEnumerator<TKey> GetEnumerator()
            {
                foreach (KeyValuePair<TKey, TValue> pair in _dictionary)
                    yield return pair.Key;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// 追加順の値のコレクションクラスです。インデクサによる設定は辞書の値を書き換えます。
        /// </summary>
        [Serializable]
        [DebuggerDisplay("Count = {Count}")]
        [ComVisible(false)]
        public sealed class ValueCollection : IValueCollection<TValue>
        {
            private OrderedDictionary<TKey, TValue> _dictionary;

            public ValueCollection(OrderedDictionary<TKey, TValue> dictionary)
            {
                this._dictionary = dictionary;
            }

            public TValue this[int index]
            {
                get { return _dictionary._list[index].Value; }
                set { _dictionary._list[index].Value = value; }
            }

            public int Count
            {
                get { return _dictionary._list.Count; }
            }

            public TValue[] ToArray()
            {
                TValue[] array = new TValue[_dictionary._list.Count];
                CopyTo(array, 0);
                return array;
            }

            public void CopyTo(TValue[] array, int index)
            {
                _dictionary.CopyToArrayCheck(array, index);
                foreach (Entry entry in _dictionary._list)
                    array[index++] = entry.Value;
            }

            public bool Contains(TValue item)
            {
                return _dictionary.ContainsValue(item);
            }

            public void Dispose()
            {
                this._dictionary = null;
            }

            bool ICollection<TValue>.IsReadOnly
            {
                get { return true; }
            }

            void ICollection<TValue>.Add(TValue item)
            {
                throw new NotSupportedException();
            }

            bool ICollection<TValue>.Remove(TValue item)
            {
                throw new NotSupportedException();
            }

            void ICollection<TValue>.Clear()
            {
                throw new NotSupportedException();
            }

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { return _dictionary; }
            }

            void ICollection.CopyTo(Array array, int index)
            {
                _dictionary.CopyToArrayCheck(array, index);
                foreach (Entry entry in _dictionary._list)
                    array.SetValue(entry.Value, index++);
            }

            public IEnumerator<TValue> GetEnumerator()
            {
                foreach (KeyValuePair<TKey, TValue> pair in _dictionary)
                    yield return pair.Value;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
