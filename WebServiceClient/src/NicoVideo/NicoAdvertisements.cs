/*
 * Holds NicoAdvertisement items in insertion order, keyed by each item's VideoId, and exposes them
 * to COM through INicoAdvertisements and to .NET callers by index, by video id and as an
 * enumeration of key/value pairs. Items are added only through the internal Add, so there is no
 * public way to fill the collection.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace WebServiceClient.NicoVideo {
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(INicoAdvertisements)),
  DebuggerDisplay("Count = {Count}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class NicoAdvertisements : INicoAdvertisements, IEnumerable<KeyValuePair<string, NicoAdvertisement>> {
    /// <summary>
    /// An ordered dictionary, so the int indexer follows insertion order while the string indexer
    /// looks up by id.
    /// </summary>
    protected Collections.OrderedDictionary<string, NicoAdvertisement> _advertisements;
    #region Constructor
    public NicoAdvertisements() {
      this._advertisements = new Collections.OrderedDictionary<string, NicoAdvertisement>();
    }
    #endregion
    #region Property
    public NicoAdvertisement this[int index] {
      get {
        return this._advertisements[index];
      }
    }
    public NicoAdvertisement this[string videoId] {
      get {
        return this._advertisements[videoId];
      }
    }
    public int Count {
      get {
        if (this._advertisements != null) {
          return this._advertisements.Count;
        }
        else {
          return 0;
        }
      }
    }
    internal void Add(NicoAdvertisement advertisement) {
      // The key is read from the item itself, so the advertisement's VideoId must already be set
      // when it is added.
      this._advertisements.Add(advertisement.VideoId, advertisement);
    }
    #endregion
    #region Public Method
    public bool ContainsKey(string videoId) {
      return this._advertisements.ContainsKey(videoId);
    }
    #endregion
    #region IEnumerable<KeyValuePair<string,NicoAdvertisement>> Members
    IEnumerator<KeyValuePair<string, NicoAdvertisement>> IEnumerable<KeyValuePair<string, NicoAdvertisement>>.GetEnumerator() {
      return this._advertisements.GetEnumerator();
    }
    #endregion
    #region IEnumerable Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this._advertisements.GetEnumerator();
    }
    #endregion
    #region INicoAdvertisements Members
    /// <summary>
    /// Gives COM clients the same by-id lookup as the string indexer, as a named method.
    /// </summary>
    NicoAdvertisement INicoAdvertisements.FindValue(string videoId) {
      return this._advertisements[videoId];
    }
    #endregion
  }
}
