/*
 * Keeps key/value pairs in a red-black binary search tree ordered by a key comparer, and exposes
 * it as an IDictionary with sorted enumeration, key and value views, cloning and XML
 * serialization. Add inserts recursively and rebalances on the way back up. Remove descends once
 * from a sentinel head, recoloring and rotating ahead of itself so the node it finally unlinks can
 * be taken out without repair afterwards. The indexer, ContainsKey, TryGetValue and Find all walk
 * the tree through FindNode. The tree enumerator and the Keys and Values enumerators each do an
 * in-order walk with an explicit stack and snapshot the tree's _version, so Add, Remove and Clear
 * invalidate enumerators opened before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WebServiceClient.Collections
{
    /// <summary>
    /// 赤黒木型の二分探索木のクラスです。
    /// </summary>
    /// <typeparam name="TKey">キーのデータ型。</typeparam>
    /// <typeparam name="TValue">要素のデータ型。</typeparam>
    [Serializable]
    [DebuggerDisplay("Count = {Count}")]
    [ComVisible(false)]
    public partial class RedBlackTree<TKey, TValue> : IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable, ICloneable, IDisposable, IXmlSerializable where TKey : IComparable
    {
        /// <summary>
        /// Node color; new nodes start Red, and Add forces the root Black after each insert.
        /// </summary>
        protected enum NodeColor
        {
            Red,
            Black
        }

        /// <summary>
        /// Tree node holding one key/value pair and two child links; the bool indexer lets the
        /// balancing code treat left and right symmetrically by passing a direction flag.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("Key = {Key}, Value = {Value}")]
        protected class RedBlackTreeNode : IKeyValuePair<TKey, TValue>
        {
            #region フィールド

            protected TKey _key;
            protected TValue _value;
            protected RedBlackTreeNode _left;
            protected RedBlackTreeNode _right;
            protected NodeColor _color;
            /// <summary>
            /// Set by RemoveNode on the node that matched the removed key, and readable through the
            /// IKeyValuePair handle that Add or Find returned.
            /// </summary>
            protected bool _deleted;

            #endregion

            /// <summary>
            /// New nodes are red with no children; the caller links them into the tree.
            /// </summary>
            public RedBlackTreeNode(TKey key, TValue value)
            {
                this._key = key;
                this._value = value;
                this._color = NodeColor.Red;
                this._left = null;
                this._right = null;
                this._deleted = false;
            }

            #region プロパティ

            public TKey Key
            {
                get { return _key; }
                set { _key = value; }
            }

            public TValue Value
            {
                get { return _value; }
                set { _value = value; }
            }

            public NodeColor Color
            {
                get { return _color; }
                set { _color = value; }
            }

            public RedBlackTreeNode Left
            {
                get { return _left; }
                set { _left = value; }
            }

            public RedBlackTreeNode Right
            {
                get { return _right; }
                set { _right = value; }
            }

            /// <summary>
            /// true selects Right and false selects Left, so rootNode[direction] and
            /// rootNode[!direction] name a child and its mirror without writing every case twice.
            /// </summary>
            public RedBlackTreeNode this[bool isRight]
            {
                get {
                    if (isRight)
                        return _right;
                    return _left;
                }
                set {
                    if (isRight)
                        _right = value;
                    else
                        _left = value;
                }
            }

            #endregion

            #region IKeyValuePair<TKey,TValue> メンバ

            public bool IsDeleted
            {
                get { return _deleted; }
                set { _deleted = value; }
            }

            /// <summary>
            /// Explicit interface member exposes the flag read-only to holders of the handle, while
            /// the tree writes it through the public setter.
            /// </summary>
            bool IKeyValuePair<TKey, TValue>.IsDeleted
            {
                get { return IsDeleted; }
            }

            #endregion
        }

        /// <summary>
        /// Enumerator over the whole tree, used by GetEnumerator, Clone and WriteXml; the shape of
        /// the non-generic Current depends on EnumeratorRetType.
        /// </summary>
        [Serializable]
        protected sealed class Enumerator : IDictionaryEnumerator<TKey, TValue>
        {
            /// <summary>
            /// Chooses what IEnumerator.Current returns: a DictionaryEntry, a KeyValuePair copy, or
            /// the node itself.
            /// </summary>
            public enum EnumeratorRetType { DictionaryEntry, KeyValuePair, IKeyValuePair };

            #region フィールド

            private RedBlackTree<TKey, TValue> _tree;
            /// <summary>
            /// Holds nodes whose left subtrees are being visited; null means not started or
            /// finished, which the Current getters use to reject reads.
            /// </summary>
            private Stack<RedBlackTreeNode> _stack;
            private RedBlackTreeNode _current;
            private EnumeratorRetType _type;
            /// <summary>
            /// Copy of the tree's _version at construction; MoveNext and Reset compare it to detect
            /// changes made since.
            /// </summary>
            private int _version;

            #endregion

            public Enumerator(RedBlackTree<TKey, TValue> tree, EnumeratorRetType type)
            {
                this._tree = tree;
                this._stack = null;
                this._current = null;
                this._type = type;
                this._version = tree._version;
            }

            #region IDictionaryEnumerator<TKey,TValue> メンバ

            public void Dispose()
            {
                // Unlike Reset, disposal does not check the version, so a loop that changed the
                // tree may still break out of its foreach.
                this._stack = null;
                this._current = null;
                this._tree = null;
                GC.SuppressFinalize(this);
            }

            #endregion

            #region IEnumerator<KeyValuePair<TKey,TValue>> メンバ

            public KeyValuePair<TKey, TValue> Current
            {
                // Builds a fresh KeyValuePair from the current node, so a later write to that
                // node's Value through the indexer is not reflected in a pair already read.
                get {
                    if (_stack == null)
                        throw new InvalidOperationException();
                    return new KeyValuePair<TKey, TValue>(_current.Key, _current.Value);
                }
            }

            #endregion

            #region IEnumerator メンバ

            /// <summary>
            /// Produces nodes in ascending key order. The first call pushes the root and its chain
            /// of left children; each call pops the smallest pending node and pushes its right
            /// child's left chain. Example: with root 2, left 1, right 3, the first call pushes 2
            /// and 1 and pops 1; the next pops 2 and pushes 3; the next pops 3; the fourth finds
            /// the stack empty and returns false.
            /// </summary>
            public bool MoveNext()
            {
                if (_version != _tree._version)
                    throw new InvalidOperationException();

                if (_stack == null) {
                    this._stack = new Stack<RedBlackTreeNode>();
                    for (RedBlackTreeNode node = _tree._root; node != null; node = node.Left)
                        this._stack.Push(node);
                }
                if (_stack.Count > 0) {
                    this._current = _stack.Pop();
                    for (RedBlackTreeNode node = _current.Right; node != null; node = node.Left)
                        this._stack.Push(node);
                }
                else
                    Reset();
                // When the stack runs dry Reset clears both fields, so this returns false and
                // Current then throws; a further MoveNext starts a new pass from the smallest key.
                return (_current != null);
            }

            /// <summary>
            /// Returns the enumerator to its not-started state; the next MoveNext rebuilds the
            /// stack from the tree's current root.
            /// </summary>
            public void Reset()
            {
                if (_version != _tree._version)
                    throw new InvalidOperationException();

                this._stack = null;
                this._current = null;
            }

            /// <summary>
            /// The shape is fixed at construction: GetEnumerator asks for KeyValuePair, while Clone
            /// and WriteXml ask for the node itself.
            /// </summary>
            object IEnumerator.Current
            {
                get {
                    if (_stack == null)
                        throw new InvalidOperationException();

                    switch (_type) {
                        case EnumeratorRetType.DictionaryEntry:
                            return new DictionaryEntry(_current.Key, _current.Value);
                        case EnumeratorRetType.KeyValuePair:
                            return new KeyValuePair<TKey, TValue>(_current.Key, _current.Value);
                        case EnumeratorRetType.IKeyValuePair:
                            // The caller receives the tree's own node rather than a copy.
                            return _current;
                        default:
                            return null;
                    }
                }
            }

            bool IEnumerator.MoveNext()
            {
                return MoveNext();
            }

            void IEnumerator.Reset()
            {
                Reset();
            }

            #endregion

            #region IDictionaryEnumerator<TKey,TValue> メンバ

            /// <summary>
            /// Lets Clone and WriteXml read each pair without allocating a KeyValuePair.
            /// </summary>
            IKeyValuePair<TKey, TValue> IDictionaryEnumerator<TKey, TValue>.Entry
            {
                get {
                    if (_stack == null)
                        throw new InvalidOperationException();
                    return _current;
                }
            }

            TKey IDictionaryEnumerator<TKey, TValue>.Key
            {
                get {
                    if (_stack == null)
                        throw new InvalidOperationException();
                    return _current.Key;
                }
            }

            TValue IDictionaryEnumerator<TKey, TValue>.Value
            {
                get {
                    // Guards on _current instead of _stack; the two are null together before the
                    // first MoveNext and after the end, so the effect matches the other getters.
                    if (_current == null)
                        throw new InvalidOperationException();
                    return _current.Value;
                }
            }

            #endregion
        }

        #region フィールド

        /// <summary>
        /// Set once by Dispose; RaiseExceptionIfDisposed checks it at the top of most public
        /// members.
        /// </summary>
        protected bool _isDisposed;
        protected RedBlackTreeNode _root;
        /// <summary>
        /// Maintained by Add, RemoveNode and Clear rather than by walking the tree, so Count is
        /// constant time.
        /// </summary>
        protected int _count;
        /// <summary>
        /// Created on first access to Keys or Values and reused; both views read through this tree,
        /// so they show its current contents.
        /// </summary>
        protected KeyCollection _keys;
        protected ValueCollection _values;
        protected KeyComparer<TKey> _keyComparer;
        /// <summary>
        /// Bumped by Add, Remove and Clear before they change anything, and compared by every
        /// enumerator. The indexer setter does not bump it, so replacing a value during enumeration
        /// is allowed.
        /// </summary>
        protected int _version;

        #endregion

        #region インスタンス メソッド

        #region 初期化系

        /// <summary>
        /// Comparer&lt;TKey&gt;.Default orders keys by the comparison the key type itself provides.
        /// </summary>
        public RedBlackTree()
            : this(Comparer<TKey>.Default)
        {
        }

        public RedBlackTree(IComparer<TKey> comparer)
        {
            this._root = null;
            this._count = 0;
            this._keys = null;
            this._values = null;
            // Every search, insert and removal calls Compare on this wrapper.
            this._keyComparer = new KeyComparer<TKey>(comparer);
            this._version = 0;
        }

        /// <summary>
        /// Drops the root and cached views so the nodes become collectable; _count is left as it
        /// was, but Count throws once _isDisposed is set. A second call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (!_isDisposed) {
                _root = null;
                _keys = null;
                _values = null;
                _keyComparer = null;
                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        protected void RaiseExceptionIfDisposed()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(GetType().ToString());
        }

        #endregion

        #region IDictionary<TKey,TValue> 系

        /// <summary>
        /// The getter throws KeyNotFoundException for an absent key; the setter also throws rather
        /// than adding, so new keys must go through Add. Replacing a value leaves _version alone.
        /// </summary>
        public virtual TValue this[TKey key]
        {
            get {
                RaiseExceptionIfDisposed();

                RedBlackTreeNode node = FindNode(key);
                if (node == null)
                    throw new KeyNotFoundException();
                return node.Value;
            }
            set {
                RaiseExceptionIfDisposed();

                RedBlackTreeNode node = FindNode(key);
                if (node == null)
                    throw new KeyNotFoundException();
                node.Value = value;
            }
        }
        public virtual int Count
        {
            get {
                RaiseExceptionIfDisposed();

                return _count;
            }
        }
        public virtual ICollection<TKey> Keys
        {
            get {
                RaiseExceptionIfDisposed();

                if (_keys == null)
                    _keys = new KeyCollection(this);
                return _keys;
            }
        }
        public virtual ICollection<TValue> Values
        {
            get {
                RaiseExceptionIfDisposed();

                if (_values == null)
                    _values = new ValueCollection(this);
                return _values;
            }
        }
        /// <summary>
        /// Returns the KeyComparer wrapper, not the comparer object passed to the constructor.
        /// </summary>
        public virtual IComparer<TKey> KeyComparer
        {
            get {
                RaiseExceptionIfDisposed();

                return _keyComparer;
            }
        }
        public virtual bool IsReadOnly
        {
            get {
                RaiseExceptionIfDisposed();

                return false;
            }
        }

        /// <summary>
        /// 赤黒木に要素を追加します。
        /// </summary>
        /// <param name="key">追加するキー。</param>
        /// <param name="value">追加する値。</param>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        /// <exception cref="System.ArgumentNullException">keyがnullの場合。</exception>
        /// <exception cref="KeyConflictException">keyが既に木に存在する場合。</exception>
        public virtual IKeyValuePair<TKey, TValue> Add(TKey key, TValue value)
        {
            // Disposal is checked before the null-key test and before _version changes.
            RaiseExceptionIfDisposed();

            if (key == null) {
                // new StackFrame() describes the current method, so param[0] is Add's own first
                // parameter and the exception reports "key".
                StackFrame frame = new StackFrame();
                System.Reflection.MethodBase method = frame.GetMethod();
                System.Reflection.ParameterInfo[] param = method.GetParameters();

                throw new ArgumentNullException(param[0].Name);
            }

            // Bumped before insertion; if InsertNode throws KeyConflictException on a duplicate,
            // no link has changed yet but enumerators opened earlier are already invalid.
            ++_version;

            RedBlackTreeNode newNode = new RedBlackTreeNode(key, value);
            _root = InsertNode(_root, newNode);
            // A color flip at the top can leave the root red; forcing it black keeps the
            // root-black rule and adds one black node to every path equally.
            _root.Color = NodeColor.Black;
            // Grows only after InsertNode returns, so a duplicate leaves it unchanged.
            ++_count;

            // The returned handle is the tree's own node, not a copy.
            return newNode;
        }

        /// <summary>
        /// 赤黒木から要素を削除します。
        /// </summary>
        /// <param name="key">削除するノードのキー。</param>
        /// <returns>削除に成功した場合は true; それ以外の場合は false。ただし、木から指定したキーが存在しなかった場合も含みます。</returns>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        /// <exception cref="System.ArgumentNullException">keyがnullの場合。</exception>
        public virtual bool Remove(TKey key)
        {
            RaiseExceptionIfDisposed();

            if (key == null) {
                StackFrame frame = new StackFrame();
                System.Reflection.MethodBase method = frame.GetMethod();
                System.Reflection.ParameterInfo[] param = method.GetParameters();

                throw new ArgumentNullException(param[0].Name);
            }

            // An empty tree returns false without touching _version.
            if (_root == null)
                return false;

            // A missing key in a non-empty tree still bumps _version, because RemoveNode recolors
            // and rotates on its way down whether or not it finds the key.
            ++_version;
            return RemoveNode(key);
        }

        /// <summary>
        /// 赤黒木から要素を全て削除します。
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        public virtual void Clear()
        {
            RaiseExceptionIfDisposed();

            // Drops the whole tree at once; no node is flagged as deleted.
            ++_version;

            _root = null;
            _count = 0;
        }

        /// <summary>
        /// 指定したキーが赤黒木に存在するか調べます。
        /// </summary>
        /// <param name="key">存在を調べるキー。</param>
        /// <returns>存在すれば true; それ以外の場合は false。</returns>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        /// <exception cref="System.ArgumentNullException">keyがnullの場合。</exception>
        public virtual bool ContainsKey(TKey key)
        {
            RaiseExceptionIfDisposed();
            // FindNode throws ArgumentNullException for a null key, so this, TryGetValue, Find and
            // the indexer all share that check.
            return (FindNode(key) != null);
        }

        /// <summary>
        /// 赤黒木に格納されている全ての要素を返す列挙子を取得します。
        /// </summary>
        /// <returns>要素の列挙に使用する IEnumerator&lt;KeyValuePair&lt;TKey,TValue>> オブジェクト。</returns>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        public virtual IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            RaiseExceptionIfDisposed();
            return new Enumerator(this, Enumerator.EnumeratorRetType.KeyValuePair);
        }

        /// <summary>
        /// 指定したキーに対応する値を取得を試みます。
        /// </summary>
        /// <param name="key">値を取得するキー。</param>
        /// <param name="value">このメソッドから制御が戻ったときに、指定したキーに対応する値が格納されます。</param>
        /// <returns>指定したキーを持つ要素が赤黒木に存在すれば true; それ以外の場合は false。</returns>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        public virtual bool TryGetValue(TKey key, out TValue value)
        {
            RaiseExceptionIfDisposed();

            RedBlackTreeNode node = FindNode(key);
            if (node == null) {
                // default(TValue) is the out value for an absent key.
                value = default(TValue);
                return false;
            }

            value = node.Value;
            return true;
        }

        /// <summary>
        /// 指定したキーに対応する値を探索して取得を試みます。
        /// </summary>
        /// <param name="key">値を取得するキー。</param>
        /// <returns>指定したキーにヒットする要素が存在しなければ null; それ以外の場合はキーにヒットした要素。</returns>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        public virtual IKeyValuePair<TKey, TValue> Find(TKey key)
        {
            RaiseExceptionIfDisposed();
            // Returns null for an absent key, otherwise the live node.
            return FindNode(key);
        }

        /// <summary>
        /// 二分探索木の複製を返します。
        /// </summary>
        /// <returns>浅い複製の赤黒木。</returns>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        public virtual RedBlackTree<TKey, TValue> Clone()
        {
            RaiseExceptionIfDisposed();

            // The copy uses the same comparer and new nodes, but values are the same references,
            // so reference-type values are shared.
            RedBlackTree<TKey, TValue> tree = new RedBlackTree<TKey, TValue>(_keyComparer.IComparer);

            IDictionaryEnumerator<TKey, TValue> enumerator = new Enumerator(this, Enumerator.EnumeratorRetType.IKeyValuePair);
            // Adding in ascending order reuses the ordinary insertion and rebalancing, so the copy
            // holds the same pairs but its shape may differ from the source's.
            while (enumerator.MoveNext()) {
                IKeyValuePair<TKey, TValue> entry = enumerator.Entry;
                tree.Add(entry.Key, entry.Value);
            }
            return tree;
        }

        /// <summary>
        /// 読み取り専用のラッパーを返します。
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">オブジェクトが解放されている場合。</exception>
        public virtual ReadOnlyDictionary<TKey, TValue> AsReadOnly()
        {
            RaiseExceptionIfDisposed();
            return new ReadOnlyDictionary<TKey, TValue>(this);
        }

        #endregion

        #region ヘルパー メソッド

        /// <summary>
        /// 配列への変換メソッドの入力チェックを行います。
        /// </summary>
        protected void CopyToArrayCheck(Array array, int index)
        {
            // Each StackFrame here describes CopyToArrayCheck itself, so the reported parameter
            // names are "array" and "index" rather than the caller's.
            if (array == null) {
                StackFrame frame = new StackFrame();
                System.Reflection.MethodBase method = frame.GetMethod();
                System.Reflection.ParameterInfo[] param = method.GetParameters();

                throw new ArgumentNullException(param[0].Name);
            }
            // Multidimensional arrays are refused before the index checks.
            if (array.Rank != 1) {
                StackFrame frame = new StackFrame();
                System.Reflection.MethodBase method = frame.GetMethod();
                System.Reflection.ParameterInfo[] param = method.GetParameters();

                throw new ArgumentInvalidTypeException(param[0].Name);
            }
            // index may equal Length, which then passes only for an empty tree because of the size
            // check below.
            if ((index < 0) || (index > (array.GetLowerBound(0) + array.Length))) {
                StackFrame frame = new StackFrame();
                System.Reflection.MethodBase method = frame.GetMethod();
                System.Reflection.ParameterInfo[] param = method.GetParameters();

                throw new ArgumentOutOfRangeException(param[1].Name);
            }
            // Needs room for every pair from index onward: with Length 5 and index 3 only 2 slots
            // remain, so a tree of 3 throws ArgumentSmallOfSizeException.
            if (array.Length - index < _count) {
                StackFrame frame = new StackFrame();
                System.Reflection.MethodBase method = frame.GetMethod();
                System.Reflection.ParameterInfo[] param = method.GetParameters();

                throw new ArgumentSmallOfSizeException(param[0].Name);
            }
        }

        #endregion

        /// <summary>
        /// ノードを挿入します。
        /// </summary>
        /// <param name="rootNode">操作を行っているサブツリーの根。</param>
        /// <param name="newNode">挿入するノード。</param>
        private RedBlackTreeNode InsertNode(RedBlackTreeNode rootNode, RedBlackTreeNode newNode)
        {
            // Recursion bottoms out at an empty link, where the new red node is placed; each level
            // above then checks its child on the descent side for a red-red pair and returns the
            // possibly new subtree root for its parent to relink.
            if (rootNode == null)
                rootNode = newNode;
            else {
                // Equal keys reach the else branch and throw before any ancestor relinks its
                // child, so a duplicate leaves the tree's links unchanged.
                if (_keyComparer.Compare(newNode.Key, rootNode.Key) != 0) {
                    // true means the new key is larger and goes right.
                    bool direction = (_keyComparer.Compare(rootNode.Key, newNode.Key) < 0);

                    rootNode[direction] = InsertNode(rootNode[direction], newNode);

                    // Only the side just descended can have become red-red, so the checks look
                    // only there.
                    if (IsRed(rootNode[direction])) {
                        if (IsRed(rootNode[!direction])) {
                            // Both children red: color flip. The subtree's black height is
                            // unchanged and the red moves up to rootNode, where the level above
                            // repeats these checks; Add then blackens the overall root.
                            rootNode.Color = NodeColor.Red;
                            rootNode.Left.Color = NodeColor.Black;
                            rootNode.Right.Color = NodeColor.Black;
                        }
                        else {
                            // Sibling black: a red outer grandchild (same side twice) is fixed by
                            // one rotation toward the other side, a red inner one by a double
                            // rotation. Example: inserting 1, 2, 3 in order gives 1 with right
                            // child 2 and its right child 3; at 1 the outer case holds,
                            // SingleRotation(1, false) lifts 2, and the result is black 2 with red
                            // children 1 and 3.
                            if (IsRed(rootNode[direction][direction]))
                                rootNode = SingleRotation(rootNode, !direction);
                            else if (IsRed(rootNode[direction][!direction]))
                                rootNode = DoubleRotation(rootNode, !direction);
                        }
                    }
                }
                else
                    throw new KeyConflictException();
            }
            return rootNode;
        }

        /// <summary>
        /// ノードを削除します。
        /// </summary>
        /// <param name="key">ノードのキー。</param>
        private bool RemoveNode(TKey key)
        {
            // head is a sentinel whose Right is the real root, so a rotation at the root can be
            // stored through parent[last] like any other child; its key is never compared.
            RedBlackTreeNode head = new RedBlackTreeNode(default(TKey), default(TValue));
            RedBlackTreeNode node = head;
            RedBlackTreeNode parent = null, grandParent = null, foundNode = null;
            // Starts true so the first step follows head.Right into the root.
            bool direction = true;

            head.Right = _root;

            // One pass to the bottom: the walk continues after a match, because the node finally
            // unlinked is the last one reached, whose link on the side the walk would take next is
            // null.
            while (node[direction] != null) {
                bool last = direction;

                grandParent = parent;
                parent = node;
                node = node[direction];
                int cmpRet = _keyComparer.Compare(node.Key, key);
                // true means the current key is smaller than the target and the walk goes right;
                // on a match it goes left, so it ends at the largest key below the match, or at
                // the match itself when it has no left child.
                direction = (cmpRet < 0);

                if (cmpRet == 0)
                    foundNode = node;

                // Before stepping down, make sure node or the child it will enter is red, so
                // unlinking a black node at the bottom never shortens one black path.
                if (IsBlack(node) && IsBlack(node[direction])) {
                    // Red child on the far side: rotate it up above node, which turns node red;
                    // parent then points at the rotated-up child.
                    if (IsRed(node[!direction]))
                        parent = parent[last] = SingleRotation(node, direction);
                    else if (IsBlack(node[direction])) {
                        // The sibling is the parent's other child; last, the side taken into node,
                        // picks it.
                        RedBlackTreeNode sibling = parent[!last];
                        if (sibling != null) {
                            // Sibling with two black children: flip colors so node and sibling
                            // turn red and parent black.
                            if (IsBlack(sibling.Left) && IsBlack(sibling.Right)) {
                                parent.Color = NodeColor.Black;
                                sibling.Color = NodeColor.Red;
                                node.Color = NodeColor.Red;
                            }
                            else {
                                // Otherwise the sibling has a red child: rotate around parent,
                                // with a double rotation when that red child faces node;
                                // parentDirection records which link of grandParent to overwrite.
                                bool parentDirection = (grandParent.Right == parent);
                                if (IsRed(sibling[last]))
                                    grandParent[parentDirection] = DoubleRotation(parent, last);
                                else if (IsRed(sibling[!last]))
                                    grandParent[parentDirection] = SingleRotation(parent, last);
                                // The rotated-up subtree root turns red and its two children
                                // black, and node is red, so the step down may proceed.
                                node.Color = grandParent[parentDirection].Color = NodeColor.Red;
                                grandParent[parentDirection].Left.Color = NodeColor.Black;
                                grandParent[parentDirection].Right.Color = NodeColor.Black;
                            }
                        }
                    }
                }
            }
            // The matched node is flagged, then takes the key and value of the last node reached,
            // and that last node is spliced out. Example: for black 5 with red children 3 and 8,
            // removing 5 matches at the root, steps left to 3, finds 3.Right null and stops; 5's
            // node now holds 3, and 3's node is unlinked.
            if (foundNode != null) {
                foundNode.IsDeleted = true;
                foundNode.Key = node.Key;
                foundNode.Value = node.Value;
                // parent.Right == node picks which link of parent points at node; node.Left ==
                // null picks the right child when the left is empty, otherwise the left.
                parent[(parent.Right == node)] = node[(node.Left == null)];
            }
            // Rotations at the top may have replaced head.Right, so the root is reread from the
            // sentinel and forced black.
            _root = head.Right;
            if (_root != null)
                _root.Color = NodeColor.Black;

            // _count drops only when a matching node was found.
            if (foundNode != null) {
                --_count;
                return true;
            }
            return false;
        }

        /// <summary>
        /// ノードの回転を行います。
        /// </summary>
        /// <param name="node">対象のノード。</param>
        /// <param name="direction">回転方向。</param>
        private RedBlackTreeNode SingleRotation(RedBlackTreeNode node, bool direction)
        {
            // Lifts the child on the !direction side and moves node down to the direction side,
            // handing the child's inner subtree to node. The lifted node becomes black and node
            // red, which both callers rely on.
            RedBlackTreeNode tmp = node[!direction];
            node[!direction] = tmp[direction];
            tmp[direction] = node;
            node.Color = NodeColor.Red;
            tmp.Color = NodeColor.Black;
            return tmp;
        }

        /// <summary>
        /// ノードの２重回転を行います。
        /// </summary>
        /// <param name="node">対象のノード。</param>
        /// <param name="direction">回転方向。</param>
        private RedBlackTreeNode DoubleRotation(RedBlackTreeNode node, bool direction)
        {
            // First rotates node's child so a zig-zag becomes a straight line, then rotates that
            // line's top up over node.
            node[!direction] = SingleRotation(node[!direction], !direction);
            return SingleRotation(node, direction);
        }

        /// <summary>
        /// A null link counts as black in both helpers, matching the red-black rule for empty
        /// leaves.
        /// </summary>
        private bool IsRed(RedBlackTreeNode node)
        {
            return ((node != null) && (node.Color == NodeColor.Red));
        }

        private bool IsBlack(RedBlackTreeNode node)
        {
            return ((node == null) || (node.Color == NodeColor.Black));
        }

        /// <summary>
        /// 指定したキーを持つノードを探索します。
        /// </summary>
        /// <param name="key">探索するキー。</param>
        /// <returns>指定したキーを持つノード。</returns>
        private RedBlackTreeNode FindNode(TKey key)
        {
            // StackFrame reports FindNode's own parameter, so public callers see "key".
            if (key == null) {
                StackFrame frame = new StackFrame();
                System.Reflection.MethodBase method = frame.GetMethod();
                System.Reflection.ParameterInfo[] param = method.GetParameters();

                throw new ArgumentNullException(param[0].Name);
            }

            RedBlackTreeNode node = _root;
            if (_root != null) {
                while (node != null) {
                    // Compares the target to the node, so a smaller target goes left; the loop
                    // exits with the match or with null once it falls off a leaf.
                    int ret = _keyComparer.Compare(key, node.Key);
                    if (ret == 0)
                        break;
                    else if (ret < 0)
                        node = node.Left;
                    else
                        node = node.Right;
                }
            }

            return node;
        }

        #endregion

        #region ICloneable メンバ

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region IXmlSerializable メンバ

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the layout WriteXml produces: a KeyComparer element, then Item elements each
        /// holding a Key and a Value element. Items go through Add, so they join whatever the tree
        /// already holds and a repeated key throws KeyConflictException; an empty wrapper element
        /// reads nothing.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            if (!reader.IsEmptyElement) {
                XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
                XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

                // Steps past the wrapper element's start tag to its first child.
                reader.Read();
                reader.ReadStartElement("KeyComparer");
                XmlSerializer comparerSerializer = new XmlSerializer(typeof(KeyComparer<TKey>));
                // Replaces the comparer before any items are added, so incoming keys are ordered
                // by the deserialized comparer.
                _keyComparer = comparerSerializer.Deserialize(reader) as KeyComparer<TKey>;
                reader.ReadEndElement();

                reader.MoveToContent();
                // MoveToContent skips whitespace so the loop stops at the wrapper's end tag.
                while (reader.NodeType != XmlNodeType.EndElement) {
                    reader.ReadStartElement("Item");

                    reader.ReadStartElement("Key");
                    TKey key = (TKey)keySerializer.Deserialize(reader);
                    reader.ReadEndElement();

                    reader.ReadStartElement("Value");
                    TValue value = (TValue)valueSerializer.Deserialize(reader);
                    reader.ReadEndElement();

                    Add(key, value);

                    reader.ReadEndElement();

                    reader.MoveToContent();
                }
                // Consumes the wrapper's end tag so the reader sits after this element.
                reader.ReadEndElement();
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // The comparer is written first because ReadXml must restore it before inserting keys;
            // items follow in ascending key order.
            RaiseExceptionIfDisposed();

            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            writer.WriteStartElement("KeyComparer");
            XmlSerializer comparerSerializer = new XmlSerializer(typeof(KeyComparer<TKey>));
            comparerSerializer.Serialize(writer, _keyComparer);
            writer.WriteEndElement();

            IDictionaryEnumerator<TKey, TValue> enumerator = new Enumerator(this, Enumerator.EnumeratorRetType.IKeyValuePair);
            while (enumerator.MoveNext()) {
                IKeyValuePair<TKey, TValue> entry = enumerator.Entry;

                writer.WriteStartElement("Item");

                writer.WriteStartElement("Key");
                keySerializer.Serialize(writer, entry.Key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                valueSerializer.Serialize(writer, entry.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> メンバ

        /// <summary>
        /// The dictionary interface's void Add discards the returned node.
        /// </summary>
        void IDictionary<TKey, TValue>.Add(TKey key, TValue value)
        {
            Add(key, value);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Like Contains, a pair is removed only when its value is equal too.
            if (!((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item))
                return false;
            return Remove(item.Key);
        }

        /// <summary>
        /// The key must be present and the value equal under
        /// EqualityComparer&lt;TValue&gt;.Default.
        /// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            RaiseExceptionIfDisposed();

            RedBlackTreeNode node = FindNode(item.Key);
            if (node != null)
                return EqualityComparer<TValue>.Default.Equals(item.Value, node.Value);
            return false;
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int index)
        {
            RaiseExceptionIfDisposed();
            // CopyToArrayCheck rejects null, multidimensional, out-of-range and too-small targets
            // before anything is written.
            CopyToArrayCheck(array, index);

            // Fills from index in ascending key order.
            foreach (KeyValuePair<TKey, TValue> entry in this) {
                array[index++] = entry;
            }
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> メンバ

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// キーを列挙するコレクションクラスです。
        /// </summary>
        [Serializable]
        [DebuggerDisplay("Count = {Count}")]
        [ComVisible(false)]
        public sealed class KeyCollection : ICollection<TKey>, IEnumerable<TKey>, ICollection, IDisposable
        {
            #region フィールド

            private RedBlackTree<TKey, TValue> _tree;

            #endregion

            public KeyCollection(RedBlackTree<TKey, TValue> tree)
            {
                this._tree = tree;
            }

            #region ICollection<TKey> メンバ

            /// <summary>
            /// Detaches this view from the tree; the tree itself is not disposed.
            /// </summary>
            public void Dispose()
            {
                this._tree = null;
                GC.SuppressFinalize(this);
            }

            public int Count
            {
                get { return _tree.Count; }
            }

            public void CopyTo(TKey[] array, int index)
            {
                _tree.CopyToArrayCheck(array, index);

                foreach (KeyValuePair<TKey, TValue> entry in _tree) {
                    array[index++] = entry.Key;
                }
            }

            /// <summary>
            /// Path for object[] targets: a covariant array, such as a string[] seen as object[],
            /// can still reject a TKey element, and that ArrayTypeMismatchException becomes
            /// ArgumentInvalidTypeException naming this method's first parameter.
            /// </summary>
            void CopyTo(object[] array, int index)
            {
                _tree.CopyToArrayCheck(array, index);

                try {
                    foreach (KeyValuePair<TKey, TValue> entry in _tree) {
                        array[index++] = entry.Key;
                    }
                }
                catch (ArrayTypeMismatchException) {
                    throw new ArgumentInvalidTypeException(new StackFrame().GetMethod().GetParameters()[0].Name);
                }
            }

            /// <summary>
            /// The view is read-only: Add, Remove and Clear throw NotSupportedException, and
            /// changes go through the tree.
            /// </summary>
            bool ICollection<TKey>.IsReadOnly
            {
                get { return true; }
            }

            [Obsolete("サポートされていない呼び出しです。")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            void ICollection<TKey>.Add(TKey item)
            {
                throw new NotSupportedException();
            }

            [Obsolete("サポートされていない呼び出しです。")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            bool ICollection<TKey>.Remove(TKey item)
            {
                throw new NotSupportedException();
            }

            [Obsolete("サポートされていない呼び出しです。")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            void ICollection<TKey>.Clear()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Uses the tree's key search, so this is a walk down one path rather than a scan.
            /// </summary>
            bool ICollection<TKey>.Contains(TKey item)
            {
                return _tree.ContainsKey(item);
            }

            #endregion

            #region ICollection メンバ

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { return (_tree as ICollection).SyncRoot; }
            }

            /// <summary>
            /// TKey[] is tried first, then any object[]; anything else, such as an array of an
            /// unrelated value type, throws ArgumentInvalidTypeException.
            /// </summary>
            void ICollection.CopyTo(Array array, int index)
            {
                _tree.CopyToArrayCheck(array, index);

                if (array is TKey[])
                    CopyTo(array as TKey[], index);
                else if (array is object[])
                    CopyTo(array as object[], index);
                else
                    throw new ArgumentInvalidTypeException(new StackFrame().GetMethod().GetParameters()[0].Name);
            }

            #endregion

            #region IEnumerable<TKey> メンバ

            /// <summary>
            /// Uses the struct enumerator, which yields only keys.
            /// </summary>
            IEnumerator<TKey> IEnumerable<TKey>.GetEnumerator()
            {
                return new Enumerator(_tree);
            }

            #endregion

            #region IEnumerable メンバ

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new Enumerator(_tree);
            }

            #endregion

            /// <summary>
            /// コレクションの要素をキーで反復処理する列挙子を表します。
            /// </summary>
            [Serializable]
            [DebuggerDisplay("Current = {Current}")]
            [ComVisible(false)]
            public struct Enumerator : IEnumerator<TKey>
            {
                #region フィールド

                /// <summary>
                /// Same in-order stack walk and version check as the tree enumerator, reading Key
                /// from each node. Because this is a struct, a copy shares the Stack object with
                /// the original but keeps its own _current.
                /// </summary>
                private RedBlackTree<TKey, TValue> _tree;
                private Stack<RedBlackTreeNode> _stack;
                private RedBlackTreeNode _current;
                private int _version;

                #endregion

                public Enumerator(RedBlackTree<TKey, TValue> tree)
                {
                    this._tree = tree;
                    this._stack = null;
                    this._current = null;
                    this._version = tree._version;
                }

                #region [implicit] IDisposable メンバ

                public void Dispose()
                {
                    this._stack = null;
                    this._current = null;
                    this._tree = null;
                    GC.SuppressFinalize(this);
                }

                #endregion

                #region [implicit] IEnumerator<TKey> メンバ

                /// <summary>
                /// Throws before the first MoveNext and after the walk ends, when _stack is null.
                /// </summary>
                public TKey Current
                {
                    get {
                        if (_stack == null)
                            throw new InvalidOperationException();
                        return _current.Key;
                    }
                }

                #endregion

                /// <summary>
                /// Pops the next smallest node and pushes its right child's left chain; on an empty
                /// stack it resets and returns false, and calling again restarts from the smallest
                /// key.
                /// </summary>
                public bool MoveNext()
                {
                    if (_version != _tree._version)
                        throw new InvalidOperationException();

                    if (_stack == null) {
                        this._stack = new Stack<RedBlackTreeNode>();
                        for (RedBlackTreeNode node = _tree._root; node != null; node = node.Left)
                            this._stack.Push(node);
                    }
                    if (_stack.Count > 0) {
                        this._current = _stack.Pop();
                        for (RedBlackTreeNode node = _current.Right; node != null; node = node.Left)
                            this._stack.Push(node);
                    }
                    else
                        Reset();
                    return (_current != null);
                }

                public void Reset()
                {
                    if (_version != _tree._version)
                        throw new InvalidOperationException();

                    this._stack = null;
                    this._current = null;
                }

                #region [implicit] IEnumerator メンバ

                /// <summary>
                /// Boxes the key from the typed Current, so it throws in the same states.
                /// </summary>
                object System.Collections.IEnumerator.Current
                {
                    get { return Current; }
                }

                #endregion
            }
        }

        /// <summary>
        /// 値で反復処理するコレクションクラスを表します。
        /// </summary>
        [Serializable]
        [DebuggerDisplay("Count = {Count}")]
        [ComVisible(false)]
        public sealed class ValueCollection : ICollection<TValue>, IEnumerable<TValue>, ICollection, IEnumerable
        {
            #region フィールド

            /// <summary>
            /// Same live-view pattern as KeyCollection, yielding values in ascending key order.
            /// </summary>
            private RedBlackTree<TKey, TValue> _tree;

            #endregion

            public ValueCollection(RedBlackTree<TKey, TValue> tree)
            {
                this._tree = tree;
            }

            #region ICollection<TValue> メンバ

            public void Dispose()
            {
                this._tree = null;
                GC.SuppressFinalize(this);
            }

            public int Count
            {
                get { return _tree.Count; }
            }

            /// <summary>
            /// Values are written in the order of their keys, not sorted by value.
            /// </summary>
            public void CopyTo(TValue[] array, int index)
            {
                _tree.CopyToArrayCheck(array, index);

                foreach (KeyValuePair<TKey, TValue> entry in _tree) {
                    array[index++] = entry.Value;
                }
            }

            /// <summary>
            /// Turns a covariant-array store failure into ArgumentInvalidTypeException, as the key
            /// view does.
            /// </summary>
            void CopyTo(object[] array, int index)
            {
                _tree.CopyToArrayCheck(array, index);

                try {
                    foreach (KeyValuePair<TKey, TValue> entry in _tree) {
                        array[index++] = entry.Value;
                    }
                }
                catch (ArrayTypeMismatchException) {
                    throw new ArgumentInvalidTypeException(new StackFrame().GetMethod().GetParameters()[0].Name);
                }
            }

            /// <summary>
            /// Read-only view; the mutation members throw NotSupportedException.
            /// </summary>
            bool ICollection<TValue>.IsReadOnly
            {
                get { return true; }
            }

            [Obsolete("サポートされていない呼び出しです。")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            void ICollection<TValue>.Add(TValue item)
            {
                throw new NotSupportedException();
            }

            [Obsolete("サポートされていない呼び出しです。")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            bool ICollection<TValue>.Remove(TValue item)
            {
                throw new NotSupportedException();
            }

            [Obsolete("サポートされていない呼び出しです。")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            void ICollection<TValue>.Clear()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Delegates to the tree's ContainsValue; values are not ordered in the tree, so the
            /// key search cannot be used here.
            /// </summary>
            [Obsolete("このメソッドは線型探索を使用しているため処理コストが高くなる傾向があります。")]
            bool ICollection<TValue>.Contains(TValue item)
            {
                return _tree.ContainsValue(item);
            }

            #endregion

            #region ICollection メンバ

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }

            object ICollection.SyncRoot
            {
                get { return (_tree as ICollection).SyncRoot; }
            }

            /// <summary>
            /// Same dispatch as the key view: TValue[] first, then object[], otherwise
            /// ArgumentInvalidTypeException.
            /// </summary>
            void ICollection.CopyTo(Array array, int index)
            {
                _tree.CopyToArrayCheck(array, index);

                if (array is TValue[])
                    CopyTo(array as TValue[], index);
                else if (array is object[])
                    CopyTo(array as object[], index);
                else
                    throw new ArgumentInvalidTypeException(new StackFrame().GetMethod().GetParameters()[0].Name);
            }

            #endregion

            #region IEnumerable<TValue> メンバ

            IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
            {
                return new Enumerator(_tree);
            }

            #endregion

            #region IEnumerable メンバ

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new Enumerator(_tree);
            }

            #endregion

            /// <summary>
            /// コレクションの要素を値で反復処理する列挙子を表します。
            /// </summary>
            [Serializable]
            [DebuggerDisplay("Current = {Current}")]
            [ComVisible(false)]
            public struct Enumerator : IEnumerator<TValue>
            {
                #region フィールド

                /// <summary>
                /// Same walk as the key enumerator, reading Value from each node; _version guards
                /// against changes to the tree mid-walk.
                /// </summary>
                private RedBlackTree<TKey, TValue> _tree;
                private Stack<RedBlackTreeNode> _stack;
                private RedBlackTreeNode _current;
                private int _version;

                #endregion

                public Enumerator(RedBlackTree<TKey, TValue> tree)
                {
                    this._tree = tree;
                    this._stack = null;
                    this._current = null;
                    this._version = tree._version;
                }

                #region [implicit] IDisposable メンバ

                public void Dispose()
                {
                    this._stack = null;
                    this._current = null;
                    this._tree = null;
                    GC.SuppressFinalize(this);
                }

                #endregion

                #region [implicit] IEnumerator<TValue> メンバ

                /// <summary>
                /// Throws before the first MoveNext and after the end, when _stack is null.
                /// </summary>
                public TValue Current
                {
                    get {
                        if (_stack == null)
                            throw new InvalidOperationException();
                        return _current.Value;
                    }
                }

                #endregion

                /// <summary>
                /// Yields nodes in ascending key order; an exhausted walk resets itself, so the
                /// next call starts over.
                /// </summary>
                public bool MoveNext()
                {
                    if (_version != _tree._version)
                        throw new InvalidOperationException();

                    if (_stack == null) {
                        this._stack = new Stack<RedBlackTreeNode>();
                        for (RedBlackTreeNode node = _tree._root; node != null; node = node.Left)
                            this._stack.Push(node);
                    }
                    if (_stack.Count > 0) {
                        this._current = _stack.Pop();
                        for (RedBlackTreeNode node = _current.Right; node != null; node = node.Left)
                            this._stack.Push(node);
                    }
                    else
                        Reset();
                    return (_current != null);
                }

                /// <summary>
                /// Throws InvalidOperationException if the tree changed since construction, like
                /// MoveNext.
                /// </summary>
                public void Reset()
                {
                    if (_version != _tree._version)
                        throw new InvalidOperationException();

                    this._stack = null;
                    this._current = null;
                }

                #region [implicit] IEnumerator メンバ

                /// <summary>
                /// Boxes the value from the typed Current.
                /// </summary>
                object IEnumerator.Current
                {
                    get { return Current; }
                }

                #endregion
            }
        }
    }
}
