/*
 * Holds a video's thumbnails in an ordered dictionary keyed by video ID. Entries come in only
 * through the internal Add, which takes the key from each thumbnail's VideoId. Callers can read an
 * entry by position or by ID, test whether an ID is present, or enumerate ID and thumbnail pairs.
 * The COM interface offers the ID lookup as FindValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WebServiceClient.Collections;


namespace WebServiceClient.NicoVideo {
  /// <remarks>NicoVideo非同期メソッドの戻り値として利用されるため削除不可。</remarks>
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(INicoThumbnails))]
  [DebuggerDisplay("Count = {Count}")]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class NicoThumbnails : INicoThumbnails, IEnumerable<KeyValuePair<string, NicoThumbnail>> {
    /// <summary>動画のサムネイル画像一覧。</summary>
    protected OrderedDictionary<string, NicoThumbnail> _thumbnail;

    #region 構築

    /// <summary>サムネイル画像一覧を初期化します。</summary>
    public NicoThumbnails() {
      _thumbnail = new OrderedDictionary<string, NicoThumbnail>();
    }

    #endregion

    #region プロパティ

    /// <summary>指定したインデックスの<see cref="NicoThumbnail"/>を取得します。</summary>
    /// <param name="index">インデックス。</param>
    public NicoThumbnail this[int index] {
      // Looks the entry up by position in the ordered dictionary rather than by key.
      get { return _thumbnail[index]; }
    }

    /// <summary>指定した動画IDの<see cref="NicoThumbnail"/>を取得します。</summary>
    /// <param name="videoId">動画ID。</param>
    /// <exception cref="ArgumentNullException"><paramref name="videoId"/> が null です。</exception>
    /// <exception cref="KeyNotFoundException">指定したキーは見つかりませんでした。</exception>
    public NicoThumbnail this[string videoId] {
      // Unlike ContainsKey, this throws for an ID that is not present, so check first when the ID
      // may be missing.
      get { return _thumbnail[videoId]; }
    }

    /// <summary>サムネイル画像の総数を取得します。</summary>
    public int Count {
      get { return _thumbnail.Count; }
    }

    #endregion

    #region メソッド


    /// <summary>指定した動画IDを追加します。</summary>
    /// <param name="thumbnail">追加する動画IDの映像情報。</param>
    internal void Add(NicoThumbnail thumbnail) {
      // The key is always the thumbnail's own VideoId, so the string indexer and ContainsKey look
      // entries up by that value.
      _thumbnail.Add(thumbnail.VideoId, thumbnail);
    }


    public bool ContainsKey(string videoId) {
      return _thumbnail.ContainsKey(videoId);
    }

    #region IEnumerable<KeyValuePair<string, NicoThumbnail>> メンバ

    /// <summary>
    /// Both enumerators hand back the dictionary's own enumerator, so they yield the same ID and
    /// thumbnail pairs.
    /// </summary>
    IEnumerator<KeyValuePair<string, NicoThumbnail>> IEnumerable<KeyValuePair<string, NicoThumbnail>>.GetEnumerator() {
      return _thumbnail.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return _thumbnail.GetEnumerator();
    }

    #endregion

    #region INicoThumbnails メンバ

    NicoThumbnail INicoThumbnails.FindValue(string videoId) {
      // Does the same lookup as the string indexer, for COM clients that cannot call an indexer;
      // it throws in the same way when the ID is missing.
      return _thumbnail[videoId];
    }

    #endregion

    #endregion
  }
}
