/*
 * Runs the frmTest form and clicks its buttons, then checks the files, progress bar and message
 * boxes the form produces. FormFixture starts the form on its own STA thread. Each read or write
 * of a control goes through Ui, which marshals the work onto that thread, and Field reaches
 * private controls by name. xUnit creates one FormFixture for the "Test.exe" collection, so each
 * test inherits the form's state from the test before it. For that reason Login returns early when
 * the download group is already enabled, and tests that need a logged-out start disable that group
 * first.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Test;
using WebServiceClient;
using Xunit;

// Tests share the client singleton and the stand-in's state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebServiceClient.Tests
{
	/// <summary>
	/// Runs Test.exe's own form on a UI thread (under Xvfb) and clicks its buttons as a user does,
	/// against the site's stand-in. One form serves every test, since the form subscribes to the
	/// shared NicoServiceClient.Instance.
	/// </summary>
	public sealed class FormFixture : IDisposable
	{
		public frmTest Form;
		/// <summary>
		/// One temporary folder for the whole fixture; Prepare makes a new subfolder in it for each
		/// download.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "testexe-" + Guid.NewGuid().ToString("N"));

		public FormFixture()
		{
			Directory.CreateDirectory(Folder);
			ManualResetEvent shown = new ManualResetEvent(false);
			// The form is created on the thread that runs its message loop, so Invoke calls from
			// the test thread run there.
			Thread ui = new Thread(() =>
			{
				Form = new frmTest();
				Form.Shown += (s, e) => shown.Set();
				Application.Run(Form);
			});
			// Windows Forms needs a single-threaded apartment, and a background thread does not
			// keep the test process alive.
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			// Once Shown has fired, the form has a handle and a running loop, so later Invoke
			// calls have somewhere to go.
			Assert.True(shown.WaitOne(60000), "the form did not show");
		}

		public T Ui<T>(Func<T> func)
		{
			return (T)Form.Invoke(func);
		}

		public void Ui(Action action)
		{
			Form.Invoke(action);
		}

		public T Field<T>(string name)
		{
			// Reads a private instance field of frmTest by name; a name that frmTest does not
			// declare gives a null FieldInfo and a NullReferenceException.
			return (T)typeof(frmTest).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
		}

		public void Click(string button)
		{
			// BeginInvoke, because a click may open a modal message box that blocks until answered.
			Button b = Field<Button>(button);
			Form.BeginInvoke(new Action(b.PerformClick));
		}

		/// <summary>
		/// Checks condition on the UI thread every 100 ms until it holds or time runs out. It
		/// returns false instead of failing, so callers can assert with their own message.
		/// </summary>
		public bool WaitFor(Func<bool> condition, int milliseconds = 60000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
			{
				if (Ui(condition))
				{
					return true;
				}
				Thread.Sleep(100);
			}
			return false;
		}

		/// <summary>Waits for a message box (any second form), returns its text and closes it with the given answer.</summary>
		public string AnswerMessageBox(DialogResult answer, int milliseconds = 60000)
		{
			Form box = null;
			// The condition also stores the form it found for the Ui call below; the first open
			// form other than the main one is taken as the box.
			Assert.True(WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form)) != null, milliseconds), "no message box");
			return Ui(() =>
			{
				// Joins the text of the box's direct child controls with the text from its private
				// field, so the caller's Contains check works wherever the message is kept.
				string text = string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)) + " " + AllText(box);
				Button button = FindButton(box, answer);
				if (button != null)
				{
					button.PerformClick();
				}
				else
				{
					// If no button matches the answer, the result is set on the box and the box is
					// closed directly.
					box.DialogResult = answer;
					box.Close();
				}
				return text;
			});
		}

		private static string AllText(Control control)
		{
			// Mono's message box draws its text itself; the text is kept in a private field.
			foreach (FieldInfo field in control.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				// Takes the first string field whose name contains "text" (case-sensitive); if
				// there is none, the result is "".
				if (field.FieldType == typeof(string) && field.Name.Contains("text"))
				{
					return field.GetValue(control) as string;
				}
			}
			return "";
		}

		private static Button FindButton(Control control, DialogResult answer)
		{
			// Searches depth-first through all nested controls and returns the first button whose
			// DialogResult equals answer.
			foreach (Control c in control.Controls)
			{
				Button b = c as Button;
				if (b != null && b.DialogResult == answer)
				{
					return b;
				}
				Button inner = FindButton(c, answer);
				if (inner != null)
				{
					return inner;
				}
			}
			return null;
		}

		public void Login()
		{
			// An enabled download group means the form is logged in, so no second login is done.
			if (Ui(() => Field<GroupBox>("groupDownload").Enabled))
			{
				return;
			}
			Ui(() =>
			{
				Field<TextBox>("txtEmail").Text = "user@example.com";
				Field<TextBox>("txtPassword").Text = "pass1234";
			});
			Click("btnLogin");
			Assert.True(WaitFor(() => Field<GroupBox>("groupDownload").Enabled), "login did not enable the download group");
		}

		public void Dispose()
		{
			try
			{
				// BeginInvoke is used so Dispose does not wait on the UI thread. Errors here, such
				// as the form already being gone, are ignored, as are errors from deleting the
				// folder.
				Form.BeginInvoke(new Action(Form.Close));
			}
			catch (Exception)
			{
			}
			try
			{
				Directory.Delete(Folder, true);
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// Ties ProgramTests to the single FormFixture; xUnit creates it before the first test of the
	/// collection and disposes of it after the last.
	/// </summary>
	[CollectionDefinition("Test.exe")]
	public class FormCollection : ICollectionFixture<FormFixture>
	{
	}

	[Collection("Test.exe")]
	public class ProgramTests
	{
		private readonly FormFixture _f;

		public ProgramTests(FormFixture fixture)
		{
			_f = fixture;
		}

		private bool Idle()
		{
			// No job is running when Cancel is disabled and the download panel is usable again.
			return !_f.Field<Button>("btnCancel").Enabled && _f.Field<Panel>("panelDownload").Enabled;
		}

		private string Prepare(string videoId, bool commentOnly, int comments)
		{
			// A new folder for each call, so the Single() file lookups in the tests see only this
			// test's files.
			string folder = Path.Combine(_f.Folder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			_f.Login();
			_f.Ui(() =>
			{
				_f.Field<TextBox>("txtFolder").Text = folder;
				_f.Field<TextBox>("txtVideoId").Text = videoId;
				_f.Field<CheckBox>("chkCommentOnly").Checked = commentOnly;
				_f.Field<NumericUpDown>("numComment").Value = comments;
			});
			return folder;
		}

		[Fact]
		public void StartShowsVersionAndCloseWritesSettings()
		{
			string version = FileVersionInfoOfTestExe();
			// The window title must end with Test.exe's product version.
			Assert.EndsWith(version, _f.Ui(() => _f.Form.Text));
			_f.Ui(() => _f.Field<TextBox>("txtEmail").Text = "someone@example.com");
			// The handler the form runs when it closes.
			_f.Ui(() => typeof(frmTest).GetMethod("frmTest_FormClosed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_f.Form, new object[] { _f.Form, null }));
			string path = _f.Field<string>("_configPath");
			Assert.True(File.Exists(path));
			// The settings file is read back as UTF-16 XML, and it must hold the e-mail address
			// typed just before.
			frmTest.ApplicationSettings settings = SerializeHelper.XmlDeserialize<frmTest.ApplicationSettings>(path, Encoding.Unicode, true);
			Assert.Equal("someone@example.com", settings.Email);
		}

		private static string FileVersionInfoOfTestExe()
		{
			return System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(frmTest).Assembly.Location).ProductVersion;
		}

		[Fact]
		public void LoginFailsWithWrongPasswordThenSucceeds()
		{
			// As at the start, whether or not another test of this collection logged in already.
			_f.Ui(() => _f.Field<GroupBox>("groupDownload").Enabled = false);
			_f.Ui(() =>
			{
				_f.Field<TextBox>("txtEmail").Text = "user@example.com";
				_f.Field<TextBox>("txtPassword").Text = "wrong";
			});
			_f.Click("btnLogin");
			// The wrong password ends in a message box; answering OK lets the form continue, and
			// the download group stays disabled.
			Assert.Contains("ログイン出来ませんでした", _f.AnswerMessageBox(DialogResult.OK));
			Assert.False(_f.Ui(() => _f.Field<GroupBox>("groupDownload").Enabled));
			// Login fills in both fields again, this time with the right password.
			_f.Login();
		}

		[Fact]
		public void LoginStateFromTheBrowser()
		{
			// The browser's stand-in holds an expired session cookie: the form says so.
			Environment.SetEnvironmentVariable("BROWSER_COOKIE_DIR", Path.Combine(LoginTests.CookieFolders.Value, "expired"));
			_f.Ui(() => _f.Field<GroupBox>("groupDownload").Enabled = false);
			_f.Click("btnGetLoginState");
			Assert.Contains("ログインしていません", _f.AnswerMessageBox(DialogResult.OK));
			Assert.False(_f.Ui(() => _f.Field<GroupBox>("groupDownload").Enabled));
			// A live one: the download group is enabled.
			Environment.SetEnvironmentVariable("BROWSER_COOKIE_DIR", Path.Combine(LoginTests.CookieFolders.Value, "live"));
			_f.Click("btnGetLoginState");
			Assert.True(_f.WaitFor(() => _f.Field<GroupBox>("groupDownload").Enabled), "login state did not enable the download group");
		}

		[Fact]
		public void DownloadWritesVideoAndCommentsThenMergesAndAddsOlder()
		{
			string folder = Prepare("sm9", false, 100);
			_f.Click("btnDownload");
			// Finished means idle with the bar at 10000.
			Assert.True(_f.WaitFor(() => Idle() && _f.Field<ProgressBar>("progressBar").Value == 10000), "download did not finish");
			// Single() fails when the folder holds no match or more than one.
			string video = Directory.GetFiles(folder, "*(sm9).flv").Single();
			string xml = Directory.GetFiles(folder, "*(sm9).xml").Single();
			Assert.True(new FileInfo(video).Length > 0);
			WebServiceClient.NicoVideo.NicoThread saved = new WebServiceClient.NicoVideo.NicoThread(xml, new UTF8Encoding(false));
			// The comment file holds the number of comments numComment asked for, 100.
			Assert.Equal(100, saved.CommentCount);

			// Again: the form asks before overwriting, then merges the comments into the same file.
			_f.Click("btnDownload");
			Assert.Contains("上書きしますか", _f.AnswerMessageBox(DialogResult.OK));
			Assert.True(_f.WaitFor(() => Idle() && _f.Field<ProgressBar>("progressBar").Value == 10000), "second download did not finish");
			// Merging the same 100 comments into the file adds none, so the count stays at 100.
			Assert.Equal(100, new WebServiceClient.NicoVideo.NicoThread(xml, new UTF8Encoding(false)).CommentCount);

			// コメ追加 DL: comments older than the earliest saved one are added to the file.
			Assert.True(_f.Ui(() => _f.Field<Button>("btnComment").Enabled));
			_f.Click("btnComment");
			Assert.True(_f.WaitFor(() => Idle() && _f.Field<ProgressBar>("progressBar").Value == 10000), "older comments did not finish");
			// 100 older comments added to the 100 already saved give 200.
			Assert.Equal(200, new WebServiceClient.NicoVideo.NicoThread(xml, new UTF8Encoding(false)).CommentCount);
			// The debug grid shows the video's info.
			Assert.NotNull(_f.Ui(() => _f.Field<PropertyGrid>("propInfo").SelectedObject));
		}

		[Fact]
		public void DeclinedOverwriteAndCancelReturnToIdle()
		{
			Prepare("sm100", false, 10);
			_f.Click("btnDownload");
			Assert.True(_f.WaitFor(Idle), "download did not finish");
			// Declining the overwrite cancels the request.
			_f.Click("btnDownload");
			Assert.Contains("上書きしますか", _f.AnswerMessageBox(DialogResult.Cancel));
			Assert.True(_f.WaitFor(() => Idle() && _f.Field<ProgressBar>("progressBar").Value == 0), "cancelled download did not return to idle");
			// キャンセル in the middle of the download.
			_f.Click("btnDownload");
			Assert.Contains("上書きしますか", _f.AnswerMessageBox(DialogResult.OK));
			// Waits for the bar to move so that the cancel arrives while the download is still
			// running.
			Assert.True(_f.WaitFor(() => _f.Field<ProgressBar>("progressBar").Value > 0), "the bar did not move");
			_f.Click("btnCancel");
			Assert.True(_f.WaitFor(() => Idle() && _f.Field<ProgressBar>("progressBar").Value == 0), "cancel did not return to idle");
		}

		[Fact]
		public void CommentsOnlySavesCommentsBeforeTheDate()
		{
			string folder = Prepare("sm9", true, 1000);
			// Midnight local time on that day; only comments dated earlier may be saved.
			DateTime date = new DateTime(2007, 3, 10);
			_f.Ui(() => _f.Field<DateTimePicker>("dateComment").Value = date);
			_f.Click("btnDownload");
			Assert.True(_f.WaitFor(() => Idle() && _f.Field<ProgressBar>("progressBar").Value == 10000), "comments only did not finish");
			string xml = Directory.GetFiles(folder, "*(sm9).xml").Single();
			WebServiceClient.NicoVideo.NicoThread saved = new WebServiceClient.NicoVideo.NicoThread(xml, new UTF8Encoding(false));
			Assert.True(saved.CommentCount > 0);
			// Converts the date to seconds since 1970 UTC, the unit of each chat element's date
			// attribute that the regex below reads.
			long before = (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
			Assert.All(System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(xml), "<chat [^>]*date=\"([0-9]+)\"").Cast<System.Text.RegularExpressions.Match>(),
				m => Assert.True(long.Parse(m.Groups[1].Value) < before));
			Assert.NotNull(_f.Ui(() => _f.Field<PropertyGrid>("propInfo").SelectedObject));
		}
	}
}
