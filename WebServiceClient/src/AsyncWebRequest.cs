using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using WebServiceClient.Text;

namespace WebServiceClient {
	[DebuggerDisplay("TaskId = {TaskId}, IsCompleted = {IsCompleted}, Cancelled = {Cancelled}"), TypeConverter(typeof(ExpandableObjectConverter)), ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IAsyncWebRequest))]
	public abstract class AsyncWebRequest : IAsyncWebRequest, IDisposable {
		protected const int Infinite = -1;
		protected const int BlockSize = 4096;
		protected bool _isDisposed;
		protected readonly AsyncWebRequest _parentRequest;
		protected static readonly object _syncTask = new object();
		protected AsyncWebRequest _childRequest;
		protected volatile int _taskId;
		protected volatile bool _asynchronous;
		protected volatile int _waitTime;
		protected volatile int _interval;
		protected volatile bool _completed;
		protected volatile bool _cancelled;
		protected Exception _exception;
		protected SessionInfo _sessionInfo;
		protected WebRequest _request;
		protected WebResponse _response;
		protected AsyncOperation _asyncOp;
		protected AutoResetEvent _cancelHandle;
		protected ISynchronizeInvoke _invoker;
		protected IFormatAnalyzer _formatAnalyzer;
		protected object _tag;
		
		[ComVisible(false)]
		public delegate void AsyncBeginEventHandler(AsyncWebRequest request);
		[ComVisible(false)]
		public delegate void AsyncCompletedEventHandler(AsyncWebRequest request, WebResponse response, EventArgs args);
		[ComVisible(false)]
		public delegate void AsyncNextRequestEventHandler(AsyncWebRequest request);
		[ComVisible(false)]
		public delegate void AsyncResponseEventHandler(AsyncWebRequest request, WebResponse response, EventArgs args, ref bool cancel);
		[ComVisible(false)]
		protected delegate void InvokeDelegate();
		[ComVisible(false)]
		public delegate void TaskExceptionEventHandler(AsyncWebRequest request, AsyncWebExceptionEventArgs args);
		[ComVisible(false)]
		protected delegate void ThreadStartDelegate();
		[ComVisible(false)]
		protected delegate void ThreadWorkerDelegate();
		
		public class AsyncWebInfo {
			public int TaskId;
			public int WaitTime;
			public int Interval;
			public SessionInfo SessionInfo;
			public ISynchronizeInvoke Invoker;
			public IFormatAnalyzer FormatAnalyzer;
			public object Tag;
			public AsyncBeginEventHandler AsyncBegin;
			public AsyncResponseEventHandler AsyncResponse;
			public AsyncCompletedEventHandler AsyncCompleted;
			public AsyncNextRequestEventHandler AsyncNextRequest;
			public TaskExceptionEventHandler TaskException;
		}
		
		private event AsyncBeginEventHandler AsyncBegin;
		private event AsyncResponseEventHandler AsyncResponse;
		private event AsyncCompletedEventHandler AsyncCompleted;
		private event AsyncNextRequestEventHandler AsyncNextRequest;
		private event TaskExceptionEventHandler TaskException;
		
		public abstract int TypeId {
			get;
		}
		
		protected abstract AsyncWebResponse CreateResponse();
		
		protected abstract void RequestWorker();
		
		internal AsyncWebRequest(AsyncWebInfo initializer) {
			_taskId = initializer.TaskId;
			_waitTime = initializer.WaitTime;
			_interval = initializer.Interval;
			_sessionInfo = initializer.SessionInfo;
			_invoker = initializer.Invoker;
			// Each request gets its own clone of the format analyzer because CopyStreamData feeds
			// it every block and it keeps its own completion state.
			_formatAnalyzer = initializer.FormatAnalyzer.Clone() as IFormatAnalyzer;
			_tag = initializer.Tag;
			AsyncBegin += initializer.AsyncBegin;
			AsyncResponse += initializer.AsyncResponse;
			AsyncCompleted += initializer.AsyncCompleted;
			AsyncNextRequest += initializer.AsyncNextRequest;
			TaskException += initializer.TaskException;
			_asyncOp = AsyncOperationManager.CreateOperation(initializer.TaskId);
			_cancelHandle = new AutoResetEvent(false);
		}
		
		/// <summary>
		/// A child shares the parent's task id, timing and session but registers no handlers of its
		/// own; responses and progress flow through the parent.
		/// </summary>
		internal AsyncWebRequest(AsyncWebRequest parent) {
			_parentRequest = parent;
			_taskId = parent._taskId;
			_waitTime = parent._waitTime;
			_interval = parent._interval;
			_sessionInfo = parent._sessionInfo;
			_formatAnalyzer = parent._formatAnalyzer.Clone() as IFormatAnalyzer;
			_tag = parent._tag;
			_asyncOp = AsyncOperationManager.CreateOperation(parent._taskId);
			_cancelHandle = new AutoResetEvent(false);
		}
		
		public virtual void Dispose() {
			if (!_isDisposed) {
				// Uses the static lock shared by every request, so disposal is serialized against
				// Cancel and child creation across all instances.
				lock (_syncTask) {
					if (_childRequest != null) {
						_childRequest.Dispose();
						_childRequest = null;
					}
					if (_request != null) {
						_request.Abort();
						_request = null;
					}
					if (_response != null) {
						_response.Close();
						_response = null;
					}
					if (_cancelHandle != null) {
						// Releases a worker still waiting for its completion (BeginThread).
						_cancelHandle.Set();
						_cancelHandle.Close();
						_cancelHandle = null;
					}
					_exception = null;
					_sessionInfo = null;
					_asyncOp = null;
					_invoker = null;
					_formatAnalyzer = null;
					AsyncBegin = null;
					AsyncResponse = null;
					// A request disposed while it completes (by its completed handler, say) still
					// reports its completion to the client that queued it.
					if (!_completed) {
						AsyncCompleted = null;
					}
					_isDisposed = true;
					GC.SuppressFinalize(this);
				}
			}
		}
		
		protected void RaiseExceptionIfDisposed() {
			if (_isDisposed) {
				throw new ObjectDisposedException(GetType().ToString());
			}
		}
		
		internal AsyncWebRequest ParentRequest {
			get {
				return _parentRequest;
			}
		}
		
		public virtual int TaskId {
			get {
				return _taskId;
			}
		}
		
		public virtual bool Asynchronous {
			get {
				return _asynchronous;
			}
		}
		
		public int WaitTime {
			get {
				return _waitTime;
			}
		}
		
		public int Interval {
			get {
				return _interval;
			}
			set {
				_interval = value;
			}
		}
		
		public virtual bool IsCompleted {
			get {
				return _completed;
			}
		}
		
		public virtual bool Cancelled {
			get {
				return _cancelled;
			}
		}
		
		/// <summary>
		/// The error is only defined after completion; reading it earlier throws.
		/// </summary>
		public virtual Exception Error {
			get {
				if (!_completed) {
					throw new InvalidOperationException();
				}
				return _exception;
			}
		}
		
		public virtual object Tag {
			get {
				return _tag;
			}
			set {
				_tag = value;
			}
		}
		
		/// <summary>
		/// Cancels the child first, then signals the handle that CopyStreamData and BeginThread
		/// wait on, then aborts the live request.
		/// </summary>
		public void Cancel() {
			RaiseExceptionIfDisposed();
			lock (_syncTask) {
				if (!_isDisposed) {
					if (_childRequest != null && !_childRequest._isDisposed) {
						_childRequest.Cancel();
					}
					_cancelled = true;
					_cancelHandle.Set();
					if (_request != null) {
						_request.Abort();
					}
				}
			}
		}
		
		internal virtual AsyncWebResponse GetResponse() {
			_asynchronous = false;
			BeginThread();
			return CreateResponse();
		}
		
		internal virtual void BeginGetResponse() {
			_asynchronous = true;
			new ThreadStartDelegate(BeginThread).BeginInvoke(null, null);
		}
		
		internal virtual bool WaitOne() {
			return _cancelHandle.WaitOne();
		}
		
		internal virtual bool WaitOne(int millisecondsTimeout, bool exitContext) {
			return _cancelHandle.WaitOne(millisecondsTimeout, exitContext);
		}
		
		/// <summary>
		/// Runs the begin handler and the worker on the calling thread or, for BeginGetResponse, on
		/// a delegate thread; any exception is stored and reported instead of escaping.
		/// </summary>
		protected virtual void BeginThread() {
			try {
				OnAsyncBegin(this);
				RequestWorker();
			} catch (Exception ex) {
				_exception = ex;
				OnTaskException(this, new AsyncWebExceptionEventArgs(_taskId, ex));
			}
			// In asynchronous mode completion is posted to the context captured when the request
			// was built, and this thread blocks until EndThread sets the handle, so the worker
			// does not finish before the completed handler runs.
			if (_asynchronous) {
				_cancelHandle.Reset();
				_asyncOp.PostOperationCompleted(new SendOrPostCallback(EndThread), null);
				_cancelHandle.WaitOne();
				return;
			}
			EndThread(null);
		}
		
		protected virtual void EndThread(object operationState) {
			try {
				try {
					OnAsyncCompleted(this, null, null);
				} catch (Exception ex) {
					_exception = ex;
					OnTaskException(this, new AsyncWebExceptionEventArgs(_taskId, ex));
				}
			} finally {
				// Set in finally so the waiting worker thread is released even when the completed
				// handler and the exception report both throw; a handler may have disposed the request.
				if (_cancelHandle != null) {
					_cancelHandle.Set();
				}
			}
		}
		
		protected virtual void OnAsyncBegin(AsyncWebRequest request) {
			if (AsyncBegin != null) {
				AsyncBegin(request);
			}
		}
		
		/// <summary>
		/// Progress only travels up to the parent; at the root this does nothing unless a subclass
		/// overrides it.
		/// </summary>
		protected virtual void OnAsyncProgress(AsyncWebRequest request, long download, long milliseconds) {
			if (_parentRequest != null) {
				_parentRequest.OnAsyncProgress(this, download, milliseconds);
			}
		}
		
		/// <summary>
		/// A child request forwards responses to its parent so only the root request's handlers see
		/// them; the cancel flag is passed back by reference.
		/// </summary>
		protected virtual void OnAsyncResponse(AsyncWebRequest request, WebResponse response, EventArgs args, ref bool cancel) {
			if (_parentRequest != null) {
				_parentRequest.OnAsyncResponse(request, response, args, ref cancel);
				return;
			}
			if (AsyncResponse != null) {
				AsyncResponse(request, response, args, ref cancel);
			}
		}
		
		protected virtual void OnAsyncCompleted(AsyncWebRequest request, WebResponse response, EventArgs args) {
			if (AsyncCompleted != null) {
				AsyncCompleted(request, response, args);
			}
		}
		
		protected virtual void OnAsyncNextRequest(AsyncWebRequest request) {
			if (AsyncNextRequest != null) {
				AsyncNextRequest(request);
			}
		}
		
		protected virtual void OnTaskException(AsyncWebRequest request, AsyncWebExceptionEventArgs args) {
			// After a cancel, errors are not reported and the completed handler is not raised from
			// here. A failure of the worker completes through EndThread, so the completed handler
			// is raised from here only when completion itself failed.
			if (!_cancelled) {
				if (TaskException != null) {
					TaskException(this, args);
				}
				if (_completed && AsyncCompleted != null) {
					AsyncCompleted(request, null, null);
				}
			}
		}
		
		/// <summary>
		/// Refuses to start a child once cancelled; the child is kept so Cancel and Dispose reach
		/// it too.
		/// </summary>
		protected AsyncWebRequest OpenChildRequest(Type type, params object[] args) {
			lock (_syncTask) {
				RaiseExceptionIfCancelled();
				_childRequest = Activator.CreateInstance(type, args) as AsyncWebRequest;
				return _childRequest;
			}
		}
		
		protected void CopyStreamData(Stream readStream, Stream writeStream, long start, long length) {
			// A nonzero start resumes writing at that offset, so the target stream must support
			// seeking.
			if (start > 0L) {
				if (!writeStream.CanSeek) {
					throw new IOSeekException();
				}
				writeStream.Seek(start, SeekOrigin.Begin);
			}
			long lastProgress = 0L;
			Stopwatch watch = new Stopwatch();
			watch.Start();
			byte[] buffer = new byte[BlockSize];
			int count;
			do {
				// Reads at most BlockSize bytes and never past the remaining length; for example,
				// with 10000 bytes left the reads are 4096, 4096 and 1808.
				count = length > BlockSize ? BlockSize : (int)length;
				IAsyncResult result = readStream.BeginRead(buffer, 0, count, null, null);
				// Waits for either the read or a cancel signal; after a cancel, EndRead still
				// blocks until the pending read ends, and Cancel aborts the request to help end
				// it.
				WaitHandle.WaitAny(new WaitHandle[] { _cancelHandle, result.AsyncWaitHandle }, Infinite, false);
				count = readStream.EndRead(result);
				if (count > 0) {
					if (!_formatAnalyzer.IsCompleted) {
						_formatAnalyzer.Analysis(ref buffer, count, start);
					}
					writeStream.Write(buffer, 0, count);
					length -= count;
					start += count;
				}
				// Progress is reported on end of stream, when the requested length is used up, or
				// once more than the interval in milliseconds has passed since the last report;
				// the value passed is the absolute position, start plus bytes copied.
				if (count == 0 || length == 0L || watch.ElapsedMilliseconds - lastProgress > _interval) {
					OnAsyncProgress(this, start, watch.ElapsedMilliseconds);
					lastProgress = watch.ElapsedMilliseconds;
				}
			} while (count > 0 && length > 0L && !_cancelled);
		}
		
		protected virtual void CloseResponse() {
			_completed = true;
			if (_response != null) {
				_response.Close();
			}
		}
		
		protected virtual void RaiseExceptionIfImpracticality(AsyncWebResponse response) {
			RaiseExceptionIfImpracticality(response, true);
		}
		
		/// <summary>
		/// Checked in order: the response's error, then cancellation, then the sign-in state.
		/// </summary>
		protected virtual void RaiseExceptionIfImpracticality(AsyncWebResponse response, bool loggedIn) {
			if (response.Error != null) {
				throw response.Error;
			}
			if (_cancelled) {
				throw new AbortRequestException();
			}
			if (!loggedIn) {
				throw new InvalidSessionException();
			}
		}
		
		protected virtual void RaiseExceptionIfCancelled() {
			if (_cancelled) {
				throw new AbortRequestException();
			}
		}
		
		protected virtual void RaiseExceptionIfCancelled(AsyncWebResponse response) {
			if (response.Cancelled) {
				throw new AbortRequestException();
			}
		}
		
		/// <summary>
		/// 要求の待ち時間だけ待機します。待機中にキャンセルされた場合は AbortRequestException をスローします。
		/// </summary>
		protected void WaitRequest() {
			RaiseExceptionIfCancelled();
			if (_waitTime > 0 && WaitOne(_waitTime, false)) {
				throw new AbortRequestException();
			}
			RaiseExceptionIfCancelled();
		}
		
		/// <summary>
		/// 前の応答を閉じて _request の応答を取得します。キャンセルによる失敗は AbortRequestException に
		/// なります。keepErrorResponse が true の場合は、エラーの応答 (404 など) も応答として保持します。
		/// </summary>
		protected void GetRequestResponse(bool keepErrorResponse) {
			if (_response != null) {
				_response.Close();
				_response = null;
			}
			// A cancel that came before _request was stored could not abort it.
			RaiseExceptionIfCancelled();
			try {
				_response = _request.GetResponse();
			} catch (WebException ex) {
				if (_cancelled) {
					if (ex.Response != null) {
						ex.Response.Close();
					}
					throw new AbortRequestException(ex);
				}
				if (!keepErrorResponse || ex.Response == null) {
					throw;
				}
				_response = ex.Response;
			}
			bool cancel = false;
			OnAsyncResponse(this, _response, null, ref cancel);
			if (cancel) {
				_cancelled = true;
				throw new AbortRequestException();
			}
		}
		
		/// <summary>
		/// 応答の本文を文字セット (HTTP の応答で指定がない場合と FTP の応答は UTF-8) で読み取ります。
		/// ストリームは一度だけ読み取れます。
		/// </summary>
		protected MultiLineString GetResponseText() {
			MemoryStream stream = new MemoryStream();
			using (Stream readStream = _response.GetResponseStream()) {
				CopyStreamData(readStream, stream, 0L, long.MaxValue);
			}
			RaiseExceptionIfCancelled();
			HttpWebResponse response = _response as HttpWebResponse;
			return new MultiLineString(GetEncoding(response != null ? response.ContentType : null).GetString(stream.GetBuffer(), 0, (int)stream.Length));
		}
		
		private static Encoding GetEncoding(string contentType) {
			if (contentType != null) {
				foreach (string part in contentType.Split(';')) {
					string[] pair = part.Split(new char[] { '=' }, 2);
					if (pair.Length == 2 && pair[0].Trim().Equals("charset", StringComparison.OrdinalIgnoreCase)) {
						try {
							return Encoding.GetEncoding(pair[1].Trim().Trim('"'));
						} catch (ArgumentException) {
							break;
						}
					}
				}
			}
			return Encoding.UTF8;
		}
		
		/// <summary>
		/// イベントのハンドラーを直接、または Invoker のスレッドが異なる場合は Invoker を通して呼び出します。
		/// </summary>
		protected static void EventInvoke(ISynchronizeInvoke invoker, Delegate callback, AsyncWebRequest sender, EventArgs args) {
			if (callback != null) {
				if (invoker != null && invoker.InvokeRequired) {
					InvokerInvoke(invoker, callback, new object[] { sender, args });
				} else {
					try {
						callback.DynamicInvoke(sender, args);
					} catch (TargetInvocationException ex) {
						ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
					}
				}
			}
		}
		
		/// <summary>
		/// Invoker のスレッドで呼び出し、終わるまで待機します。完了の処理が持つ共有のロックは待機の間だけ
		/// 離すので、そのスレッドで Cancel や Dispose を呼んでも互いに待ち続けることはありません。
		/// </summary>
		protected static object InvokerInvoke(ISynchronizeInvoke invoker, Delegate method, object[] args) {
			bool locked = Monitor.IsEntered(_syncTask);
			if (locked) {
				Monitor.Exit(_syncTask);
			}
			try {
				return invoker.Invoke(method, args);
			} finally {
				if (locked) {
					Monitor.Enter(_syncTask);
				}
			}
		}
	}
}
