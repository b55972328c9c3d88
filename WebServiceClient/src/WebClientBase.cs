/*
 * Queues asynchronous web requests and starts them under a global concurrency limit and a per-type
 * limit, spacing the starts of requests of the same type. StartRequest appends to the waiting list
 * and calls Dispatch, which moves eligible requests to the running list in queue order, reserves a
 * start time for each and begins them outside the lock. On its own thread each request calls
 * AsyncBeginHandler, which sleeps until the reserved time or aborts if cancelled; on completion
 * AsyncCompletedHandler removes it and dispatches again. All queue state is guarded by _syncQueue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace WebServiceClient
{
	/// <summary>
	/// 非同期の Web 要求をキューに入れ、同時実行数と種別ごとの実行数の上限を守って実行する
	/// クライアントの基本クラスです。
	/// </summary>
	[DebuggerDisplay("Requests = {Requests}, MaxExecution = {MaxExecution}")]
	[ComVisible(false)]
	public abstract class WebClientBase : IWebClient
	{
		#region Delegates
		/// <summary>
		/// 非同期処理で発生した例外を通知するメソッドを表します。
		/// </summary>
		public delegate void AsyncWebExceptionDelegate(AsyncWebRequest sender, AsyncWebExceptionEventArgs args);
		#endregion

		#region Constants
		protected const int MaxExecutionLimitValue = 10;
		protected const int DefaultMaxRequestValue = 4;
		protected const int DefaultMaxTypeRequestValue = 2;
		protected const int DefaultTaskWaitTimeValue = 1000;
		protected const int DefaultRequestWaitTimeValue = 250;
		protected const int DefaultIntervalValue = 100;
		#endregion

		#region Fields
		/// <summary>
		/// Static, so task ids are unique across every client in the process; the first id handed
		/// out is 1.
		/// </summary>
		private static int _lastTaskId;
		private readonly object _syncQueue = new object();
		// 待機中の要求 (キューの順)
		private readonly List<AsyncWebRequest> _waiting = new List<AsyncWebRequest>();
		// 実行中の要求
		private readonly List<AsyncWebRequest> _running = new List<AsyncWebRequest>();
		/// <summary>
		/// Per-type running limit; a type without an entry uses DefaultMaxTypeRequestValue (2).
		/// </summary>
		private readonly Dictionary<int, int> _typeExecution = new Dictionary<int, int>();
		/// <summary>
		/// Per-type override of _taskWaitTime; a type without an entry uses the client-wide value.
		/// </summary>
		private readonly Dictionary<int, int> _typeWaitTime = new Dictionary<int, int>();
		// 種別ごとの最後のタスク開始時刻と、実行中の要求の開始時刻 (Stopwatch のミリ秒)
		private readonly Dictionary<int, long> _typeLastStart = new Dictionary<int, long>();
		private readonly Dictionary<AsyncWebRequest, long> _startAt = new Dictionary<AsyncWebRequest, long>();
		/// <summary>
		/// Monotonic time source for reserved start times, unaffected by changes to the wall clock.
		/// </summary>
		private readonly Stopwatch _clock = Stopwatch.StartNew();
		protected SessionInfo _sessionInfo;
		protected ISynchronizeInvoke _invoker;
		protected IFormatAnalyzer _formatAnalyzer;
		protected int _maxExecution;
		protected int _interval;
		protected int _taskWaitTime;
		protected int _requestWaitTime;
		protected bool _isDisposed;
		#endregion

		#region Events
		/// <summary>
		/// 呼び出しの実行時に例外が発生した場合に発生するイベント。
		/// </summary>
		public event AsyncWebExceptionDelegate TaskException;
		#endregion

		#region Constructor
		protected WebClientBase()
		{
			this._sessionInfo = new SessionInfo();
			this._formatAnalyzer = new FormatAnalyzer();
			this._maxExecution = DefaultMaxRequestValue;
			this._interval = DefaultIntervalValue;
			this._taskWaitTime = DefaultTaskWaitTimeValue;
			this._requestWaitTime = DefaultRequestWaitTimeValue;
		}
		#endregion

		#region Properties
		public ISynchronizeInvoke Invoker
		{
			get { return this._invoker; }
			set { this._invoker = value; }
		}

		public IFormatAnalyzer FormatAnalyzer
		{
			get { return this._formatAnalyzer; }
			set { this._formatAnalyzer = value; }
		}

		/// <summary>
		/// 同時に実行する最大数を取得、設定する。1 から <see cref="MaxExecutionLimit"/> まで。
		/// </summary>
		public int MaxExecution
		{
			get { return this._maxExecution; }
			set
			{
				if (value < 1 || value > MaxExecutionLimitValue)
				{
					throw new ArgumentOutOfRangeException("value");
				}
				this._maxExecution = value;
				// Raising the limit starts waiting requests at once; lowering it cancels nothing
				// and only holds back new starts.
				Dispatch();
			}
		}

		/// <summary>
		/// 待機中と実行中の要求の数を取得する。
		/// </summary>
		public int Requests
		{
			get
			{
				lock (this._syncQueue)
				{
					return this._waiting.Count + this._running.Count;
				}
			}
		}

		public int Interval
		{
			get { return this._interval; }
			set { this._interval = value; }
		}

		public int MaxExecutionLimit
		{ get { return MaxExecutionLimitValue; } }

		public int DefaultMaxRequest
		{ get { return DefaultMaxRequestValue; } }

		public int DefaultMaxTypeRequest
		{ get { return DefaultMaxTypeRequestValue; } }

		public int DefaultTaskWaitTime
		{ get { return DefaultTaskWaitTimeValue; } }

		public int DefaultRequestWaitTime
		{ get { return DefaultRequestWaitTimeValue; } }

		public int DefaultInterval
		{ get { return DefaultIntervalValue; } }
		#endregion

		#region Methods
		public virtual void Dispose()
		{
			if (!this._isDisposed)
			{
				this._isDisposed = true;
				CancelAll();
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// 最上位の要求に与える初期化情報を作成します。
		/// </summary>
		protected AsyncWebRequest.AsyncWebInfo CreateWebInfo(int typeId, object userState)
		{
			AsyncWebRequest.AsyncWebInfo info = new AsyncWebRequest.AsyncWebInfo();
			info.TaskId = Interlocked.Increment(ref _lastTaskId);
			// These values are copied into the info, so later changes to wait time or interval
			// affect only requests created afterwards.
			info.WaitTime = this._requestWaitTime;
			info.Interval = this._interval;
			info.SessionInfo = this._sessionInfo;
			info.Invoker = this._invoker;
			info.FormatAnalyzer = this._formatAnalyzer;
			info.Tag = userState;
			info.AsyncBegin = new AsyncWebRequest.AsyncBeginEventHandler(AsyncBeginHandler);
			info.AsyncCompleted = new AsyncWebRequest.AsyncCompletedEventHandler(AsyncCompletedHandler);
			info.TaskException = new AsyncWebRequest.TaskExceptionEventHandler(TaskExceptionHandler);
			return info;
		}

		/// <summary>
		/// 要求をキューに入れ、実行数の上限が許す場合は開始します。
		/// </summary>
		/// <returns>要求のタスク ID。</returns>
		protected int StartRequest(AsyncWebRequest request)
		{
			if (this._isDisposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
			// The id comes from the request's initializer, so it is known before the request is
			// queued.
			int taskId = request.TaskId;
			lock (this._syncQueue)
			{
				this._waiting.Add(request);
			}
			Dispatch();
			return taskId;
		}

		/// <summary>
		/// URL の内容をテキストとして非同期にダウンロードする要求を、指定した種別で開始します。
		/// </summary>
		/// <param name="param">'?' を含まないクエリ文字列。空の場合は付加しません。</param>
		/// <returns>タスク ID。</returns>
		protected int StartDownloadText(int typeId, string url, string referer, string param, AsyncWebClient.DownloadTextCompletedDelegate completed, object userState)
		{
			HttpDownloadTextRequest request = new HttpDownloadTextRequest(CreateWebInfo(typeId, userState));
			request.SetParam(url, referer, param);
			request.DownloadTextCompleted += completed;
			return StartRequest(request);
		}

		/// <summary>
		/// URL の内容を、start の位置から length バイト (-1 は最後まで) ストリームに非同期にダウンロードする要求を、
		/// 指定した種別で開始します。
		/// </summary>
		/// <returns>タスク ID。</returns>
		protected int StartDownloadStream(int typeId, string url, string referer, string param, Stream stream, long start, long length, AsyncWebClient.DownloadStreamCompletedDelegate completed, object userState)
		{
			HttpDownloadStreamRequest request = new HttpDownloadStreamRequest(CreateWebInfo(typeId, userState));
			request.SetParam(url, referer, param, stream, start, length);
			request.DownloadStreamCompleted += completed;
			return StartRequest(request);
		}

		/// <summary>
		/// URL の内容をファイルに非同期にダウンロードする要求を、指定した種別で開始します。resume が true で
		/// ファイルが存在する場合は、ファイルの長さの位置から続きをダウンロードします。
		/// </summary>
		/// <returns>タスク ID。</returns>
		protected int StartDownloadFile(int typeId, string url, string referer, string param, string fullPath, bool resume, AsyncWebClient.DownloadFileBeginDelegate begin, AsyncWebClient.DownloadFileProgressDelegate progress, AsyncWebClient.DownloadFileCompletedDelegate completed, object userState)
		{
			// Resuming starts at the current file length: a 4096-byte partial file continues from
			// byte 4096.
			long start = (resume && File.Exists(fullPath)) ? new FileInfo(fullPath).Length : 0L;
			HttpDownloadFileRequest request = new HttpDownloadFileRequest(CreateWebInfo(typeId, userState));
			request.SetParam(url, referer, param, fullPath, start);
			request.DownloadFileBegin += begin;
			request.DownloadFileProgress += progress;
			request.DownloadFileCompleted += completed;
			return StartRequest(request);
		}

		/// <summary>
		/// 種別ごとの同時実行数を設定します。
		/// </summary>
		protected void SetTypeExecution(int typeId, int max)
		{
			lock (this._syncQueue)
			{
				this._typeExecution[typeId] = max;
			}
			Dispatch();
		}

		/// <summary>
		/// 種別ごとのタスクの待ち時間を設定します (-1 は待ち時間なし)。
		/// </summary>
		protected void SetTypeWaitTime(int typeId, int milliseconds)
		{
			lock (this._syncQueue)
			{
				// No Dispatch here; the value only affects start times reserved later.
				this._typeWaitTime[typeId] = milliseconds;
			}
		}

		public void SetTaskWaitTimeAll(int waitTime)
		{
			lock (this._syncQueue)
			{
				this._taskWaitTime = waitTime;
				// Clearing the overrides makes every type use the new value.
				this._typeWaitTime.Clear();
			}
		}

		public void SetRequestWaitTimeAll(int waitTime)
		{
			this._requestWaitTime = waitTime;
		}

		public bool Cancel(int taskId)
		{
			return CancelWhere(delegate(AsyncWebRequest request) { return request.TaskId == taskId; });
		}

		public bool CancelType(int typeId)
		{
			return CancelWhere(delegate(AsyncWebRequest request) { return request.TypeId == typeId; });
		}

		public void CancelAll()
		{
			CancelWhere(delegate(AsyncWebRequest request) { return true; });
		}

		/// <summary>
		/// 条件に合う要求をキャンセルします。待機中の要求はすぐに開始され、キャンセルされたものとして完了します。
		/// </summary>
		private bool CancelWhere(Predicate<AsyncWebRequest> match)
		{
			// Matching waiting requests are moved to running and begun, so they finish through the
			// normal completion path; they have no reserved start, so AsyncBeginHandler does not
			// wait and aborts because they are cancelled. They are not counted against the limits.
			List<AsyncWebRequest> targets = new List<AsyncWebRequest>();
			List<AsyncWebRequest> starts = new List<AsyncWebRequest>();
			lock (this._syncQueue)
			{
				foreach (AsyncWebRequest request in this._running)
				{
					if (match(request))
					{
						targets.Add(request);
					}
				}
				foreach (AsyncWebRequest request in this._waiting.ToArray())
				{
					if (match(request))
					{
						this._waiting.Remove(request);
						this._running.Add(request);
						targets.Add(request);
						starts.Add(request);
					}
				}
			}
			// AsyncWebRequest.Cancel takes the requests' shared lock, which completion holds while
			// it calls back into this client, so it runs outside the queue lock.
			foreach (AsyncWebRequest request in targets)
			{
				try
				{
					// A request already disposed is skipped without error.
					request.Cancel();
				}
				catch (ObjectDisposedException)
				{
				}
			}
			foreach (AsyncWebRequest request in starts)
			{
				// Begun only after Cancel, so the request is already cancelled when it starts.
				request.BeginGetResponse();
			}
			return targets.Count > 0;
		}

		/// <summary>
		/// 実行数の上限が許す限り、待機中の要求をキューの順に開始します。
		/// </summary>
		private void Dispatch()
		{
			List<AsyncWebRequest> starts = new List<AsyncWebRequest>();
			lock (this._syncQueue)
			{
				// Iterates a copy because matches are removed from the list during the loop.
				foreach (AsyncWebRequest request in this._waiting.ToArray())
				{
					// The global limit stops the scan, but a request whose type is full is skipped
					// and later requests of other types may still start, so order is kept only
					// within a type.
					if (this._running.Count >= this._maxExecution)
					{
						break;
					}
					if (CountRunning(request.TypeId) < GetTypeExecution(request.TypeId))
					{
						this._waiting.Remove(request);
						this._running.Add(request);
						// The start time is reserved at dispatch, in queue order, before the
						// request begins.
						this._startAt[request] = ReserveStart(request.TypeId);
						starts.Add(request);
					}
				}
			}
			foreach (AsyncWebRequest request in starts)
			{
				request.BeginGetResponse();
			}
		}

		private int CountRunning(int typeId)
		{
			int count = 0;
			foreach (AsyncWebRequest request in this._running)
			{
				if (request.TypeId == typeId)
				{
					count++;
				}
			}
			return count;
		}

		private int GetTypeExecution(int typeId)
		{
			int max;
			return this._typeExecution.TryGetValue(typeId, out max) ? max : DefaultMaxTypeRequestValue;
		}

		/// <summary>
		/// キューの順に、同じ種別の前のタスクの開始からタスクの待ち時間が過ぎた時刻を開始時刻として予約します。
		/// </summary>
		private long ReserveStart(int typeId)
		{
			int waitTime;
			if (!this._typeWaitTime.TryGetValue(typeId, out waitTime))
			{
				waitTime = this._taskWaitTime;
			}
			long start = this._clock.ElapsedMilliseconds;
			long last;
			// Example: wait 1000, last reserved start 5000, now 5300 gives 6000; that becomes the
			// new last, so the next request of the type gets 7000. A wait of 0 or -1 means start
			// now.
			if (waitTime > 0 && this._typeLastStart.TryGetValue(typeId, out last) && last + waitTime > start)
			{
				start = last + waitTime;
			}
			this._typeLastStart[typeId] = start;
			return start;
		}

		/// <summary>
		/// 要求のスレッドで、予約した開始時刻まで待機します。待機中にキャンセルされた場合は中止します。
		/// </summary>
		private void AsyncBeginHandler(AsyncWebRequest request)
		{
			if (request.Cancelled)
			{
				throw new AbortRequestException();
			}
			long wait = 0L;
			lock (this._syncQueue)
			{
				long start;
				if (this._startAt.TryGetValue(request, out start))
				{
					// Requests begun by CancelWhere have no entry and wait 0.
					wait = start - this._clock.ElapsedMilliseconds;
				}
			}
			// Waits on the request's handle up to the reserved time; a signal before the timeout
			// aborts the request instead of sending it.
			if (wait > 0L && request.WaitOne((int)wait, false))
			{
				throw new AbortRequestException();
			}
			if (request.Cancelled)
			{
				throw new AbortRequestException();
			}
		}

		/// <summary>
		/// 要求の完了でキューから外し、次の要求を開始します。キューにない要求では何もしません。
		/// 要求はここで破棄しません (呼び出し元がこの後も要求を使うため)。
		/// </summary>
		private void AsyncCompletedHandler(AsyncWebRequest request, WebResponse response, EventArgs args)
		{
			bool removed;
			lock (this._syncQueue)
			{
				// A request not in the running list does not trigger Dispatch, so a repeated
				// completion starts nothing.
				removed = this._running.Remove(request);
				this._startAt.Remove(request);
			}
			if (removed)
			{
				Dispatch();
			}
		}

		private void TaskExceptionHandler(AsyncWebRequest request, AsyncWebExceptionEventArgs args)
		{
			OnTaskException(request, args);
		}

		/// <summary>
		/// TaskException イベントを Invoker のスレッドで発生させます。
		/// </summary>
		protected virtual void OnTaskException(AsyncWebRequest request, AsyncWebExceptionEventArgs args)
		{
			// Copied to a local so a concurrent unsubscribe cannot leave a null between the check
			// and the call.
			AsyncWebExceptionDelegate handler = this.TaskException;
			if (handler != null)
			{
				ISynchronizeInvoke invoker = this._invoker;
				if (invoker != null && invoker.InvokeRequired)
				{
					// Invoke is synchronous, so the request thread blocks until the handler
					// returns on the invoker's thread.
					invoker.Invoke(handler, new object[] { request, args });
				}
				else
				{
					handler(request, args);
				}
			}
		}
		#endregion
	}
}
