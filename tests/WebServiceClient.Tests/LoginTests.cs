/*
 * Tests NicoServiceClient's login and login-state calls by checking what each completed event
 * carries. The client's methods return at once and report through events. Each test therefore
 * attaches a handler that completes a TaskCompletionSource, then awaits it through WaitFor with a
 * 30-second limit. Login-state tests point BROWSER_COOKIE_DIR at one of the cookie folders that
 * PrepareBrowser builds once per run. That variable is process-wide, but the assembly-level
 * setting in ProgramTests makes tests run one at a time, so no other test changes it during a
 * test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using WebServiceClient.NicoVideo;
using Xunit;

namespace WebServiceClient.Tests
{
	/// <summary>
	/// Login and login state through NicoServiceClient against the site's stand-in (http_proxy) and
	/// the browser's stand-in (stubs/browser). Each test uses its own client, so no session cookie
	/// leaks from one test into another.
	/// </summary>
	public class LoginTests
	{
		private const int Timeout = 30000;

		/// <summary>
		/// Internal so that ProgramTests uses the same folders; Lazy runs the two scripts only on
		/// first use and shares the result.
		/// </summary>
		internal static readonly Lazy<string> CookieFolders = new Lazy<string>(PrepareBrowser);

		/// <summary>
		/// Builds the browser's stand-in next to WebServiceClient.dll and makes its cookie folders
		/// (live/, expired/).
		/// </summary>
		private static string PrepareBrowser()
		{
			string bin = Path.GetDirectoryName(typeof(NicoServiceClient).Assembly.Location);
			string root = bin;
			// Walks up from the folder of the binaries to the first ancestor that holds
			// stubs/browser.
			while (!Directory.Exists(Path.Combine(root, "stubs", "browser")))
			{
				root = Path.GetDirectoryName(root);
			}
			string browser = Path.Combine(root, "stubs", "browser");
			// A new GUID-named folder for each run, so cookies written by an earlier run are never
			// read.
			string folders = Path.Combine(Path.GetTempPath(), "browser-cookies-" + Guid.NewGuid().ToString("N"));
			Run(Path.Combine(browser, "build.sh"), bin);
			Run(Path.Combine(browser, "make-cookies.sh"), folders);
			return folders;
		}

		private static void Run(string script, string argument)
		{
			ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + script + "\" \"" + argument + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process process = Process.Start(info))
			{
				// Output is read to the end before waiting, so the script cannot stall on a full
				// output pipe.
				process.StandardOutput.ReadToEnd();
				// Each script gets up to one minute, and a non-zero exit code fails the test.
				Assert.True(process.WaitForExit(60000), script);
				Assert.Equal(0, process.ExitCode);
			}
		}

		private static async Task<T> WaitFor<T>(TaskCompletionSource<T> completed)
		{
			// Races the completed task against the delay; if the delay finishes first the
			// assertion fails. Result does not block because the task has already finished.
			Assert.True(await Task.WhenAny(completed.Task, Task.Delay(Timeout)) == completed.Task, "no completed event");
			return completed.Task.Result;
		}

		private static async Task<LoginCompletedEventArgs> Login(NicoServiceClient client, string mail, string password)
		{
			TaskCompletionSource<LoginCompletedEventArgs> completed = new TaskCompletionSource<LoginCompletedEventArgs>();
			Exception error = null;
			client.LoginCompleted += (sender, e) =>
			{
				// The sender's Error is stored before the result is set, so it already holds the
				// call's error when the await resumes.
				error = sender.Error;
				completed.TrySetResult(e);
			};
			// The handler is attached before the call, so a completion that arrives early is not
			// missed.
			client.LoginAsync(mail, password, null);
			LoginCompletedEventArgs args = await WaitFor(completed);
			Assert.Null(error);
			return args;
		}

		[Fact]
		public async Task LoginWithUserOfTheSiteLogsIn()
		{
			NicoServiceClient client = new NicoServiceClient();
			LoginCompletedEventArgs e = await Login(client, "user@example.com", "pass1234");
			Assert.True(e.Contents.LoggedIn);
			Assert.True(e.LoggedIn);
			Assert.Equal("1001", e.Contents.UserId);
			Assert.Equal("user@example.com", e.Contents.MailAddress);
		}

		/// <summary>
		/// The empty password is refused as well and comes back with no user id.
		/// </summary>
		[Theory]
		[InlineData("pass9999")]
		[InlineData("")]
		public async Task LoginWithWrongPasswordIsRefused(string password)
		{
			NicoServiceClient client = new NicoServiceClient();
			LoginCompletedEventArgs e = await Login(client, "user@example.com", password);
			Assert.False(e.Contents.LoggedIn);
			Assert.False(e.LoggedIn);
			Assert.Equal("", e.Contents.UserId);
		}

		[Theory]
		[InlineData("live", true)]
		[InlineData("expired", false)]
		[InlineData("none", false)]
		public async Task LoginStateReadsTheBrowsersSessionCookie(string folder, bool loggedIn)
		{
			// Set before the client is created and called, so this case reads its own folder.
			Environment.SetEnvironmentVariable("BROWSER_COOKIE_DIR", Path.Combine(CookieFolders.Value, folder));
			NicoServiceClient client = new NicoServiceClient();
			TaskCompletionSource<LoginStateCompletedEventArgs> completed = new TaskCompletionSource<LoginStateCompletedEventArgs>();
			Exception error = null;
			client.LoginStateCompleted += (sender, e) =>
			{
				error = sender.Error;
				completed.TrySetResult(e);
			};
			client.LoginStateAsync(null);
			LoginStateCompletedEventArgs args = await WaitFor(completed);
			Assert.Null(error);
			Assert.Equal(loggedIn, args.Contents.LoggedIn);
			Assert.Equal(loggedIn, args.LoggedIn);
			Assert.Equal(loggedIn ? "1001" : "", args.Contents.UserId);
		}

		[Fact]
		public async Task ExpiredBrowserCookieEndsTheSessionsLogin()
		{
			// A login first puts a live user_session into the session; the browser's expired cookie
			// of the same name then replaces it, as the browser no longer holds it.
			NicoServiceClient client = new NicoServiceClient();
			Assert.True((await Login(client, "user@example.com", "pass1234")).Contents.LoggedIn);
			Environment.SetEnvironmentVariable("BROWSER_COOKIE_DIR", Path.Combine(CookieFolders.Value, "expired"));
			TaskCompletionSource<LoginStateCompletedEventArgs> completed = new TaskCompletionSource<LoginStateCompletedEventArgs>();
			// Only the login state is checked here, not Error.
			client.LoginStateCompleted += (sender, e) => completed.TrySetResult(e);
			client.LoginStateAsync(null);
			Assert.False((await WaitFor(completed)).Contents.LoggedIn);
		}
	}
}
