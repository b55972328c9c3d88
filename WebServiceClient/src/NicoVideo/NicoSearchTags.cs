using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace WebServiceClient.NicoVideo {
  /// <summary>
  /// COM-visible, ordered set of tags found by a tag search, keyed by tag name, in the order the
  /// result pages list them.
  /// </summary>
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(INicoSearchTags)),
  DebuggerDisplay("Count = {Count}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class NicoSearchTags : INicoSearchTags, IEnumerable<KeyValuePair<string, NicoSearchTag>> {
    protected Collections.OrderedDictionary<string, NicoSearchTag> _tags;
    #region Constructor
    public NicoSearchTags() {
      this._tags = new Collections.OrderedDictionary<string, NicoSearchTag>();
    }
    #endregion
    #region Property
    public NicoSearchTag this[int index] {
      get {
        return this._tags[index];
      }
    }
    public int Count {
      get {
        return this._tags.Count;
      }
    }
    /// <summary>
    /// The key is the tag name, so a second tag with the same name throws.
    /// </summary>
    internal void Add(NicoSearchTag tag) {
      this._tags.Add(tag.Name, tag);
    }
    #endregion
    #region Public Method
    public bool ContainsKey(string name) {
      return this._tags.ContainsKey(name);
    }
    #endregion
    #region IEnumerable<KeyValuePair<string,NicoSearchTag>> Members
    IEnumerator<KeyValuePair<string, NicoSearchTag>> IEnumerable<KeyValuePair<string, NicoSearchTag>>.GetEnumerator() {
      return this._tags.GetEnumerator();
    }
    #endregion
    #region IEnumerable Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this._tags.GetEnumerator();
    }
    #endregion
    #region INicoSearchTags Members
    /// <summary>
    /// Named lookup for COM callers, standing in for the string indexer; the key is a tag name.
    /// </summary>
    NicoSearchTag INicoSearchTags.FindValue(string name) {
      return this._tags[name];
    }
    #endregion
  }
  /// <summary>
  /// One tag of a tag search with the number of videos using it.
  /// </summary>
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(INicoSearchTag)),
  DebuggerDisplay("Name = {Name}, UseFrequency = {UseFrequency}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class NicoSearchTag : INicoSearchTag {
    protected string _name;
    protected int _useFrequency;
    #region Constructor
    public NicoSearchTag(string name, int useFrequency) {
      this._name = name;
      this._useFrequency = useFrequency;
    }
    #endregion
    #region Property
    public string Name {
      get {
        return this._name;
      }
    }
    public int UseFrequency {
      get {
        return this._useFrequency;
      }
    }
    #endregion
  }
}
