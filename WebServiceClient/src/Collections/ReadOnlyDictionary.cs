/*
 * Wraps any IDictionary<TKey, TValue> so callers can read it through both the generic and the
 * non-generic dictionary interfaces but cannot change it through the wrapper. Every read member
 * forwards to the one wrapped dictionary, which is kept by reference, so changes later made
 * through the original object show through the wrapper. Every member that would add, remove, clear
 * or assign throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace WebServiceClient.Collections {
  [
  ComVisible(false),
  DebuggerDisplay("Count = {Count}")
  ]
  public class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary {
    /// <summary>
    /// The wrapped dictionary, shared rather than copied; the constructor rejects null, so it is
    /// set for the life of the wrapper.
    /// </summary>
    protected readonly IDictionary<TKey, TValue> _dictionary;
    #region Constructor
    public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) {
      if (dictionary == null) {
        // The parameter name is read from the current stack frame's method, its first parameter,
        // instead of being written as a literal.
        throw new ArgumentNullException(new StackFrame().GetMethod().GetParameters()[0].Name);
      }
      this._dictionary = dictionary;
    }
    #endregion
    #region IDictionary<TKey, TValue>メンバ
    /// <summary>
    /// Mutating members are still needed to satisfy the interface, so they exist but refuse the
    /// call; EditorBrowsable Never hides them from IntelliSense.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    void IDictionary<TKey, TValue>.Add(TKey key, TValue value) {
      throw new NotSupportedException();
    }
    public virtual bool ContainsKey(TKey key) {
      return this._dictionary.ContainsKey(key);
    }
    public virtual ICollection<TKey> Keys {
      get {
        return this._dictionary.Keys;
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    bool IDictionary<TKey, TValue>.Remove(TKey key) {
      throw new NotSupportedException();
    }
    public virtual bool TryGetValue(TKey key, out TValue value) {
      return this._dictionary.TryGetValue(key, out value);
    }
    public virtual ICollection<TValue> Values {
      get {
        return this._dictionary.Values;
      }
    }
    /// <summary>
    /// Only reading is allowed: the setter stays public because the interface requires it, so
    /// assignment compiles but fails at run time with NotSupportedException.
    /// </summary>
    public virtual TValue this[TKey key] {
      get {
        return this._dictionary[key];
      }
      [EditorBrowsable(EditorBrowsableState.Never)]
      set {
        throw new NotSupportedException();
      }
    }
    /// <summary>
    /// Validates an untyped key before it is used as TKey: null gives ArgumentNullException, an
    /// object of another type gives ArgumentInvalidTypeException, and anything else is cast
    /// unchanged.
    /// </summary>
    protected TKey ConvertToKeyType(object key) {
      if (key == null) {
        throw new ArgumentNullException(new StackFrame().GetMethod().GetParameters()[0].Name);
      }
      if (!(key is TKey)) {
        throw new ArgumentInvalidTypeException(new StackFrame().GetMethod().GetParameters()[0].Name);
      }
      return (TKey)key;
    }
    /// <summary>
    /// Null is accepted only when TValue is not a value type and then becomes default(TValue),
    /// which is null there; for a value type such as int it is rejected. A non-null object must
    /// already be a TValue, since no conversion is tried, so a boxed long 5 is refused when TValue
    /// is int.
    /// </summary>
    protected TValue ConvertToValueType(object value) {
      if (value == null) {
        if (typeof(ValueType).IsAssignableFrom(typeof(TValue))) {
          throw new ArgumentInvalidTypeException(new StackFrame().GetMethod().GetParameters()[0].Name);
        }
        else {
          return default(TValue);
        }
      }
      if (!(value is TValue)) {
        throw new ArgumentInvalidTypeException(new StackFrame().GetMethod().GetParameters()[0].Name);
      }
      return (TValue)value;
    }
    #endregion
    #region IDictionaryメンバ
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    void IDictionary.Add(object key, object value) {
      throw new NotSupportedException();
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    void IDictionary.Clear() {
      throw new NotSupportedException();
    }
    /// <summary>
    /// The non-generic members cast the wrapped dictionary to IDictionary or ICollection, so they
    /// need an object that implements those too, as Dictionary&lt;TKey, TValue&gt; does; otherwise
    /// the as-cast yields null.
    /// </summary>
    bool IDictionary.Contains(object key) {
      return (this._dictionary as IDictionary).Contains(key);
    }
    /// <summary>
    /// Yields DictionaryEntry items, unlike IEnumerable.GetEnumerator further down, which yields
    /// KeyValuePair items.
    /// </summary>
    IDictionaryEnumerator IDictionary.GetEnumerator() {
      return (this._dictionary as IDictionary).GetEnumerator();
    }
    /// <summary>
    /// Reported as fixed size, like IsReadOnly further down, regardless of the wrapped dictionary,
    /// because the wrapper refuses every change.
    /// </summary>
    bool IDictionary.IsFixedSize {
      get {
        return true;
      }
    }
    ICollection IDictionary.Keys {
      get {
        return (this._dictionary as IDictionary).Keys;
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    void IDictionary.Remove(object key) {
      throw new NotSupportedException();
    }
    ICollection IDictionary.Values {
      get {
        return (this._dictionary as IDictionary).Values;
      }
    }
    [Obsolete("サポートされていない呼び出しです。", true)]
    object IDictionary.this[object key] {
      get {
        // An absent key, or a key of another type, gives null as IDictionary requires.
        TValue value;
        // The type test runs first so ConvertToKeyType never sees a wrong type; a null key passes
        // that test and reaches ConvertToKeyType, which throws ArgumentNullException.
        if ((key != null && !(key is TKey)) || !this._dictionary.TryGetValue(this.ConvertToKeyType(key), out value)) {
          return null;
        }
        return value;
      }
      [EditorBrowsable(EditorBrowsableState.Never)]
      set {
        throw new NotSupportedException();
      }
    }
    #endregion
    #region ICollection<KeyValuePair<TKey, TValue>>メンバ
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) {
      throw new NotSupportedException();
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    void ICollection<KeyValuePair<TKey, TValue>>.Clear() {
      throw new NotSupportedException();
    }
    bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) {
      return this._dictionary.Contains(item);
    }
    void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int index) {
      this._dictionary.CopyTo(array, index);
    }
    public virtual int Count {
      get {
        return this._dictionary.Count;
      }
    }
    public virtual bool IsReadOnly {
      get {
        return true;
      }
    }
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("サポートされていない呼び出しです。", true)]
    bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) {
      throw new NotSupportedException();
    }
    object ICollection.SyncRoot {
      get {
        return (this._dictionary as ICollection).SyncRoot;
      }
    }
    bool ICollection.IsSynchronized {
      get {
        return (this._dictionary as ICollection).IsSynchronized;
      }
    }
    void ICollection.CopyTo(Array array, int index) {
      (this._dictionary as ICollection).CopyTo(array, index);
    }
    #endregion
    #region IEnumerable<KeyValuePair<TKey, TValue>>メンバ
    IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator() {
      return this._dictionary.GetEnumerator();
    }
    #endregion
    #region IEnumerableメンバ
    /// <summary>
    /// Returns the generic enumerator, so non-generic enumeration sees boxed KeyValuePair&lt;TKey,
    /// TValue&gt; items, not DictionaryEntry.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() {
      return this._dictionary.GetEnumerator();
    }
    #endregion
  }
}
