using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace WebServiceClient.NicoVideo {
  /// <summary>提供情報のリストページを取得します。</summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [ComDefaultInterface(typeof(IAsyncWebRequest))]
  public class GetSponsorRequest : NicoHttpRequest {
    protected InternalContents _contents;
    private NicoServiceClient.GetSponsorCompletedDelegate _getSponsorCompleted;

    public GetSponsorRequest(AsyncWebInfo initializer, NicoUserInfo userInfo)
      : base(initializer, userInfo) {
    }

    public GetSponsorRequest(NicoHttpRequest parent)
      : base(parent) {
    }

    public override void Dispose() {
      if (!_isDisposed) {
        lock (_syncTask) {
          _contents = null;
          base.Dispose();
        }
      }
    }

    public event NicoServiceClient.GetSponsorCompletedDelegate GetSponsorCompleted {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { _getSponsorCompleted += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { _getSponsorCompleted -= value; }
    }

    public override int TypeId {
      get { return (int) NicoRequestType.GetSponsor; }
    }

    /// <summary>取得する動画と、取得する提供者の最大数を設定します。</summary>
    internal void SetParam(string videoId, int count) {
      _contents = new InternalContents(videoId, count);
    }

    protected override AsyncWebResponse CreateResponse() {
      return new GetSponsorResponse(this, _response, _contents);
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
        string url = string.Format(_userInfo.Url.GetSponsor, _contents.RequestCount, _contents.VideoId);
        HttpGetResponse(url, _userInfo.Url.TopPage);
        _contents.RawData = GetResponseText().ToString();
        // An empty body leaves the contents empty, as the other requests do.
        if (_contents.RawData.Length > 0) {
          _contents.SetJsonString();
        }
        RaiseExceptionIfCancelled();
      }
      catch (Exception exception) {
        throw new GetSponsorException(exception);
      }
    }

    protected override void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args) {
      if (request == this) {
        lock (_syncTask) {
          CloseResponse();
          GetSponsorCompletedEventArgs e = new GetSponsorCompletedEventArgs(new GetSponsorResponse(this, _response, _contents), _contents);
          CompletedInvoke(_invoker, _getSponsorCompleted, this, e);
          _getSponsorCompleted = null;
          base.OnAsyncCompleted(this, _response, e);
        }
      }
      else {
        base.OnAsyncCompleted(request, response, args);
      }
    }

    protected static void CompletedInvoke(ISynchronizeInvoke invoker, NicoServiceClient.GetSponsorCompletedDelegate callback, NicoHttpRequest sender, GetSponsorCompletedEventArgs args) {
      if (callback != null) {
        if (invoker != null && invoker.InvokeRequired) {
          InvokerInvoke(invoker, new InvokeDelegate(() => callback(sender, args)), null);
        }
        else {
          callback(sender, args);
        }
      }
    }


    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected internal class InternalContents : GetSponsorContents {
      public InternalContents(string videoId, int count) {
        _videoId = (videoId != null) ? videoId : "";
        _requestCount = count;
      }

      public string RawData {
        get { return _rawData; }
        set { _rawData = value; }
      }

      /// <summary>
      /// Reads the reply {"total":N,"sponsors":[{"name":..,"point":..,"catchphrase":..,"count":..,"timestamp":unixtime}]};
      /// the casts throw if a field is missing or typed differently.
      /// </summary>
      public void SetJsonString() {
        Dictionary<string, object> data = JSON.Paese(_rawData) as Dictionary<string, object>;
        List<object> sponsors = data["sponsors"] as List<object>;
        for (int i = 0; i < sponsors.Count; i++) {
          Dictionary<string, object> item = sponsors[i] as Dictionary<string, object>;
          _sponsors.Add(new NicoSponsor(
            (string) item["name"],
            (int) item["point"],
            (string) item["catchphrase"],
            (int) item["count"],
            TimeHelper.UnixtimeToLocaltime((int) item["timestamp"])
          ));
        }
        _responseCount = sponsors.Count;
        _availableCount = (int) data["total"];
      }
    }
  }
}
