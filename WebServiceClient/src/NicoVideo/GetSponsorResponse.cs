/*
 * Three types support fetching the sponsor list page. GetSponsorResponse passes the request, raw
 * response and parsed contents to its base and re-exposes them through its interface, building a
 * new wrapper object on each read. GetSponsorCompletedEventArgs carries that response to
 * completion handlers and reports the response's error. GetSponsorException is the failure type,
 * with a fixed default message and a serialization constructor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace WebServiceClient.NicoVideo {
  /// <summary>提供情報のリストページを取得します。</summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(IGetSponsorResponse))]
  public class GetSponsorResponse : NicoHttpResponse<GetSponsorContents>, IGetSponsorResponse {
    public GetSponsorResponse(AsyncWebRequest request, WebResponse response, GetSponsorContents contents)
      : base(request, response, contents) {
    }


    #region IGetSponsorResponse メンバ

    /// <summary>
    /// Wraps the error recorded on the request, not on the response, in a new ExceptionInfo on each
    /// read.
    /// </summary>
    ExceptionInfo IGetSponsorResponse.Error {
      get { return new ExceptionInfo(_request.Error); }
    }

    GetSponsorContents IGetSponsorResponse.Contents {
      get { return _contents; }
    }

    /// <summary>
    /// ContentLength is -1 when the server sends no length; the int cast keeps that value, but
    /// lengths above int.MaxValue wrap.
    /// </summary>
    int IGetSponsorResponse.ContentLength {
      get { return (int) _response.ContentLength; }
    }

    /// <summary>
    /// Requires an HttpWebResponse: with any other WebResponse the as-cast yields null and reading
    /// Cookies throws NullReferenceException. ProtocolVersion and StatusCode have the same
    /// precondition.
    /// </summary>
    WebCookieCollection IGetSponsorResponse.Cookies {
      get { return new WebCookieCollection((_response as HttpWebResponse).Cookies); }
    }

    WebHeaders IGetSponsorResponse.Headers {
      get { return new WebHeaders(_response.Headers); }
    }

    string IGetSponsorResponse.ProtocolVersion {
      get { return (_response as HttpWebResponse).ProtocolVersion.ToString(); }
    }

    string IGetSponsorResponse.ResponseUri {
      get { return _response.ResponseUri.AbsoluteUri; }
    }

    int IGetSponsorResponse.StatusCode {
      // Casts the HttpStatusCode enum to its number, for example 200 for OK or 404 for NotFound.
      get { return (int) (_response as HttpWebResponse).StatusCode; }
    }

    #endregion
  }


  /// <summary>提供情報のリストページを取得する時に発生するイベントのデータを表します。</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(IGetSponsorCompletedEventArgs))]
  public class GetSponsorCompletedEventArgs : AsyncHttpEventArgs<GetSponsorResponse, GetSponsorContents>, IGetSponsorCompletedEventArgs {
    public GetSponsorCompletedEventArgs(GetSponsorResponse response, GetSponsorContents contents)
      : base(response, contents) {
    }


    #region IGetSponsorCompletedEventArgs メンバ

    /// <summary>
    /// Reads the error through the wrapped response, so handlers see the same request error that
    /// the response reports.
    /// </summary>
    ExceptionInfo IGetSponsorCompletedEventArgs.Error {
      get { return new ExceptionInfo(_response.Error); }
    }

    #endregion
  }


  /// <summary>提供情報のリストページを取得するメソッドに対する失敗した非同期リクエストが原因で例外がスローされた場合にスローされる例外。</summary>
  [Serializable]
  [ComVisible(false)]
  public class GetSponsorException : AsyncWebException {
    /// <summary>
    /// Used by the parameterless constructor and the constructor that takes only an inner
    /// exception.
    /// </summary>
    protected const string DefaultMessage = "提供情報を取得できませんでした。";

    public GetSponsorException()
      : base(DefaultMessage) {
    }

    public GetSponsorException(string message)
      : base(message) {
    }

    public GetSponsorException(Exception innerException)
      : base(DefaultMessage, innerException) {
    }

    public GetSponsorException(string message, Exception innerException)
      : base(message, innerException) {
    }

    /// <summary>既定値で、SerializationInfo クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="info">シリアル化されたオブジェクト データを保持する SerializationInfo。</param>
    /// <param name="context">転送元に関する contextual 情報を含む StreamingContext。</param>
    /// <exception cref="ArgumentNullException">info パラメータが null です。</exception>
    /// <exception cref="SerializationException">クラス名が null であるか、HResult がゼロ (0) です。</exception>
    protected GetSponsorException(SerializationInfo info, StreamingContext context)
      : base(info, context) {
    }
  }
}
