/*
 * Exercises AsyncWebClient end to end. Each test subscribes to the client's events, starts a task,
 * and blocks on a TaskCompletionSource that an event handler completes. The assertions then check
 * the event arguments, the files or streams written, and the local server's request log or
 * concurrency counts. The FTP tests need the external server at FtpUrl. The nested ThreadInvoker
 * takes the role of a form's thread when it is set as the client's Invoker.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WebServiceClient;
using Xunit;

namespace WebServiceClient.Tests
{
	/// <summary>
	/// The generic client: HTTP text, stream and file downloads against LocalHttpServer, FTP jobs
	/// against vsftpd (tests/ftp-server.sh, FTP_TEST_URL), and the queue, wait and cancel rules.
	/// </summary>
	public class ClientTests : IDisposable
	{
		/// <summary>
		/// Read once per run; without FTP_TEST_URL the FTP tests expect a server on local port
		/// 2121.
		/// </summary>
		private static readonly string FtpUrl = Environment.GetEnvironmentVariable("FTP_TEST_URL") ?? "ftp://127.0.0.1:2121/";
		/// <summary>
		/// xUnit creates a new instance for each test, so every test gets its own server, client
		/// and folder. The folder name carries a 32-digit hex GUID so runs do not collide.
		/// </summary>
		private readonly LocalHttpServer _server = new LocalHttpServer();
		private readonly AsyncWebClient _client = new AsyncWebClient();
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));

		public ClientTests()
		{
			Directory.CreateDirectory(_folder);
			// Both wait settings start at -1 for every type; the Waits test is the only one here
			// that sets positive values.
			_client.SetTaskWaitTimeAll(-1);
			_client.SetRequestWaitTimeAll(-1);
		}

		/// <summary>
		/// The client is disposed before the server, and the recursive delete removes whatever the
		/// test wrote into its folder.
		/// </summary>
		public void Dispose()
		{
			_client.Dispose();
			_server.Dispose();
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Blocks for at most 15 s, so a timeout fails the test instead of hanging it. Handlers use
		/// TrySetResult, so a second raising is ignored here, and duplicates are caught by separate
		/// counters.
		/// </summary>
		private static T Wait<T>(TaskCompletionSource<T> done)
		{
			Assert.True(done.Task.Wait(15000), "timed out");
			return done.Task.Result;
		}

		private string Local(string name)
		{
			return Path.Combine(_folder, name);
		}

		[Fact]
		public void DownloadTextAsync_DecodesByCharsetAndSendsTheQuery()
		{
			var done = new TaskCompletionSource<HttpDownloadTextCompletedEventArgs>();
			_client.DownloadTextCompleted += (s, e) => done.TrySetResult(e);
			// The server's reply echoes the query after the greeting, so this checks both the
			// charset decoding of the Japanese text and that "q=1" was sent.
			_client.DownloadTextAsync(_server.Url + "/text", "", "q=1", null);
			HttpDownloadTextCompletedEventArgs args = Wait(done);
			Assert.Null(args.Response.Error);
			Assert.Equal("こんにちは q=1", args.Contents.Text);
		}

		[Fact]
		public void DownloadStreamAsync_LengthMinusOneReadsToTheEnd()
		{
			var done = new TaskCompletionSource<HttpDownloadStreamCompletedEventArgs>();
			_client.DownloadStreamCompleted += (s, e) => done.TrySetResult(e);
			MemoryStream stream = new MemoryStream();
			// Offset 0 and length -1 ask for everything. Size and Download must both equal the
			// data length, and the stream must be left at position 0.
			_client.DownloadStreamAsync(_server.Url + "/data", "", "", stream, 0, -1, null);
			HttpDownloadStreamCompletedEventArgs args = Wait(done);
			Assert.Null(args.Response.Error);
			Assert.Equal(LocalHttpServer.Data.Length, args.Contents.Size);
			Assert.Equal(args.Contents.Size, args.Contents.Download);
			Assert.Equal(0, stream.Position);
			Assert.Equal(LocalHttpServer.Data, stream.ToArray());
		}

		[Fact]
		public void DownloadStreamAsync_ResumeSendsRangeAndRefusesA200()
		{
			var done = new TaskCompletionSource<HttpDownloadStreamCompletedEventArgs>();
			_client.DownloadStreamCompleted += (s, e) => done.TrySetResult(e);
			MemoryStream stream = new MemoryStream();
			// Offset 1000 with length 500 sends Range bytes=1000- and writes the bytes at stream
			// offset 1000. That is why the first 1000 bytes of the stream are skipped before
			// comparing.
			_client.DownloadStreamAsync(_server.Url + "/data", "", "", stream, 1000, 500, null);
			Assert.Null(Wait(done).Response.Error);
			Assert.Contains("/data bytes=1000-", _server.Log);
			Assert.Equal(LocalHttpServer.Data.Skip(1000).Take(500), stream.ToArray().Skip(1000));

			done = new TaskCompletionSource<HttpDownloadStreamCompletedEventArgs>();
			var error = new TaskCompletionSource<Exception>();
			_client.TaskException += (s, e) => error.TrySetResult(e.Error);
			// With norange=1 the server ignores the Range and answers in full. The client is
			// expected to refuse this, reporting IOResumeException both in the completed arguments
			// and through TaskException.
			_client.DownloadStreamAsync(_server.Url + "/data", "", "norange=1", new MemoryStream(), 1000, -1, null);
			Assert.IsType<IOResumeException>(Wait(done).Response.Error);
			Assert.IsType<IOResumeException>(Wait(error));
		}

		[Fact]
		public void DownloadFileAsync_RaisesBeginProgressCompletedAndDetectsTheFormat()
		{
			var done = new TaskCompletionSource<HttpDownloadFileCompletedEventArgs>();
			long last = -1;
			int progress = 0;
			// A Begin handler may move the target.
			_client.DownloadFileBegin += (s, e) => e.Contents.FullPath = Local("moved.flv");
			// Progress may never go backwards and must end at the full length; last carries that
			// final value to the assertions.
			_client.DownloadFileProgress += (s, e) => { progress++; Assert.True(e.Contents.Download >= last); last = e.Contents.Download; };
			_client.DownloadFileCompleted += (s, e) => done.TrySetResult(e);
			// The target "video" has no extension. The Begin handler redirects it to moved.flv,
			// and the format analyzer identifies the downloaded bytes as FLV.
			_client.DownloadFileAsync(_server.Url + "/data", "", "", Local("video"), false, null);
			HttpDownloadFileCompletedEventArgs args = Wait(done);
			Assert.Null(args.Response.Error);
			Assert.True(progress > 0);
			Assert.Equal(LocalHttpServer.Data.Length, last);
			Assert.Equal(LocalHttpServer.Data, File.ReadAllBytes(Local("moved.flv")));
			Assert.Equal("FLV", args.Contents.FormatAnalyzer.Format);
			Assert.Equal(".flv", args.Contents.FormatAnalyzer.Extension);
		}

		[Fact]
		public void DownloadFileAsync_ResumesAfterTheExistingFile()
		{
			// A 40000-byte prefix of the data acts as the part already downloaded. With resume
			// true, the client asks for bytes=40000- and appends, giving Contents.Resume 40000 and
			// the complete file.
			File.WriteAllBytes(Local("part"), LocalHttpServer.Data.Take(40000).ToArray());
			var done = new TaskCompletionSource<HttpDownloadFileCompletedEventArgs>();
			_client.DownloadFileCompleted += (s, e) => done.TrySetResult(e);
			_client.DownloadFileAsync(_server.Url + "/data", "", "", Local("part"), true, null);
			HttpDownloadFileCompletedEventArgs args = Wait(done);
			Assert.Null(args.Response.Error);
			Assert.Equal(40000, args.Contents.Resume);
			Assert.Contains("/data bytes=40000-", _server.Log);
			Assert.Equal(LocalHttpServer.Data, File.ReadAllBytes(Local("part")));
		}

		[Fact]
		public void Cancel_StopsARunningTaskAndCompletesItOnceWithoutAnError()
		{
			int completed = 0, errors = 0;
			var done = new TaskCompletionSource<HttpDownloadFileCompletedEventArgs>();
			_client.TaskException += (s, e) => Interlocked.Increment(ref errors);
			// Cancel is called from inside the progress handler with the sender's own TaskId,
			// while the download is still running.
			_client.DownloadFileProgress += (s, e) => Assert.True(_client.Cancel(s.TaskId));
			_client.DownloadFileCompleted += (s, e) => { Interlocked.Increment(ref completed); done.TrySetResult(e); };
			_client.DownloadFileAsync(_server.Url + "/slow", "", "", Local("slow"), false, null);
			Assert.True(Wait(done).Response.Cancelled);
			// The pause lets any late second completion or TaskException show up before the counts
			// are checked. Requests 0 means the cancelled task has left the client.
			Thread.Sleep(300);
			Assert.Equal(1, completed);
			Assert.Equal(0, errors);
			Assert.Equal(0, _client.Requests);
		}

		[Fact]
		public void Cancel_OfAQueuedTaskCompletesItWithoutSendingIt()
		{
			// With one slot, the /delay task runs while the second task waits in the queue;
			// Requests counts both, hence 2.
			_client.MaxExecution = 1;
			var done = new TaskCompletionSource<HttpDownloadTextCompletedEventArgs>();
			_client.DownloadTextCompleted += (s, e) => { if ((string)s.Tag == "queued") done.TrySetResult(e); };
			_client.DownloadTextAsync(_server.Url + "/delay", "", "", "running");
			int queued = _client.DownloadTextAsync(_server.Url + "/text", "", "b=1", "queued");
			Assert.Equal(2, _client.Requests);
			Assert.True(_client.Cancel(queued));
			Assert.True(Wait(done).Response.Cancelled);
			// An unknown id and a type with no tasks both give false rather than throwing.
			Assert.False(_client.Cancel(-5));
			Assert.False(_client.CancelType((int)WebRequestType.FtpUpload));
			// The pause gives the running slot time to free, so a queued task that had not been
			// removed would show up in the server log.
			Thread.Sleep(500);
			Assert.DoesNotContain("/text?b=1", _server.Log);
		}

		[Fact]
		public void Queue_HoldsMaxExecutionAndTypeLimits_AndCountsAnErrorOnce()
		{
			// Two tasks may run at once overall, but only one DownloadText at a time. Five tasks
			// are started: the 404 text task, two delayed text tasks and two delayed stream tasks.
			_client.MaxExecution = 2;
			_client.SetTaskExecution((int)WebRequestType.DownloadText, 1);
			int completed = 0, errors = 0;
			var done = new TaskCompletionSource<bool>();
			// Both completed events feed one counter, and the fifth completion releases the wait.
			Action finished = () => { if (Interlocked.Increment(ref completed) == 5) done.TrySetResult(true); };
			_client.TaskException += (s, e) => { Interlocked.Increment(ref errors); Assert.IsType<System.Net.WebException>(e.Error); };
			_client.DownloadTextCompleted += (s, e) => finished();
			_client.DownloadStreamCompleted += (s, e) => finished();
			// The 404 fails first.
			_client.DownloadTextAsync(_server.Url + "/missing", "", "", null);
			for (int i = 0; i < 2; i++)
			{
				_client.DownloadTextAsync(_server.Url + "/delay", "", "tag=text", null);
				_client.DownloadStreamAsync(_server.Url + "/delay", "", "tag=stream", new MemoryStream(), 0, -1, null);
			}
			Wait(done);
			Thread.Sleep(200);
			Assert.Equal(5, completed);
			// The 404 raises exactly one TaskException, a WebException, even though its task also
			// completes.
			Assert.Equal(1, errors);
			// The server records the peak number of concurrent requests per key. The text tasks
			// never overlapped, and the entry under the empty key reached the overall limit of 2.
			Assert.Equal(1, _server.MaxActive["text"]);
			Assert.Equal(2, _server.MaxActive[""]);
			Assert.Equal(0, _client.Requests);
		}

		[Fact]
		public void Waits_TaskWaitSpacesTasksOfATypeAndRequestWaitDelaysEachRequest()
		{
			long[] times = new long[3];
			var done = new TaskCompletionSource<bool>();
			int count = -1;
			Stopwatch watch = new Stopwatch();
			// count starts at -1, so the warm-up completion brings it to 0 and the three timed
			// tasks bring it to 3. The warm-up has a null tag and so records no time.
			Action<object> finished = tag => { if (tag != null) times[(int)tag] = watch.ElapsedMilliseconds; if (Interlocked.Increment(ref count) == 3) done.TrySetResult(true); };
			_client.DownloadTextCompleted += (s, e) => finished(s.Tag);
			_client.DownloadStreamCompleted += (s, e) => finished(s.Tag);
			// A first request warms up the HTTP stack, whose one-time start would blur the times.
			_client.DownloadStreamAsync(_server.Url + "/text", "", "", new MemoryStream(), 0, -1, null);
			// The timed settings are applied only after the warm-up has completed.
			SpinWait.SpinUntil(() => count == 0, 15000);
			_client.SetTaskWaitTime((int)WebRequestType.DownloadText, 600);
			_client.SetRequestWaitTimeAll(300);
			watch.Start();
			_client.DownloadTextAsync(_server.Url + "/text", "", "", 0);
			_client.DownloadTextAsync(_server.Url + "/text", "", "", 1);
			_client.DownloadStreamAsync(_server.Url + "/data", "", "", new MemoryStream(), 0, -1, 2);
			Wait(done);
			string message = string.Join(", ", times);
			// Thresholds sit 20 ms below the nominal 300 and 900 ms to allow for timer resolution.
			// The stream task is of another type and pays only the 300 ms request wait.
			Assert.True(times[0] >= 280, "request wait before the first request: " + message);
			// The second text task starts 600 ms after the first started, then waits 300 ms itself.
			Assert.True(times[1] >= 880, "task wait between text tasks: " + message);
			Assert.True(times[2] < times[1], "another type is not held back: " + message);
		}

		[Fact]
		public void Invoker_RaisesCompletedAndTaskExceptionOnItsThread()
		{
			using (ThreadInvoker invoker = new ThreadInvoker())
			{
				// With Invoker set, the test expects both Completed and TaskException to be raised
				// on the invoker's thread; /missing produces both events.
				_client.Invoker = invoker;
				var done = new TaskCompletionSource<bool>();
				int errorThread = 0;
				_client.TaskException += (s, e) => errorThread = Thread.CurrentThread.ManagedThreadId;
				_client.DownloadTextCompleted += (s, e) => done.TrySetResult(Thread.CurrentThread.ManagedThreadId == invoker.ThreadId);
				_client.DownloadTextAsync(_server.Url + "/missing", "", "", null);
				Assert.True(Wait(done));
				// errorThread is read only after Completed fired, so this relies on TaskException
				// being raised before Completed.
				Assert.Equal(invoker.ThreadId, errorThread);
			}
		}

		[Fact]
		public void FailedRequestReportsItsCompletionOnce()
		{
			int completions = 0;
			// As in VideoInfoTests.Await, the request runs without the test runner's context.
			SynchronizationContext.SetSynchronizationContext(null);
			// The request is built directly, with AsyncWebInfo supplying the session, the format
			// analyzer and the completion callback whose calls are counted.
			AsyncWebRequest.AsyncWebInfo info = new AsyncWebRequest.AsyncWebInfo();
			info.SessionInfo = new SessionInfo();
			info.FormatAnalyzer = new FormatAnalyzer();
			info.AsyncCompleted = (request, response, args) => completions++;
			using (HttpDownloadTextRequest request = new HttpDownloadTextRequest(info))
			{
				request.SetParam(_server.Url + "/missing", "", "");
				// GetResponse runs synchronously. A 404 leaves a WebException in Error, and the
				// callback must have run exactly once, Dispose included.
				request.GetResponse();
				Assert.IsType<System.Net.WebException>(request.Error);
			}
			Assert.Equal(1, completions);
		}

		// The completed handler runs on the invoker's thread while the request completes.
		[Fact]
		public void Invoker_CompletedHandlerMayCancelAndDisposeTheRequest()
		{
			using (ThreadInvoker invoker = new ThreadInvoker())
			{
				_client.Invoker = invoker;
				var done = new TaskCompletionSource<bool>();
				// The handler cancels every task and disposes its own sender from inside the
				// completion, yet Requests must still fall to 0.
				_client.DownloadTextCompleted += (s, e) => { _client.CancelAll(); s.Dispose(); done.TrySetResult(true); };
				_client.DownloadTextAsync(_server.Url + "/text", "", "", null);
				Assert.True(Wait(done));
				SpinWait.SpinUntil(() => _client.Requests == 0, 5000);
				Assert.Equal(0, _client.Requests);
			}
		}

		[Fact]
		public void FtpListDirectoryAsync_ListsDetailsAndNames()
		{
			var done = new TaskCompletionSource<FtpListDirectoryCompletedEventArgs>();
			_client.FtpListDirectoryCompleted += (s, e) => done.TrySetResult(e);
			// true asks for the detailed listing with sizes and attributes, while false gives
			// names only. The sizes are those of the files the FTP server is prepared with.
			_client.FtpListDirectoryAsync(FtpUrl, true, null);
			FtpListEntries entries = Wait(done).Contents.Entries;
			Assert.Equal(10, entries.FindEntry("hello.txt").Size);
			Assert.Equal(100000, entries.FindEntry("data.bin").Size);
			Assert.StartsWith("d", entries.FindEntry("pub").Attribute);

			done = new TaskCompletionSource<FtpListDirectoryCompletedEventArgs>();
			_client.FtpListDirectoryAsync(FtpUrl, false, null);
			Assert.True(Wait(done).Contents.Entries.Contains("hello.txt"));

			done = new TaskCompletionSource<FtpListDirectoryCompletedEventArgs>();
			_client.FtpListDirectoryAsync(FtpUrl + "missing/", true, null);
			// A missing directory surfaces as FtpListDirectoryException in the completed
			// arguments.
			Assert.IsType<FtpListDirectoryException>(Wait(done).Response.Error);
		}

		/// <summary>
		/// The handler is removed after each call so later transfers in the same test do not
		/// complete an earlier TaskCompletionSource. Any error fails the test here.
		/// </summary>
		private FtpUploadFileCompletedEventArgs Upload(string local, string remote, bool isCreateNew)
		{
			var done = new TaskCompletionSource<FtpUploadFileCompletedEventArgs>();
			AsyncWebClient.FtpUploadFileCompletedDelegate handler = (s, e) => done.TrySetResult(e);
			_client.FtpUploadFileCompleted += handler;
			_client.FtpUploadFileAsync(local, remote, true, isCreateNew, null);
			FtpUploadFileCompletedEventArgs args = Wait(done);
			_client.FtpUploadFileCompleted -= handler;
			Assert.Null(args.Response.Error);
			return args;
		}

		/// <summary>
		/// Same pattern as Upload; with resume true the transfer continues after the bytes the
		/// local file already holds.
		/// </summary>
		private FtpDownloadFileCompletedEventArgs Download(string remote, string local, bool resume)
		{
			var done = new TaskCompletionSource<FtpDownloadFileCompletedEventArgs>();
			AsyncWebClient.FtpDownloadFileCompletedDelegate handler = (s, e) => done.TrySetResult(e);
			_client.FtpDownloadFileCompleted += handler;
			_client.FtpDownloadFileAsync(remote, local, true, resume, null);
			FtpDownloadFileCompletedEventArgs args = Wait(done);
			_client.FtpDownloadFileCompleted -= handler;
			Assert.Null(args.Response.Error);
			return args;
		}

		[Fact]
		public void FtpUploadAndDownload_TransferAFileWithProgress()
		{
			// A fresh GUID file name under pub/ keeps runs apart on the shared FTP server.
			string remote = FtpUrl + "pub/" + Guid.NewGuid().ToString("N") + ".bin";
			File.WriteAllBytes(Local("up.bin"), LocalHttpServer.Data);
			long uploaded = 0, downloaded = 0;
			// The progress handlers keep the last reported count, which must equal the data length
			// at the end.
			_client.FtpUploadFileProgress += (s, e) => uploaded = e.Contents.Upload;
			_client.FtpDownloadFileProgress += (s, e) => downloaded = e.Contents.Download;
			Upload(Local("up.bin"), remote, true);
			FtpDownloadFileCompletedEventArgs args = Download(remote, Local("down.bin"), false);
			Assert.Equal(LocalHttpServer.Data.Length, args.Contents.Size);
			Assert.Equal(LocalHttpServer.Data.Length, uploaded);
			Assert.Equal(LocalHttpServer.Data.Length, downloaded);
			Assert.Equal(LocalHttpServer.Data, File.ReadAllBytes(Local("down.bin")));
		}

		[Fact]
		public void FtpResume_AppendsTheRestOfAnUploadAndRestartsADownload()
		{
			string remote = FtpUrl + "pub/" + Guid.NewGuid().ToString("N") + ".bin";
			File.WriteAllBytes(Local("up.bin"), LocalHttpServer.Data.Take(30000).ToArray());
			// The first upload of 30000 bytes creates the remote file. The second, with
			// isCreateNew false and the full data locally, is expected to send only the rest,
			// reporting Resume 30000.
			Upload(Local("up.bin"), remote, true);
			File.WriteAllBytes(Local("up.bin"), LocalHttpServer.Data);
			Assert.Equal(30000, Upload(Local("up.bin"), remote, false).Contents.Resume);

			File.WriteAllBytes(Local("down.bin"), LocalHttpServer.Data.Take(50000).ToArray());
			// A local 50000-byte prefix makes the download restart at 50000 and fill in the
			// remaining bytes.
			Assert.Equal(50000, Download(remote, Local("down.bin"), true).Contents.Resume);
			Assert.Equal(LocalHttpServer.Data, File.ReadAllBytes(Local("down.bin")));
		}

		/// <summary>An ISynchronizeInvoke that runs delegates on its own thread, like a form.</summary>
		internal sealed class ThreadInvoker : ISynchronizeInvoke, IDisposable
		{
			/// <summary>
			/// Actions wait here until the single worker thread takes them in order.
			/// </summary>
			private readonly System.Collections.Concurrent.BlockingCollection<Action> _queue = new System.Collections.Concurrent.BlockingCollection<Action>();
			private readonly Thread _thread;

			public ThreadInvoker()
			{
				// The loop ends only once Dispose marks the queue complete and it drains. As a
				// background thread, it does not keep the process alive.
				_thread = new Thread(() => { foreach (Action action in _queue.GetConsumingEnumerable()) action(); });
				_thread.IsBackground = true;
				_thread.Start();
			}

			public int ThreadId { get { return _thread.ManagedThreadId; } }
			/// <summary>
			/// True on every thread except the worker, which tells callers to go through Invoke.
			/// </summary>
			public bool InvokeRequired { get { return Thread.CurrentThread != _thread; } }

			/// <summary>
			/// Queues the delegate and blocks the caller until the worker has run it, then returns
			/// its result or rethrows its exception on the caller's thread.
			/// </summary>
			public object Invoke(Delegate method, object[] args)
			{
				object result = null;
				Exception error = null;
				using (ManualResetEvent finished = new ManualResetEvent(false))
				{
					_queue.Add(() => { try { result = method.DynamicInvoke(args); } catch (Exception ex) { error = ex; } finished.Set(); });
					finished.WaitOne();
				}
				if (error != null) throw error;
				return result;
			}

			/// <summary>
			/// Only the synchronous Invoke is implemented.
			/// </summary>
			public IAsyncResult BeginInvoke(Delegate method, object[] args) { throw new NotSupportedException(); }
			public object EndInvoke(IAsyncResult result) { throw new NotSupportedException(); }
			/// <summary>
			/// Lets the worker finish the queued actions and exit; a later Invoke throws from
			/// BlockingCollection.Add.
			/// </summary>
			public void Dispose() { _queue.CompleteAdding(); }
		}
	}
}
