/*
 * Models a list of related videos. XmlSerializer maps a related_video document onto the nested
 * GetRelationXml classes, each video element is turned into a NicoRelation, and NicoRelations
 * keeps those in insertion order keyed by video id. The NicoRelation constructor converts raw XML
 * fields into typed values: the id is cut from the URL, seconds become a TimeSpan, and the time
 * number becomes a DateTime via TimeHelper. After that a NicoRelation exposes only getters. Both
 * classes are exposed to COM through their default interfaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace WebServiceClient.NicoVideo {
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(INicoRelations)),
  DebuggerDisplay("Count = {Count}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class NicoRelations : INicoRelations, IEnumerable<KeyValuePair<string, NicoRelation>> {
    /// <summary>
    /// Ordered, so the int indexer returns relations in the order they were added.
    /// </summary>
    protected Collections.OrderedDictionary<string, NicoRelation> _relations;
    #region Constructor
    public NicoRelations() {
      this._relations = new Collections.OrderedDictionary<string, NicoRelation>();
    }
    #endregion
    #region Property
    public NicoRelation this[int index] {
      get {
        return this._relations[index];
      }
    }
    public NicoRelation this[string videoId] {
      get {
        return this._relations[videoId];
      }
    }
    public int Count {
      get {
        if (this._relations != null) {
          return this._relations.Count;
        }
        else {
          return 0;
        }
      }
    }
    /// <summary>
    /// Keys each relation by the VideoId that its constructor derived from the URL.
    /// </summary>
    internal void Add(NicoRelation relation) {
      this._relations.Add(relation.VideoId, relation);
    }
    #endregion
    #region Public Method
    public bool ContainsKey(string videoId) {
      return this._relations.ContainsKey(videoId);
    }
    #endregion
    #region IEnumerable<KeyValuePair<string,NicoRelation>> Members
    IEnumerator<KeyValuePair<string, NicoRelation>> IEnumerable<KeyValuePair<string, NicoRelation>>.GetEnumerator() {
      return this._relations.GetEnumerator();
    }
    #endregion
    #region IEnumerable Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return this._relations.GetEnumerator();
    }
    #endregion
    #region INicoRelations Members
    /// <summary>
    /// Named by-id lookup for COM clients, the same as the string indexer.
    /// </summary>
    NicoRelation INicoRelations.FindValue(string videoId) {
      return this._relations[videoId];
    }
    #endregion
  }
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(INicoRelation)),
  DebuggerDisplay("VideoId = {VideoId}, Title = {Title}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class NicoRelation : INicoRelation, IComparable<NicoRelation> {
    /// <summary>
    /// XmlSerializer target for the whole related_video response; the attributes map element names
    /// to fields, and XmlAnyElement collects any child element that is not mapped, so unknown
    /// elements do not fail deserialization.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Total = {Total}")]
    [ComVisible(false)]
    [System.Xml.Serialization.XmlRoot("related_video")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GetRelationXml {
      #region Field value
      [System.Xml.Serialization.XmlElement("total_count", typeof(Int32), IsNullable = false)]
      public int Total;
      [System.Xml.Serialization.XmlElement("page_count", typeof(Int32), IsNullable = false)]
      public int Page;
      [System.Xml.Serialization.XmlElement("data_count", typeof(Int32), IsNullable = false)]
      public int Data;
      /// <summary>
      /// Each repeated video element becomes one ThumbnailXml in this array.
      /// </summary>
      [System.Xml.Serialization.XmlElement("video", typeof(ThumbnailXml), IsNullable = true)]
      public ThumbnailXml[] Thumbnail;
      [System.Xml.Serialization.XmlAnyElement]
      public System.Xml.XmlElement[] Any;
      #endregion
      #region Nested type
      #region ThumbnailXml
      [Serializable]
      [DebuggerDisplay("Title = {Title}")]
      [ComVisible(false)]
      [EditorBrowsable(EditorBrowsableState.Never)]
      public class ThumbnailXml {
        #region Field value
        [System.Xml.Serialization.XmlElement("url", typeof(string), IsNullable = false)]
        public string Url;
        [System.Xml.Serialization.XmlElement("thumbnail", typeof(string), IsNullable = false)]
        public string Thumbnail;
        [System.Xml.Serialization.XmlElement("title", typeof(string), IsNullable = false)]
        public string Title;
        [System.Xml.Serialization.XmlElement("view", typeof(Int32), IsNullable = false)]
        public int View;
        [System.Xml.Serialization.XmlElement("comment", typeof(Int32), IsNullable = false)]
        public int Comment;
        [System.Xml.Serialization.XmlElement("mylist", typeof(Int32), IsNullable = false)]
        public int Mylist;
        [System.Xml.Serialization.XmlElement("length", typeof(Int32), IsNullable = false)]
        public int Length;
        /// <summary>
        /// The time element is read as a 64-bit number, which the NicoRelation constructor passes
        /// to TimeHelper.UnixtimeToLocaltime.
        /// </summary>
        [System.Xml.Serialization.XmlElement("time", typeof(Int64), IsNullable = false)]
        public Int64 FirstRetrieve;
        [System.Xml.Serialization.XmlAnyElement]
        public System.Xml.XmlElement[] Any;
        #endregion
      }
      #endregion
      #endregion
    }
    #region Field value
    protected string _videoId;
    protected string _url;
    protected string _thumbnail;
    protected string _title;
    protected DateTime _firstRetrieve;
    protected TimeSpan _length;
    protected int _view;
    protected int _comment;
    protected int _mylist;
    #endregion
    #region Constructor
    public NicoRelation(GetRelationXml.ThumbnailXml video) {
      // The id is the text after the last slash, so a/watch/sm9 gives sm9; a URL without a slash
      // is kept whole, because LastIndexOf returns -1 and the start becomes 0.
      this._videoId = video.Url.Substring(video.Url.LastIndexOf('/') + 1);
      this._url = video.Url;
      this._thumbnail = video.Thumbnail;
      this._title = video.Title;
      this._firstRetrieve = TimeHelper.UnixtimeToLocaltime(video.FirstRetrieve);
      // Length arrives as a count of seconds: 125 becomes 00:02:05.
      this._length = new TimeSpan(0, 0, 0, video.Length, 0);
      this._view = video.View;
      this._comment = video.Comment;
      this._mylist = video.Mylist;
    }
    #endregion
    #region Property
    public string VideoId {
      get {
        return this._videoId;
      }
    }
    public string Url {
      get {
        return this._url;
      }
    }
    public string Thumbnail {
      get {
        return this._thumbnail;
      }
    }
    public string Title {
      get {
        return this._title;
      }
    }
    public DateTime FirstRetrieve {
      get {
        return this._firstRetrieve;
      }
    }
    public TimeSpan Length {
      get {
        return this._length;
      }
    }
    public int View {
      get {
        return this._view;
      }
    }
    public int Comment {
      get {
        return this._comment;
      }
    }
    public int Mylist {
      get {
        return this._mylist;
      }
    }
    #endregion
    #region IComparable<NicoRelation> Members
    /// <summary>
    /// Orders relations by video id with the culture-sensitive string CompareTo, so sorting a list
    /// of them sorts by id.
    /// </summary>
    int IComparable<NicoRelation>.CompareTo(NicoRelation relation) {
      return this._videoId.CompareTo(relation._videoId);
    }
    #endregion
  }
}
