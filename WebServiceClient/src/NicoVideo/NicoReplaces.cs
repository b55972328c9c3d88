/*
 * Keeps a video's replacement words in an ordered dictionary whose key is each entry's search
 * text. Only code in the same assembly can add entries. COM clients use INicoReplaces and
 * INicoReplace, where FindValue takes the place of a lookup by string. Each NicoReplace is a
 * search/replace pair fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace WebServiceClient.NicoVideo {
  /// <summary>
  /// COM-visible, ordered set of the uploader's replacement words (getflv ng_up), keyed by the
  /// searched text, readable by position or by that text.
  /// </summary>
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(INicoReplaces)),
  DebuggerDisplay("Count = {Count}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class NicoReplaces : INicoReplaces, IEnumerable<KeyValuePair<string, NicoReplace>> {
    protected Collections.OrderedDictionary<string, NicoReplace> _replaces;
    #region Constructor
    public NicoReplaces() {
      this._replaces = new Collections.OrderedDictionary<string, NicoReplace>();
    }
    #endregion
    #region Property
    /// <summary>
    /// The int indexer reads by position, not by key; use ContainsKey and FindValue to find an
    /// entry by its search text.
    /// </summary>
    public NicoReplace this[int index] {
      get {
        return this._replaces[index];
      }
    }
    public int Count {
      get {
        return this._replaces.Count;
      }
    }
    /// <summary>
    /// The key comes from replace.Search, so an entry's search text must be set before it is added.
    /// </summary>
    internal void Add(NicoReplace replace) {
      this._replaces.Add(replace.Search, replace);
    }
    #endregion
    #region Public Method
    public bool ContainsKey(string search) {
      return this._replaces.ContainsKey(search);
    }
    #endregion
    #region IEnumerable<KeyValuePair<string,NicoReplace>> Members
    /// <summary>
    /// Both enumerators return the inner dictionary's own enumerator, so enumeration yields its
    /// pairs with the search text as key.
    /// </summary>
    IEnumerator<KeyValuePair<string, NicoReplace>> IEnumerable<KeyValuePair<string, NicoReplace>>.GetEnumerator() {
      return this._replaces.GetEnumerator();
    }
    #endregion
    #region IEnumerable Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this._replaces.GetEnumerator();
    }
    #endregion
    #region INicoReplaces Members
    /// <summary>
    /// This explicit member is reachable through INicoReplaces. It uses the dictionary's string
    /// indexer, a lookup by key, unlike this class's int indexer, which reads by position.
    /// </summary>
    NicoReplace INicoReplaces.FindValue(string search) {
      return this._replaces[search];
    }
    #endregion
  }
  /// <summary>
  /// One replacement: comments containing Search are shown with Replace instead.
  /// </summary>
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(INicoReplace)),
  DebuggerDisplay("Search = {Search}, Replace = {Replace}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class NicoReplace : INicoReplace {
    protected string _search;
    protected string _replace;
    #region Constructor
    public NicoReplace(string search, string replace) {
      this._search = search;
      this._replace = replace;
    }
    #endregion
    #region Property
    public string Search {
      get {
        return this._search;
      }
    }
    public string Replace {
      get {
        return this._replace;
      }
    }
    #endregion
  }
}
