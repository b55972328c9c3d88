using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using WebServiceClient.Cache;


namespace WebServiceClient.NicoVideo {
  /// <summary>ブラウザの Cookie を取り込んで、ログイン状態を確認します。</summary>
  /// <remarks>
  /// The browser's cookies for the site go into the session's cookie container, then the top page
  /// is requested and the login state is read from its response headers.
  /// </remarks>
  [ComVisible(true), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAsyncWebRequest)), DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
  public class LoginStateRequest : NicoHttpRequest {
    protected LoginStateRequest.InternalContents _contents;
    protected IBrowserCookie _browserCookie;
    private NicoServiceClient.LoginStateCompletedDelegate _loginStateCompleted;

    public LoginStateRequest(AsyncWebRequest.AsyncWebInfo initializer, NicoUserInfo userInfo)
      : base(initializer, userInfo) {
    }

    public override void Dispose() {
      if (_isDisposed) {
        return;
      }
      lock (AsyncWebRequest._syncTask) {
        _contents = null;
        _browserCookie = null;
        base.Dispose();
      }
    }

    public event NicoServiceClient.LoginStateCompletedDelegate LoginStateCompleted {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _loginStateCompleted += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _loginStateCompleted -= value; }
    }

    public override int TypeId {
      get { return (int) NicoRequestType.LoginState; }
    }

    /// <summary>
    /// Must be called before GetResponse or BeginGetResponse.
    /// </summary>
    internal void SetParam(IBrowserCookie browserCookie) {
      _browserCookie = browserCookie;
      _contents = new LoginStateRequest.InternalContents();
    }

    protected override AsyncWebResponse CreateResponse() {
      return new LoginStateResponse(this, _response, _contents);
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
        ImportBrowserCookies();
        GetLoginState();
      } catch (Exception ex) {
        throw new LoginStateException(ex);
      }
    }

    /// <summary>
    /// Adds the browser's cookies for the site's domain to the session; an expired one removes
    /// the session's cookie of the same name.
    /// </summary>
    protected void ImportBrowserCookies() {
      CookieCollection cookies = _browserCookie.GetBrowserCookies(_userInfo.Url.CookieDomain.TrimStart('.'));
      _sessionInfo.Http.Cookies.InternalObject.Add(cookies);
    }

    protected void GetLoginState() {
      RaiseExceptionIfCancelled();
      base.HttpGetResponse(_userInfo.Url.TopPage, "");
      _contents.LoggedIn = NicoUserInfo.IsLoggedIn(_response.Headers);
      _contents.UserId = NicoUserInfo.GetUserId(_response.Headers);
      RaiseExceptionIfCancelled();
    }

    protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args) {
      if (request == this) {
        lock (AsyncWebRequest._syncTask) {
          base.CloseResponse();
          LoginStateCompletedEventArgs e = new LoginStateCompletedEventArgs(new LoginStateResponse(this, _response, _contents), _contents);
          LoginStateRequest.CompletedInvoke(_invoker, _loginStateCompleted, this, e);
          // Cleared so a second completion does not notify the subscribers again.
          _loginStateCompleted = null;
          base.OnAsyncCompleted(this, _response, e);
        }
      } else {
        base.OnAsyncCompleted(request, response, args);
      }
    }

    protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.LoginStateCompletedDelegate callback, NicoHttpRequest sender, LoginStateCompletedEventArgs args) {
      if (callback != null) {
        if (!(invoker != null && invoker.InvokeRequired)) {
          callback(sender, args);
        } else {
          InvokerInvoke(invoker, new AsyncWebRequest.InvokeDelegate(() => callback(sender, args)), null);
        }
      }
    }

    [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
    protected internal class InternalContents : LoginStateContents {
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


  /// <summary>ログイン状態の確認結果を表します。</summary>
  [ComVisible(true), ClassInterface(ClassInterfaceType.None), TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("LoggedIn = {LoggedIn}, UserId = {UserId}"), ComDefaultInterface(typeof(ILoginStateContents))]
  public class LoginStateContents : ILoginStateContents {
    protected bool _loggedIn;
    protected string _userId;

    public LoginStateContents() {
      _userId = "";
    }

    #region ILoginStateContents メンバ

    /// <summary>現在のアカウントにログインしているか取得します。</summary>
    /// <remarks>応答ヘッダーから読み取るので、LoginStateResponse.LoggedIn と同じ値になります。</remarks>
    public bool LoggedIn {
      get { return _loggedIn; }
    }

    /// <summary>ログインしているユーザーのIDを取得します。ログインしていない場合は空文字列。</summary>
    public string UserId {
      get { return _userId; }
    }

    #endregion
  }
}
