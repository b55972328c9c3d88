/*
 * Describes one upload to an FTP resource: the local file path, the remote path, binary or ASCII
 * transfer, whether a new file is created, the start offset, the length, the total size, the bytes
 * sent and the time taken. The only constructor sets both paths to empty strings, so the other
 * fields start at false or 0. The fields are protected, so only this class or a type derived from
 * it can change them. Every property is read-only, and each long value also has an explicit int
 * version on the interface.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;


namespace WebServiceClient {
  /// <summary>指定した <see cref="FtpWebRequest"/> に対応するリソースにファイルをアップロードします。</summary>
  [DebuggerDisplay("RemotePath = {RemotePath}, Size = {Size}, Upload = {Upload}")]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(IFtpUploadFileContents))]
  public class FtpUploadFileContents : IFtpUploadFileContents {
    /// <summary>アップロードするファイルの絶対パス。</summary>
    protected string _localPath;

    /// <summary>アップロードするファイル名。</summary>
    protected string _remotePath;

    /// <summary>ファイル転送の種類を示す値がバイナリの場合 true、ASCII の場合は false。</summary>
    protected bool _useBinary;

    /// <summary>ファイルを作成する場合 true、ファイルが存在する場合は false。</summary>
    protected bool _isCreateNew;

    /// <summary>転送を開始する位置。</summary>
    protected long _start;

    /// <summary>転送するデータ長。</summary>
    protected long _length;

    /// <summary>アップロードするファイルサイズ。</summary>
    protected long _size;

    /// <summary>アップロードしたファイルサイズ。</summary>
    protected long _upload;

    /// <summary>アップロードにかかった時間。</summary>
    protected long _milliseconds;

    #region 構築

    /// <summary>空の場所を示す値で、<see cref="FtpUploadFileContents"/> クラスの新しいインスタンスを初期化します。</summary>
    public FtpUploadFileContents() {
      // Start with empty strings rather than null, so callers that read LocalPath or RemotePath
      // before any upload do not get null.
      _localPath = "";
      _remotePath = "";
    }

    #endregion

    #region プロパティ

    /// <summary>アップロードするファイルの絶対パスを取得します。</summary>
    public string LocalPath {
      get { return _localPath; }
    }

    /// <summary>アップロードするファイルのパスを取得します。</summary>
    public string RemotePath {
      get { return _remotePath; }
    }

    /// <summary>ファイル転送の種類を示す値を取得します。</summary>
    public bool UseBinary {
      get { return _useBinary; }
    }

    /// <summary>ファイルを作成する場合 true、ファイルが存在する場合は false。</summary>
    public bool IsCreateNew {
      get { return _isCreateNew; }
    }

    /// <summary>転送を開始する位置を取得します。</summary>
    public long Resume {
      // Resume returns the transfer start offset held in _start.
      get { return _start; }
    }

    /// <summary>
    /// The interface exposes int rather than long; the cast drops the upper bits in the default
    /// unchecked context, so an offset above int.MaxValue comes out wrong or negative.
    /// </summary>
    int IFtpUploadFileContents.Resume {
      get { return (int) _start; }
    }

    /// <summary>アップロードするファイルのサイズを取得します。</summary>
    public long Size {
      get { return _size; }
    }

    /// <summary>
    /// Same narrowing as Resume: a 3,000,000,000-byte size comes out as -1,294,967,296 through this
    /// interface.
    /// </summary>
    int IFtpUploadFileContents.Size {
      get { return (int) _size; }
    }

    /// <summary>アップロードしたファイルサイズ。</summary>
    public long Upload {
      get { return _upload; }
    }

    /// <summary>
    /// Counts past int.MaxValue bytes wrap in the same way as Size.
    /// </summary>
    int IFtpUploadFileContents.Upload {
      get { return (int) _upload; }
    }

    /// <summary>アップロードするのに要した時間を取得します。</summary>
    public long Milliseconds {
      get { return _milliseconds; }
    }

    /// <summary>
    /// Durations longer than int.MaxValue milliseconds, about 24.8 days, wrap when cast.
    /// </summary>
    int IFtpUploadFileContents.Milliseconds {
      get { return (int) _milliseconds; }
    }

    #endregion
  }
}
