/*
 * Wraps System.Net cookie types in COM-visible classes: WebCookieContainer over CookieContainer,
 * WebCookieCollection over CookieCollection, and WebCookie over Cookie. Each wrapper holds one
 * framework object, either newly created or, through its internal constructor, shared with code in
 * this assembly. It hands that object back through InternalObject, so wrappers can be passed into
 * one another and to framework calls. URLs are taken as strings and turned into a Uri on each
 * call; the container's two lookup methods return null on any failure, while its writing methods
 * let exceptions through.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
namespace WebServiceClient {
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(IWebCookieContainer)),
  DebuggerDisplay("Count = {Count}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class WebCookieContainer : IWebCookieContainer {
    /// <summary>
    /// Shared, not copied, when given to the internal constructor, so cookies stored through this
    /// wrapper are visible to any other code using that container.
    /// </summary>
    protected CookieContainer _cookies;
    #region Constructor
    public WebCookieContainer() {
      this._cookies = new CookieContainer();
    }
    internal WebCookieContainer(CookieContainer cookies) {
      this._cookies = cookies;
    }
    #endregion
    #region Property
    public int Count {
      get {
        return this._cookies.Count;
      }
    }
    internal CookieContainer InternalObject {
      get {
        return this._cookies;
      }
    }
    #endregion
    #region Public Method
    /// <summary>
    /// Any failure, such as a malformed URL rejected by the Uri constructor, is swallowed and
    /// turned into null, so null means the lookup failed; when no cookie matches, the container
    /// returns an empty string instead.
    /// </summary>
    public string GetCookieHeader(string url) {
      try {
        return this._cookies.GetCookieHeader(new Uri(url));
      }
      catch {
        return null;
      }
    }
    /// <summary>
    /// Same null-on-failure rule; on success it returns a new wrapper around the collection the
    /// container returns.
    /// </summary>
    public WebCookieCollection GetCookies(string url) {
      try {
        return new WebCookieCollection(this._cookies.GetCookies(new Uri(url)));
      }
      catch {
        return null;
      }
    }
    /// <summary>
    /// Unlike the lookups, a bad URL or a header the container cannot parse throws to the caller.
    /// </summary>
    public void SetCookies(string url, string cookieHeader) {
      this._cookies.SetCookies(new Uri(url), cookieHeader);
    }
    /// <summary>
    /// Unwraps the argument through InternalObject and adds it under the given URL; errors from Uri
    /// or from the container propagate.
    /// </summary>
    public void AddCookies(string url, WebCookieCollection cookies) {
      this._cookies.Add(new Uri(url), cookies.InternalObject);
    }
    public void AddCookie(string url, WebCookie cookie) {
      this._cookies.Add(new Uri(url), cookie.InternalObject);
    }
    #endregion
  }
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(IWebCookieCollection)),
  DebuggerDisplay("Count = {Count}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class WebCookieCollection : IWebCookieCollection {
    protected CookieCollection _cookies;
    #region Constructor
    public WebCookieCollection() {
      this._cookies = new CookieCollection();
    }
    internal WebCookieCollection(CookieCollection cookies) {
      this._cookies = cookies;
    }
    #endregion
    #region Property
    public int Count {
      get {
        return this._cookies.Count;
      }
    }
    internal CookieCollection InternalObject {
      get {
        return this._cookies;
      }
    }
    #endregion
    #region Public Method
    /// <summary>
    /// Adds the other collection's cookies to this one through the framework collection's Add.
    /// </summary>
    public void AddCookies(WebCookieCollection cookies) {
      this._cookies.Add(cookies.InternalObject);
    }
    public void AddCookie(WebCookie cookie) {
      this._cookies.Add(cookie.InternalObject);
    }
    #endregion
  }
  [
  ComVisible(true),
  ClassInterface(ClassInterfaceType.None),
  ComDefaultInterface(typeof(IWebCookie)),
  DebuggerDisplay("Name = {Name}, Value = {Value}"),
  System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
  ]
  public class WebCookie : IWebCookie {
    /// <summary>
    /// Every property below reads or writes this Cookie directly, so changes show at once wherever
    /// the same Cookie object is held.
    /// </summary>
    protected Cookie _cookie;
    #region Constructor
    public WebCookie() {
      this._cookie = new Cookie();
    }
    internal WebCookie(Cookie cookie) {
      this._cookie = cookie;
    }
    #endregion
    #region Property
    public string Comment {
      get {
        return this._cookie.Comment;
      }
      set {
        this._cookie.Comment = value;
      }
    }
    /// <summary>
    /// Converted at the boundary: the setter parses the string into a Uri and throws
    /// UriFormatException unless it is an absolute URI, and the getter returns the absolute form.
    /// </summary>
    public string CommentUri {
      get {
        return this._cookie.CommentUri.AbsoluteUri;
      }
      set {
        this._cookie.CommentUri = new Uri(value);
      }
    }
    public bool Discard {
      get {
        return this._cookie.Discard;
      }
      set {
        this._cookie.Discard = value;
      }
    }
    public string Domain {
      get {
        return this._cookie.Domain;
      }
      set {
        this._cookie.Domain = value;
      }
    }
    public bool Expired {
      get {
        return this._cookie.Expired;
      }
      set {
        this._cookie.Expired = value;
      }
    }
    public DateTime Expires {
      get {
        return this._cookie.Expires;
      }
      set {
        this._cookie.Expires = value;
      }
    }
    public bool HttpOnly {
      get {
        return this._cookie.HttpOnly;
      }
      set {
        this._cookie.HttpOnly = value;
      }
    }
    public string Name {
      get {
        return this._cookie.Name;
      }
      set {
        this._cookie.Name = value;
      }
    }
    public string Path {
      get {
        return this._cookie.Path;
      }
      set {
        this._cookie.Path = value;
      }
    }
    public string Port {
      get {
        return this._cookie.Port;
      }
      set {
        this._cookie.Port = value;
      }
    }
    public bool Secure {
      get {
        return this._cookie.Secure;
      }
      set {
        this._cookie.Secure = value;
      }
    }
    /// <summary>
    /// Read-only, as on Cookie, which sets it when the Cookie object is created.
    /// </summary>
    public DateTime TimeStamp {
      get {
        return this._cookie.TimeStamp;
      }
    }
    public string Value {
      get {
        return this._cookie.Value;
      }
      set {
        this._cookie.Value = value;
      }
    }
    public int Version {
      get {
        return this._cookie.Version;
      }
      set {
        this._cookie.Version = value;
      }
    }
    internal Cookie InternalObject {
      get {
        return this._cookie;
      }
    }
    #endregion
  }
}
