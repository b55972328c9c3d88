using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;


namespace WebServiceClient.NicoVideo {
  /// <summary>メールアドレスとパスワードでログインします。</summary>
  /// <remarks>
  /// The form is posted to the login page; the site answers with a redirect that the request
  /// follows, and the login state is read from the final response's headers.
  /// </remarks>
  [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
  public class LoginRequest : NicoHttpRequest {
    protected LoginRequest.InternalContents _contents;
    private NicoServiceClient.LoginCompletedDelegate _loginCompleted;

    public LoginRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo)
      : base(initializer, userInfo) {
    }

    public override void Dispose() {
      if (_isDisposed) {
        return;
      }
      lock (AsyncWebRequest._syncTask) {
        _contents = null;
        base.Dispose();
      }
    }

    public event NicoServiceClient.LoginCompletedDelegate LoginCompleted {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _loginCompleted += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _loginCompleted -= value; }
    }

    public override int TypeId {
      get { return (int) NicoRequestType.Login; }
    }

    /// <summary>
    /// Must be called before GetResponse or BeginGetResponse.
    /// </summary>
    internal void SetParam(string mailAddress, string password) {
      _contents = new LoginRequest.InternalContents(mailAddress, password);
    }

    protected override AsyncWebResponse CreateResponse() {
      return new LoginResponse(this, _response, _contents);
    }

    internal override AsyncWebResponse GetResponse() {
      if (_contents == null) {
        throw new InvalidOperationException();
      }
      return base.GetResponse();
    }

    internal override void BeginGetResponse() {
      if (_contents == null) {
        throw new InvalidOperationException();
      }
      base.BeginGetResponse();
    }

    protected override void RequestWorker() {
      try {
        RaiseExceptionIfCancelled();
        Login();
      } catch (Exception ex) {
        throw new LoginException(ex);
      }
    }

    protected void Login() {
      Dictionary<string, string> values = new Dictionary<string, string>();
      values.Add("mail", _contents.MailAddress);
      values.Add("password", _contents.Password);
      base.HttpPostResponse(_userInfo.Url.Login, _userInfo.Url.LoginReferer,
        "application/x-www-form-urlencoded", HttpHelper.CreateUrlValues(values, Encoding.UTF8));
      _contents.LoggedIn = NicoUserInfo.IsLoggedIn(_response.Headers);
      _contents.UserId = NicoUserInfo.GetUserId(_response.Headers);
      RaiseExceptionIfCancelled();
    }

    protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args) {
      if (request == this) {
        lock (AsyncWebRequest._syncTask) {
          base.CloseResponse();
          LoginCompletedEventArgs e = new LoginCompletedEventArgs(new LoginResponse(this, _response, _contents), _contents);
          LoginRequest.CompletedInvoke(_invoker, _loginCompleted, this, e);
          // Cleared so a second completion does not notify the subscribers again.
          _loginCompleted = null;
          base.OnAsyncCompleted(this, _response, e);
        }
      } else {
        base.OnAsyncCompleted(request, response, args);
      }
    }

    protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.LoginCompletedDelegate callback, NicoHttpRequest sender, LoginCompletedEventArgs args) {
      if (callback != null) {
        if (!(invoker != null && invoker.InvokeRequired)) {
          callback(sender, args);
        } else {
          InvokerInvoke(invoker, new AsyncWebRequest.InvokeDelegate(() => callback(sender, args)), null);
        }
      }
    }

    [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
    protected internal class InternalContents : LoginContents {
      public InternalContents(string mailAddress, string password) {
        _mailAddress = (mailAddress != null) ? mailAddress : "";
        _password = (password != null) ? password : "";
      }

      public new bool LoggedIn {
        get { return _loggedIn; }
        set { _loggedIn = value; }
      }

      public new string UserId {
        get { return _userId; }
        set { _userId = value; }
      }
    }
  }


  /// <summary>ログインの内容と結果を表します。</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("MailAddress = {MailAddress}, LoggedIn = {LoggedIn}"), ComDefaultInterface(typeof(ILoginContents))]
  public class LoginContents : ILoginContents {
    protected string _mailAddress;
    protected string _password;
    protected bool _loggedIn;
    protected string _userId;

    public LoginContents() {
      _mailAddress = "";
      _password = "";
      _userId = "";
    }

    #region ILoginContents メンバ

    /// <summary>ログインに使ったメールアドレスを取得します。</summary>
    public string MailAddress {
      get { return _mailAddress; }
    }

    /// <summary>ログインに使ったパスワードを取得します。</summary>
    public string Password {
      get { return _password; }
    }

    /// <summary>ログインできたか取得します。</summary>
    /// <remarks>応答ヘッダーから読み取るので、LoginResponse.LoggedIn と同じ値になります。</remarks>
    public bool LoggedIn {
      get { return _loggedIn; }
    }

    /// <summary>ログインしたユーザーのIDを取得します。ログインできなかった場合は空文字列。</summary>
    public string UserId {
      get { return _userId; }
    }

    #endregion
  }


  /// <summary>ログインの応答を表します。</summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(ILoginResponse))]
  public class LoginResponse : NicoHttpResponse<LoginContents>, ILoginResponse {
    public LoginResponse(AsyncWebRequest request, WebResponse response, LoginContents contents)
      : base(request, response, contents) {
    }


    #region ILoginResponse メンバ

    ExceptionInfo ILoginResponse.Error {
      get { return new ExceptionInfo(_request.Error); }
    }

    LoginContents ILoginResponse.Contents {
      get { return _contents; }
    }

    int ILoginResponse.ContentLength {
      get { return (int) _response.ContentLength; }
    }

    WebCookieCollection ILoginResponse.Cookies {
      get { return new WebCookieCollection((_response as HttpWebResponse).Cookies); }
    }

    WebHeaders ILoginResponse.Headers {
      get { return new WebHeaders(_response.Headers); }
    }

    string ILoginResponse.ProtocolVersion {
      get { return (_response as HttpWebResponse).ProtocolVersion.ToString(); }
    }

    string ILoginResponse.ResponseUri {
      get { return _response.ResponseUri.AbsoluteUri; }
    }

    int ILoginResponse.StatusCode {
      get { return (int) (_response as HttpWebResponse).StatusCode; }
    }

    /// <summary>現在のアカウントにログインしているか取得します。</summary>
    /// <remarks>ログインしていない場合、nicovideo.jpへのアップロード操作等は失敗します。</remarks>
    public virtual bool LoggedIn {
      get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
    }

    #endregion
  }


  /// <summary>ログインするメソッドの非同期操作が完了した時に発生するイベントのデータを表します。</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(ILoginCompletedEventArgs))]
  public class LoginCompletedEventArgs : AsyncHttpEventArgs<LoginResponse, LoginContents>, ILoginCompletedEventArgs {
    public LoginCompletedEventArgs(LoginResponse response, LoginContents contents)
      : base(response, contents) {
    }


    #region ILoginCompletedEventArgs メンバ

    /// <summary>現在のアカウントにログインしているか取得します。</summary>
    /// <remarks>ログインしていない場合、nicovideo.jpへのアップロード操作等は失敗します。</remarks>
    public virtual bool LoggedIn {
      get { return NicoUserInfo.IsLoggedIn(_response.Headers); }
    }

    #endregion
  }


  /// <summary>ログインするメソッドに対する失敗した非同期リクエストが原因で例外がスローされた場合にスローされる例外。</summary>
  [Serializable]
  [ComVisible(false)]
  public class LoginException : AsyncWebException {
    protected const string DefaultMessage = "ログイン出来ませんでした。";

    public LoginException(Exception innerException)
      : base(DefaultMessage, innerException) {
    }

    /// <summary>既定値で、SerializationInfo クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="info">シリアル化されたオブジェクト データを保持する SerializationInfo。</param>
    /// <param name="context">転送元に関する contextual 情報を含む StreamingContext。</param>
    protected LoginException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }
  }
}
