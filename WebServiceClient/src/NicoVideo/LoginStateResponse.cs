/*
 * Checks whether the current account is logged in. LoginStateResponse works like the other HTTP
 * response wrappers: it passes the request, response and contents to its base and re-exposes them
 * through its interface. It also adds LoggedIn, which decides the state from the response headers.
 * LoginStateCompletedEventArgs gives completion handlers the same check on the response it wraps.
 * LoginStateException is the failure type, with a default message and a serialization constructor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace WebServiceClient.NicoVideo {
  /// <summary>ログイン状態を確認します。</summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(ILoginStateResponse))]
  public class LoginStateResponse : NicoHttpResponse<LoginStateContents>, ILoginStateResponse {
    public LoginStateResponse(AsyncWebRequest request, WebResponse response, LoginStateContents contents)
      : base(request, response, contents) {
    }


    #region ILoginStateResponse メンバ

    /// <summary>
    /// The error comes from the request, wrapped in a new ExceptionInfo on every read.
    /// </summary>
    ExceptionInfo ILoginStateResponse.Error {
      get { return new ExceptionInfo(_request.Error); }
    }

    LoginStateContents ILoginStateResponse.Contents {
      get { return _contents; }
    }

    /// <summary>
    /// The cast keeps -1 for an unknown length and wraps lengths above int.MaxValue.
    /// </summary>
    int ILoginStateResponse.ContentLength {
      get { return (int) _response.ContentLength; }
    }

    WebCookieCollection ILoginStateResponse.Cookies {
      // The as-cast means that a response which is not an HttpWebResponse gives null here, and the
      // property access then throws NullReferenceException.
      get { return new WebCookieCollection((_response as HttpWebResponse).Cookies); }
    }

    WebHeaders ILoginStateResponse.Headers {
      get { return new WebHeaders(_response.Headers); }
    }

    string ILoginStateResponse.ProtocolVersion {
      // Depends on the same HttpWebResponse cast as Cookies and StatusCode.
      get { return (_response as HttpWebResponse).ProtocolVersion.ToString(); }
    }

    string ILoginStateResponse.ResponseUri {
      get { return _response.ResponseUri.AbsoluteUri; }
    }

    int ILoginStateResponse.StatusCode {
      get { return (int) (_response as HttpWebResponse).StatusCode; }
    }

    /// <summary>現在のアカウントにログインしているか取得します。</summary>
    /// <remarks>ログインしていない場合、nicovideo.jpへのアップロード操作等は失敗します。</remarks>
    public virtual bool LoggedIn {
      // Computed from the headers each time it is read rather than cached. It is virtual, so a
      // derived class can replace how login is detected.
      get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
    }

    #endregion
  }


  /// <summary>ログイン状態を確認するメソッドの非同期操作が完了した時に発生するイベントのデータを表します。</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(ILoginStateCompletedEventArgs))]
  public class LoginStateCompletedEventArgs : AsyncHttpEventArgs<LoginStateResponse, LoginStateContents>, ILoginStateCompletedEventArgs {
    public LoginStateCompletedEventArgs(LoginStateResponse response, LoginStateContents contents)
      : base(response, contents) {
    }


    #region ILoginStateCompletedEventArgs メンバ

    /// <summary>現在のアカウントにログインしているか取得します。</summary>
    /// <remarks>ログインしていない場合、nicovideo.jpへのアップロード操作等は失敗します。</remarks>
    public virtual bool LoggedIn {
      // Runs the same header-based check as LoginStateResponse.LoggedIn, but on the headers of the
      // wrapped response object, so handlers need not reach into the response themselves.
      get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
    }

    #endregion
  }


  /// <summary>ログイン状態を確認するメソッドに対する失敗した非同期リクエストが原因で例外がスローされた場合にスローされる例外。</summary>
  [Serializable]
  [ComVisible(false)]
  public class LoginStateException : AsyncWebException {
    /// <summary>
    /// Message for the constructors that do not take one.
    /// </summary>
    protected const string DefaultMessage = "ログイン状態を確認出来ませんでした。";

    public LoginStateException()
      : base(DefaultMessage) {
    }

    public LoginStateException(string message)
      : base(message) {
    }

    public LoginStateException(Exception innerException)
      : base(DefaultMessage, innerException) {
    }

    public LoginStateException(string message, Exception innerException)
      : base(message, innerException) {
    }

    /// <summary>既定値で、SerializationInfo クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="info">シリアル化されたオブジェクト データを保持する SerializationInfo。</param>
    /// <param name="context">転送元に関する contextual 情報を含む StreamingContext。</param>
    /// <exception cref="ArgumentNullException">info パラメータが null です。</exception>
    /// <exception cref="SerializationException">クラス名が null であるか、HResult がゼロ (0) です。</exception>
    protected LoginStateException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }
  }
}
