/*
 * Holds the parsed reply of a sponsor list page: the raw text, the video id, three counts and the
 * sponsor collection. Strings start empty and the collection exists from construction, while the
 * counts default to 0. The properties are read-only over protected fields, so only derived types
 * can assign them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace WebServiceClient.NicoVideo {
  /// <summary>提供情報のリストページの応答内容を表します。</summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [DebuggerDisplay("VideoId = {VideoId}, ResponseCount = {ResponseCount}")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(IGetSponsorContents))]
  public class GetSponsorContents : IGetSponsorContents {
    protected string _rawData;
    protected string _videoId;
    protected int _requestCount;
    protected int _responseCount;
    protected int _availableCount;
    protected NicoSponsors _sponsors;

    public GetSponsorContents() {
      _rawData = "";
      _videoId = "";
      // Created up front so callers can enumerate Sponsors before anything is added.
      _sponsors = new NicoSponsors();
    }


    #region IGetSponsorContents メンバ

    /// <summary>応答された生のデータ。</summary>
    public string RawData {
      get { return _rawData; }
    }

    public string VideoId {
      get { return _videoId; }
    }

    /// <summary>要求した提供者の数。</summary>
    public int RequestCount {
      get { return _requestCount; }
    }

    /// <summary>応答に含まれていた提供者の数。</summary>
    public int ResponseCount {
      get { return _responseCount; }
    }

    /// <summary>動画の提供者の総数。</summary>
    public int AvailableCount {
      get { return _availableCount; }
    }

    public NicoSponsors Sponsors {
      get { return _sponsors; }
    }

    #endregion
  }
}
