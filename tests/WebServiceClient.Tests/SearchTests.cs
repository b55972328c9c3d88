/*
 * Tests NicoServiceClient's comment posting, related-video lookup, video search and tag search.
 * Each test uses a freshly logged-in client, unless the case needs no login. Every call returns at
 * once and reports through a completed event; searches also report through progress events. Each
 * helper therefore attaches handlers that complete a TaskCompletionSource and awaits it with a
 * 30-second limit. Results come back together with the sender's Error, so a test can check either
 * that no error occurred or that the expected one did.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebServiceClient.NicoVideo;
using Xunit;

namespace WebServiceClient.Tests
{
	/// <summary>
	/// Posting comments, related videos, video search and tag search through NicoServiceClient
	/// against the site's stand-in (http_proxy; data.json pages searches by 4). Comments go to
	/// sm1002, which no other test reads.
	/// </summary>
	public class SearchTests
	{
		private const int Timeout = 30000;

		private static async Task<T> WaitFor<T>(TaskCompletionSource<T> completed)
		{
			Assert.True(await Task.WhenAny(completed.Task, Task.Delay(Timeout)) == completed.Task, "no completed event");
			return completed.Task.Result;
		}

		/// <summary>
		/// A new client for each use, so no session carries over between tests. The login must
		/// report LoggedIn, or the test fails here.
		/// </summary>
		private static async Task<NicoServiceClient> LoggedInClient()
		{
			NicoServiceClient client = new NicoServiceClient();
			TaskCompletionSource<bool> completed = new TaskCompletionSource<bool>();
			client.LoginCompleted += (sender, e) => completed.TrySetResult(e.Contents.LoggedIn);
			client.LoginAsync("user@example.com", "pass1234", null);
			Assert.True(await WaitFor(completed));
			return client;
		}

		private static async Task<Tuple<Exception, PostCommentCompletedEventArgs>> Post(NicoServiceClient client, string videoId, string comment, bool anonymous)
		{
			TaskCompletionSource<Tuple<Exception, PostCommentCompletedEventArgs>> completed = new TaskCompletionSource<Tuple<Exception, PostCommentCompletedEventArgs>>();
			client.PostCommentCompleted += (sender, e) => completed.TrySetResult(Tuple.Create(sender.Error, e));
			// Every post uses position 12340 and command "red", which
			// PostedCommentIsInTheNextGetComment checks on the comment it fetches back.
			client.PostCommentAsync(videoId, 12340, "red", comment, anonymous, null);
			return await WaitFor(completed);
		}

		[Fact]
		public async Task PostedCommentIsInTheNextGetComment()
		{
			NicoServiceClient client = await LoggedInClient();
			// The GUID makes the text unique, so finding it proves that this run's post came back.
			string text = "投稿テスト " + Guid.NewGuid().ToString("N");
			Tuple<Exception, PostCommentCompletedEventArgs> post = await Post(client, "sm1002", text, false);
			Assert.Null(post.Item1);
			Assert.Equal(0, post.Item2.Contents.Status);
			Assert.NotEqual("", post.Item2.Contents.PostKey);

			TaskCompletionSource<GetCommentCompletedEventArgs> completed = new TaskCompletionSource<GetCommentCompletedEventArgs>();
			client.GetCommentCompleted += (sender, e) => completed.TrySetResult(e);
			client.GetCommentAsync("sm1002", DateTime.MinValue, -100, null);
			NicoCommentEntries comments = (await WaitFor(completed)).Contents.Thread.CommentThread.Comments;
			// The post must be the thread's newest comment, the last one in the list.
			NicoCommentEntry posted = comments.LastComment;
			Assert.Equal(text, posted.Comment);
			Assert.Equal("red", posted.Command);
			Assert.Equal(12340, posted.Position);
			Assert.Equal("1001", posted.UserId);
		}

		/// <summary>
		/// Posting to so300 anonymously from a logged-in client must fail with
		/// AnonymousPostException. Posting to sm1002 from a client that never logged in must fail
		/// with InvalidSessionException. In both cases the exception is wrapped in
		/// PostCommentException.
		/// </summary>
		[Theory]
		[InlineData("so300", true, true, typeof(AnonymousPostException))]
		[InlineData("sm1002", false, false, typeof(InvalidSessionException))]
		public async Task PostFailsAnonymouslyOnCommunityVideoOrWithoutLogin(string videoId, bool anonymous, bool login, Type cause)
		{
			NicoServiceClient client = login ? await LoggedInClient() : new NicoServiceClient();
			Tuple<Exception, PostCommentCompletedEventArgs> post = await Post(client, videoId, "だめなコメント", anonymous);
			Assert.IsType<PostCommentException>(post.Item1);
			Assert.IsType(cause, post.Item1.InnerException);
		}

		private static async Task<Tuple<Exception, VideoSearchContents, List<int>>> Search(string keyword, NicoVideoSearchTarget target, bool getImage)
		{
			NicoServiceClient client = await LoggedInClient();
			TaskCompletionSource<Tuple<Exception, VideoSearchContents, List<int>>> completed = new TaskCompletionSource<Tuple<Exception, VideoSearchContents, List<int>>>();
			List<int> progress = new List<int>();
			// Each progress event adds its CurrentIndex, so the list records the pages in the
			// order they were reported.
			client.VideoSearchProgress += (sender, e) => progress.Add(e.Contents.CurrentIndex);
			client.VideoSearchCompleted += (sender, e) => completed.TrySetResult(Tuple.Create(sender.Error, e.Contents, progress));
			client.VideoSearchAsync(keyword, target, NicoVideoSearchSort.View, NicoVideoSearchOrder.Desc, 1, 10, getImage, null);
			return await WaitFor(completed);
		}

		/// <summary>
		/// Searches by keyword without images and by tag with images; both must find the same 12
		/// videos.
		/// </summary>
		[Theory]
		[InlineData(NicoVideoSearchTarget.Keyword, false)]
		[InlineData(NicoVideoSearchTarget.Tag, true)]
		public async Task VideoSearchPagesThroughMatchesWithTheirAds(NicoVideoSearchTarget target, bool getImage)
		{
			Tuple<Exception, VideoSearchContents, List<int>> result = await Search("ゲーム", target, getImage);
			Assert.Null(result.Item1);
			VideoSearchContents contents = result.Item2;
			// 12 matches, 4 a page: three pages, each reported with the index of its first new item.
			Assert.Equal(12, contents.Total);
			Assert.Equal(new List<int> { 0, 4, 8 }, result.Item3);
			Assert.Equal(12, contents.Thumbnails.Count);
			Assert.Equal("sm1010", contents.Thumbnails[0].VideoId);
			// Thumbnails can be read by position, as above, and by video id, as here.
			NicoThumbnail thumbnail = contents.Thumbnails["sm1003"];
			Assert.Equal("ゲーム攻略 テスト動画 その3", thumbnail.Title);
			Assert.Equal(TimeSpan.FromSeconds(64), thumbnail.Length);
			Assert.Equal(300, thumbnail.ViewCount);
			Assert.Equal("http://www.nicovideo.jp/watch/sm1003", thumbnail.WatchUrl);
			Assert.Equal(300, thumbnail.Advertisement.Point);
			// Images are present only when getImage was true.
			Assert.Equal(getImage, thumbnail.Image != null);
		}

		[Fact]
		public async Task VideoSearchWithoutMatchesEndsWithNoResult()
		{
			Tuple<Exception, VideoSearchContents, List<int>> result = await Search("存在しない言葉", NicoVideoSearchTarget.Keyword, false);
			Assert.Null(result.Item1);
			Assert.Equal(0, result.Item2.Total);
			Assert.Equal(0, result.Item2.Thumbnails.Count);
			// With no matches, no page is reported at all.
			Assert.Empty(result.Item3);
		}

		[Theory]
		[InlineData("ゲーム", 7)]
		[InlineData("存在しない言葉", 0)]
		public async Task TagSearchPagesThroughRelatedTags(string keyword, int count)
		{
			NicoServiceClient client = await LoggedInClient();
			TaskCompletionSource<Tuple<Exception, TagSearchContents>> completed = new TaskCompletionSource<Tuple<Exception, TagSearchContents>>();
			List<int> progress = new List<int>();
			client.TagSearchProgress += (sender, e) => progress.Add(e.Contents.CurrentPage);
			client.TagSearchCompleted += (sender, e) => completed.TrySetResult(Tuple.Create(sender.Error, e.Contents));
			client.TagSearchAsync(keyword, 1, 5, null);
			Tuple<Exception, TagSearchContents> result = await WaitFor(completed);
			Assert.Null(result.Item1);
			NicoSearchTags tags = result.Item2.Tags;
			Assert.Equal(count, tags.Count);
			// One progress event for each page of 4 tags, rounded up: 7 tags give (7 + 3) / 4 = 2
			// pages, and 0 tags give 0.
			Assert.Equal((count + 3) / 4, progress.Count);
			if (count > 0)
			{
				// Checks the first tag's name, the second tag's use count, and lookup by tag name.
				Assert.Equal("テスト", tags[0].Name);
				Assert.Equal(12, tags[1].UseFrequency);
				Assert.True(tags.ContainsKey("攻略"));
			}
		}

		[Fact]
		public async Task GetRelationListsVideosSharingTags()
		{
			NicoServiceClient client = await LoggedInClient();
			TaskCompletionSource<Tuple<Exception, GetRelationCompletedEventArgs>> completed = new TaskCompletionSource<Tuple<Exception, GetRelationCompletedEventArgs>>();
			client.GetRelationCompleted += (sender, e) => completed.TrySetResult(Tuple.Create(sender.Error, e));
			client.GetRelationAsync("sm9", "", NicoRelationSort.Views, NicoRelationOrder.Desc, 2, null);
			Tuple<Exception, GetRelationCompletedEventArgs> result = await WaitFor(completed);
			Assert.Null(result.Item1);
			GetRelationContents contents = result.Item2.Contents;
			// sm9 shares a tag with 13 living videos; page 2 of the most viewed holds the 5th to 8th.
			Assert.Equal(13, contents.Total);
			Assert.Equal(2, contents.Page);
			Assert.Equal(4, contents.Relations.Count);
			Assert.Equal("sm1007", contents.Relations[0].VideoId);
			// Relations can be read by position and by video id.
			Assert.Equal(TimeSpan.FromSeconds(132), contents.Relations["sm1007"].Length);
		}
	}
}
