/*
 * Serves fixed HTTP replies on the loopback interface for client tests. The constructor picks a
 * free port and starts an accept loop: OnContext re-arms itself and hands each request to Handle
 * on the thread pool, so requests run at the same time. Handle logs each request to Log and then
 * dispatches on the path. /delay requests share _active and MaxActive through Enter under _sync.
 * Dispose closes the listener, which ends the accept loop and stops /slow partway through.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebServiceClient.Tests
{
	/// <summary>
	/// Test helper: a small HTTP server on 127.0.0.1 (a random free port) for the generic client jobs.
	///   /text?..    Shift_JIS text "こんにちは " + the query string
	///   /data       Data bytes (starting "FLV"); honours "Range: bytes=N-" with 206, unless ?norange=1
	///   /slow       Data bytes sent in 1000-byte chunks every 50 ms (for cancel tests)
	///   /delay      an empty 200 after 300 ms, counting how many run at once (per ?tag= and in total)
	///   other       404
	/// </summary>
	public sealed class LocalHttpServer : IDisposable
	{
		/// <summary>
		/// 100000 bytes, so /slow sends exactly 100 chunks of 1000.
		/// </summary>
		public static readonly byte[] Data = MakeData(100000);
		private readonly HttpListener _listener = new HttpListener();
		private readonly object _sync = new object();
		private readonly Dictionary<string, int> _active = new Dictionary<string, int>();
		public readonly Dictionary<string, int> MaxActive = new Dictionary<string, int>();
		public readonly List<string> Log = new List<string>();
		public readonly string Url;

		public LocalHttpServer()
		{
			// Binding to port 0 lets the OS pick a free port; the probe is stopped so the listener
			// can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			_listener.Prefixes.Add(Url + "/");
			_listener.Start();
			_listener.BeginGetContext(OnContext, null);
		}

		private static byte[] MakeData(int size)
		{
			byte[] data = new byte[size];
			for (int i = 0; i < size; i++)
			{
				// The pattern repeats every 251 bytes, so a body served from the wrong offset
				// differs from the expected bytes.
				data[i] = (byte)(i % 251);
			}
			data[0] = (byte)'F'; data[1] = (byte)'L'; data[2] = (byte)'V';
			return data;
		}

		private void OnContext(IAsyncResult result)
		{
			HttpListenerContext context;
			try
			{
				// Once Dispose has closed the listener, EndGetContext throws and the catch ends
				// the loop without re-arming it.
				context = _listener.EndGetContext(result);
				// Re-armed before this request is handled, so the next request is accepted while
				// this one is still running.
				_listener.BeginGetContext(OnContext, null);
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string range = request.Headers["Range"];
			lock (_sync)
			{
				Log.Add(request.Url.PathAndQuery + (range != null ? " " + range : ""));
			}
			try
			{
				switch (request.Url.AbsolutePath)
				{
					case "/text":
						response.ContentType = "text/plain; charset=shift_jis";
						Write(response, Encoding.GetEncoding("shift_jis").GetBytes("こんにちは " + request.Url.Query.TrimStart('?')), 0);
						break;
					case "/data":
						long start = 0;
						if (range != null && request.QueryString["norange"] == null)
						{
							// Example: "bytes=40000-" gives start 40000 and Content-Range "bytes
							// 40000-99999/100000", and Write then sends 60000 bytes.
							start = long.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
							response.StatusCode = 206;
							response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, Data.Length - 1, Data.Length));
						}
						Write(response, Data, (int)start);
						break;
					case "/slow":
						response.ContentLength64 = Data.Length;
						// Stops with the server, so a cancelled test leaves no thread writing on.
						for (int i = 0; i < Data.Length && _listener.IsListening; i += 1000)
						{
							response.OutputStream.Write(Data, i, 1000);
							response.OutputStream.Flush();
							Thread.Sleep(50);
						}
						break;
					case "/delay":
						string tag = request.QueryString["tag"] ?? "";
						Enter(tag, 1);
						// A tagged request also raises the total kept under "". For an untagged
						// request the first call has already counted it under "", so this call
						// adds 0 and the request is not counted twice.
						Enter("", tag == "" ? 0 : 1);
						Thread.Sleep(300);
						Enter(tag, -1);
						Enter("", tag == "" ? 0 : -1);
						Write(response, new byte[0], 0);
						break;
					default:
						response.StatusCode = 404;
						Write(response, Encoding.ASCII.GetBytes("not found"), 0);
						break;
				}
				response.Close();
			}
			catch (Exception)
			{
				// Any failure, such as the client leaving during a write, drops the connection
				// instead of closing the response normally.
				response.Abort();
			}
		}

		private void Enter(string tag, int delta)
		{
			lock (_sync)
			{
				int count;
				_active.TryGetValue(tag, out count);
				_active[tag] = count + delta;
				int max;
				MaxActive.TryGetValue(tag, out max);
				// Keeps the highest count seen. For example, three tagged requests overlapping in
				// their 300 ms sleep leave MaxActive[tag] at 3.
				MaxActive[tag] = Math.Max(max, count + delta);
			}
		}

		private static void Write(HttpListenerResponse response, byte[] data, int offset)
		{
			response.ContentLength64 = data.Length - offset;
			response.OutputStream.Write(data, offset, data.Length - offset);
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
