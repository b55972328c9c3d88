using System;
using System.IO;
using System.Linq;
using System.Threading;
using WebServiceClient;
using WebServiceClient.NicoVideo;
using Xunit;

namespace WebServiceClient.Tests
{
	/// <summary>
	/// Video download, comments and cancel through NicoServiceClient against the site's
	/// stand-in. The class shares one client logged in as a data.json user.
	/// </summary>
	public class DownloadTests : IClassFixture<VideoInfoClient>, IDisposable
	{
		private readonly NicoServiceClient _client;
		private readonly string _folder;

		public DownloadTests(VideoInfoClient fixture)
		{
			_client = fixture.Client;
			_folder = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_folder);
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		private static NicoServiceClient LoggedOutClient()
		{
			return new NicoServiceClient();
		}

		/// <summary>Runs DownloadVideoAsync with the path format Test.exe uses (joined with '\').</summary>
		private DownloadVideoCompletedEventArgs Download(NicoServiceClient client, string videoId, Action<NicoHttpRequest, DownloadVideoBeginEventArgs> begin, Action<NicoHttpRequest, DownloadVideoProgressEventArgs> progress, out NicoHttpRequest sender)
		{
			NicoServiceClient.DownloadVideoBeginDelegate onBegin = (s, e) => { if (begin != null) begin(s, e); };
			NicoServiceClient.DownloadVideoProgressDelegate onProgress = (s, e) => { if (progress != null) progress(s, e); };
			NicoHttpRequest request = null;
			client.DownloadVideoBegin += onBegin;
			client.DownloadVideoProgress += onProgress;
			try
			{
				DownloadVideoCompletedEventArgs args = VideoInfoTests.Await<DownloadVideoCompletedEventArgs>(done =>
				{
					client.DownloadVideoCompleted += (s, e) => { if (e.Contents.VideoId == videoId) { request = s; done(e); } };
					return client.DownloadVideoAsync(videoId, _folder + @"\<TITLE>(<ID>).<EXT>", false, true, true, null);
				});
				sender = request;
				return args;
			}
			finally
			{
				client.DownloadVideoBegin -= onBegin;
				client.DownloadVideoProgress -= onProgress;
			}
		}

		private GetCommentCompletedEventArgs GetComment(NicoServiceClient client, string videoId, DateTime when, int resFrom)
		{
			return VideoInfoTests.Await<GetCommentCompletedEventArgs>(done =>
			{
				client.GetCommentCompleted += (s, e) => { if (e.Contents.VideoId == videoId && e.Contents.When == when) done(e); };
				return client.GetCommentAsync(videoId, when, resFrom, null);
			});
		}

		// The file is named from the format with the title, the id and the extension the format
		// analyzer found, its bytes are the site's, and progress ends at the size.
		[Fact]
		public void DownloadVideoAsync_WritesFileNamedFromFormat()
		{
			string videoId = "sm100", ext = ".mp4";
			int size = 200000;
			long lastProgress = 0;
			string beginPath = null;
			NicoHttpRequest sender;
			DownloadVideoCompletedEventArgs e = Download(_client, videoId, (s, b) => beginPath = b.Contents.FullPath, (s, p) => lastProgress = p.Contents.Download, out sender);
			Assert.Null(sender.Error);
			Assert.False(sender.Cancelled);
			DownloadVideoContents c = e.Contents;
			string title = c.VideoInfo.Title;
			Assert.Equal(Path.Combine(_folder, title + "(" + videoId + ")" + ext), c.FullPath);
			Assert.Equal(beginPath, c.FullPath);
			Assert.Equal(title + "(" + videoId + ")", c.FileName);
			Assert.Equal(size, c.Size);
			Assert.Equal(size, lastProgress);
			Assert.Equal(size, new FileInfo(c.FullPath).Length);
			Assert.False(File.Exists(c.TempPath));
			Assert.Equal(new[] { c.FullPath }, Directory.GetFiles(_folder));
		}

		// A download asks before overwriting: a Begin handler that cancels leaves the existing file as it
		// was, and the request ends cancelled without an error report.
		[Fact]
		public void DownloadVideoAsync_CancelInBegin_WritesNothing()
		{
			NicoHttpRequest sender;
			bool progressed = false;
			DownloadVideoCompletedEventArgs e = Download(_client, "sm100", (s, b) =>
			{
				File.WriteAllText(b.Contents.FullPath, "old");
				s.Cancel();
			}, (s, p) => progressed = true, out sender);
			Assert.True(sender.Cancelled, sender.Error == null ? "" : sender.Error.ToString());
			Assert.False(progressed);
			Assert.Equal("old", File.ReadAllText(e.Contents.FullPath));
			Assert.False(File.Exists(e.Contents.TempPath));
		}

		// Cancel and resume: cancelled in the middle, the part stays in the temporary file and no
		// video file is made; the next download asks the site for the rest (Range).
		[Fact]
		public void DownloadVideoAsync_CancelInMiddle_ThenResumes()
		{
			_client.Interval = 0;
			NicoHttpRequest sender;
			DownloadVideoCompletedEventArgs e = Download(_client, "sm9", null, (s, p) =>
			{
				if (p.Contents.Download >= 100000)
				{
					s.Cancel();
				}
			}, out sender);
			Assert.True(sender.Cancelled);
			Assert.False(File.Exists(e.Contents.FullPath));
			long part = new FileInfo(e.Contents.TempPath).Length;
			Assert.InRange(part, 100000, 299999);

			long firstProgress = -1;
			e = Download(_client, "sm9", null, (s, p) => { if (firstProgress < 0) firstProgress = p.Contents.Download; }, out sender);
			Assert.Null(sender.Error);
			Assert.True(firstProgress > part);
			Assert.Equal(300000, new FileInfo(e.Contents.FullPath).Length);
			Assert.False(File.Exists(e.Contents.TempPath));
		}

		// Errors the download rests on: a video the site deleted, and a client not logged in.
		[Fact]
		public void DownloadVideoAsync_DeletedVideo_FailsWithDeletedVideoException()
		{
			NicoHttpRequest sender;
			Download(_client, "sm200", (s, b) => Assert.True(false, "begin"), null, out sender);
			Assert.Equal(NicoDeletedStatus.Administrator, Assert.IsType<DeletedVideoException>(sender.Error).Deleted);
			Assert.Empty(Directory.GetFiles(_folder));
		}

		[Fact]
		public void DownloadVideoAsync_NotLoggedIn_FailsWithInvalidSession()
		{
			NicoHttpRequest sender;
			Download(LoggedOutClient(), "sm9", (s, b) => Assert.True(false, "begin"), null, out sender);
			Assert.IsType<InvalidSessionException>(sender.Error);
			Assert.Empty(Directory.GetFiles(_folder));
		}

		// Video info: getflv's key=value reply; a living video is marked Living.
		[Fact]
		public void VideoInfoAsync_ReadsGetflv()
		{
			VideoInfoCompletedEventArgs e = VideoInfoTests.Await<VideoInfoCompletedEventArgs>(done =>
			{
				_client.VideoInfoCompleted += (s, a) => done(a);
				return _client.VideoInfoAsync("sm400", null);
			});
			Assert.Null(e.Response.Error);
			VideoInfoContents c = e.Contents;
			Assert.Equal(NicoDeletedStatus.Living, c.Deleted);
			Assert.True(c.LoggedIn);
			Assert.Equal("1200000400", c.ThreadId);
			Assert.Equal(TimeSpan.FromSeconds(200), c.Length);
			Assert.Equal("http://msg.nicovideo.jp/10/api/", c.MessageServer);
			Assert.True(c.IsEconomy);
		}

		// Comments, then older comments: the newest N comments, then those older than the earliest of them (with the
		// waybackkey), merged into one thread as Test.exe saves it.
		[Fact]
		public void GetCommentAsync_NewestThenOlder_Merge()
		{
			GetCommentCompletedEventArgs newest = GetComment(_client, "sm9", DateTime.MinValue, -100);
			Assert.Null(newest.Response.Error);
			NicoThread thread = newest.Contents.Thread;
			Assert.Equal(100, thread.CommentCount);
			Assert.Equal(401, thread.CommentThread.Comments.Select(p => p.Value.No).Min());
			Assert.Equal("sm9", thread.VideoId);

			DateTime first = thread.GetFirstDate();
			GetCommentCompletedEventArgs older = GetComment(_client, "sm9", first, -100);
			Assert.Null(older.Response.Error);
			Assert.Equal("1173108780.wb", older.Contents.WaybackKey);
			Assert.All(older.Contents.Thread.CommentThread.Comments, p => Assert.True(p.Value.Date < first));
			Assert.Equal(301, older.Contents.Thread.CommentThread.Comments.Select(p => p.Value.No).Min());

			thread.Merge(older.Contents.Thread);
			Assert.Equal(200, thread.CommentCount);
		}

		// A community video needs the thread key, which the request fetches first.
		[Fact]
		public void GetCommentAsync_CommunityVideo_UsesThreadKey()
		{
			GetCommentCompletedEventArgs e = GetComment(_client, "so300", DateTime.MinValue, -5);
			Assert.Null(e.Response.Error);
			Assert.True(e.Contents.IsCommunity);
			Assert.Equal("tk1300000300", e.Contents.ThreadKey);
			Assert.Equal(5, e.Contents.Thread.CommentCount);
		}

		[Fact]
		public void GetCommentAsync_NotLoggedIn_FailsWithInvalidSession()
		{
			GetCommentCompletedEventArgs e = GetComment(LoggedOutClient(), "sm9", DateTime.MinValue, -10);
			Assert.IsType<InvalidSessionException>(e.Response.Error);
			Assert.Null(e.Contents.Thread);
		}
	}
}
