/*
 * Holds the parameters and running figures of one file download: the remote and local paths, the
 * transfer mode, the resume offset, the expected size, the bytes downloaded so far and the elapsed
 * time. The public members are read-only. The request's InternalContents subclass fills the
 * protected fields and updates size, progress and time as the transfer runs. Each 64-bit figure
 * also has an int form on the COM interface.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;


namespace WebServiceClient {
  /// <summary>指定した <see cref="FtpWebRequest"/> に対応するリソースからファイルをダウンロードします。</summary>
  [DebuggerDisplay("RemotePath = {RemotePath}, Size = {Size}, Download = {Download}")]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(IFtpDownloadFileContents))]
  public class FtpDownloadFileContents : IFtpDownloadFileContents {
    /// <summary>保存するファイルの絶対パス。</summary>
    protected string _localPath;

    /// <summary>ダウンロードするファイル名。</summary>
    protected string _remotePath;

    /// <summary>ファイル転送の種類を示す値がバイナリの場合 true、ASCII の場合は false。</summary>
    protected bool _useBinary;

    /// <summary>転送を開始する位置。</summary>
    protected long _start;

    /// <summary>ダウンロードするファイルサイズ。</summary>
    protected long _size;

    /// <summary>ダウンロードしたファイルサイズ。</summary>
    protected long _download;

    /// <summary>ダウンロードにかかった時間。</summary>
    protected long _milliseconds;

    #region 構築

    /// <summary>空の場所を示す値で、<see cref="FtpDownloadFileContents"/> クラスの新しいインスタンスを初期化します。</summary>
    public FtpDownloadFileContents() {
      // The paths start as empty strings, so readers get "" rather than null before any values are
      // set.
      _localPath = "";
      _remotePath = "";
    }

    #endregion

    #region プロパティ

    /// <summary>保存するファイルの絶対パスを取得します。</summary>
    public string LocalPath {
      get { return _localPath; }
    }

    /// <summary>ダウンロードするファイルのパスを取得します。</summary>
    public string RemotePath {
      get { return _remotePath; }
    }

    /// <summary>ファイル転送の種類を示す値を取得します。</summary>
    public bool UseBinary {
      get { return _useBinary; }
    }

    /// <summary>転送を開始する位置を取得します。</summary>
    public long Resume {
      get { return _start; }
    }

    int IFtpDownloadFileContents.Resume {
      // COM clients see the offset narrowed to int, and offsets beyond int.MaxValue do not fit in
      // it. .NET callers use the long Resume, which stays exact.
      get { return (int) _start; }
    }

    /// <summary>ダウンロードするファイルのサイズを取得します。</summary>
    public long Size {
      get { return _size; }
    }

    int IFtpDownloadFileContents.Size {
      // This uses the same narrowing to int as Resume, so sizes above the int range are not shown
      // correctly through the COM interface.
      get { return (int) _size; }
    }

    /// <summary>ダウンロードしたファイルサイズ。</summary>
    public long Download {
      get { return _download; }
    }

    int IFtpDownloadFileContents.Download {
      get { return (int) _download; }
    }

    /// <summary>ダウンロードするのに要した時間を取得します。</summary>
    public long Milliseconds {
      get { return _milliseconds; }
    }

    int IFtpDownloadFileContents.Milliseconds {
      get { return (int) _milliseconds; }
    }

    #endregion
  }
}
