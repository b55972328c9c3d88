/*
 * Runs a video-info client against a test site and checks what each of its asynchronous requests
 * returns. xUnit builds the VideoInfoClient fixture once for the class, so every test shares one
 * logged-in client, and every handler a test subscribes stays on that client. Each request is
 * started inside a delegate that turns its completed event into a signal. Await blocks on that
 * signal for up to 20 seconds. AwaitOnInvoker does the same wait with a thread invoker attached,
 * then detaches it. The last two tests cover the HTML node search and the Unix-time helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WebServiceClient;
using WebServiceClient.Html;
using WebServiceClient.NicoVideo;
using Xunit;

namespace WebServiceClient.Tests
{
    /// <summary>A client logged in to the stand-in site as a data.json user.</summary>
    public class VideoInfoClient
    {
        /// <summary>
        /// The one client that all VideoInfoTests share; handlers the tests subscribe pile up on it
        /// across tests.
        /// </summary>
        public readonly NicoServiceClient Client = new NicoServiceClient();

        public VideoInfoClient()
        {
            // Logging in synchronously here lets every test start logged in; a failed login fails
            // fixture construction, and with it every test in the class.
            LoginCompletedEventArgs e = VideoInfoTests.Await<LoginCompletedEventArgs>(done =>
            {
                // The handler is subscribed before LoginAsync starts, so a completion that arrives
                // quickly is not missed.
                Client.LoginCompleted += (s, a) => done(a);
                // Await only needs the int result to fit its start delegate; it ignores the value.
                return Client.LoginAsync("user@example.com", "pass1234", null);
            });
            Assert.Null(e.Response.Error);
        }
    }

    /// <summary>
    /// Because handlers stay subscribed on the shared client, a later event can also reach an
    /// earlier test's handler; that is why AllVideoInfo checks the video id.
    /// </summary>
    public class VideoInfoTests : IClassFixture<VideoInfoClient>
    {
        private readonly NicoServiceClient _client;

        public VideoInfoTests(VideoInfoClient fixture)
        {
            _client = fixture.Client;
        }

        /// <summary>Starts a request (completions go to the thread pool) and waits for its event.</summary>
        internal static T Await<T>(Func<Action<T>, int> start) where T : class
        {
            T result = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            // Clears the test thread's synchronization context, so nothing can route the
            // completion back to this thread while done.Wait holds it blocked.
            SynchronizationContext.SetSynchronizationContext(null);
            // The result is stored before Set, so it is visible once Wait returns.
            start(e => { result = e; done.Set(); });
            // Waits 20000 ms; on timeout the assertion fails the test instead of hanging it.
            Assert.True(done.Wait(20000), "no completed event");
            return result;
        }

        /// <summary>Like Await, with an invoker set as the form sets one, so the completed handlers run on its thread.</summary>
        private T AwaitOnInvoker<T>(Func<Action<T>, int> start) where T : class
        {
            // The using block disposes the invoker only after the finally below has detached it
            // from the client.
            using (ClientTests.ThreadInvoker invoker = new ClientTests.ThreadInvoker())
            {
                _client.Invoker = invoker;
                try
                {
                    return Await(start);
                }
                finally
                {
                    // Detaching in finally, even when the wait fails, keeps later tests that use
                    // plain Await from being routed to a disposed invoker.
                    _client.Invoker = null;
                }
            }
        }

        // The completed handler disposes its request on the invoker's thread.
        private AllVideoInfoContents AllVideoInfo(string videoId)
        {
            AllVideoInfoCompletedEventArgs e = AwaitOnInvoker<AllVideoInfoCompletedEventArgs>(done =>
            {
                // Only the event for this video id disposes its sender and signals. Events for
                // other ids reaching this handler are ignored.
                _client.AllVideoInfoCompleted += (s, a) => { if (a.Contents.VideoId == videoId) { s.Dispose(); done(a); } };
                return _client.AllVideoInfoAsync(videoId, null);
            });
            // A null Error means the whole chain of requests succeeded; the contents are checked
            // only after that.
            Assert.Null(e.Response.Error);
            return e.Contents;
        }

        // All video info: a living video runs VideoInfo, WatchInfo, ads, sponsors and getthumbinfo.
        [Fact]
        public void AllVideoInfo_LivingVideo()
        {
            AllVideoInfoContents c = AllVideoInfo("sm9");
            Assert.Equal(NicoDeletedStatus.Living, c.Deleted);
            // Step gains one flag for each request that ran. A living video sets five: VideoInfo,
            // WatchInfo, GetAdvertisement, GetSponsor and ThumbnailInfo.
            Assert.Equal(NicoRequestFlags.VideoInfo | NicoRequestFlags.WatchInfo | NicoRequestFlags.GetAdvertisement
                | NicoRequestFlags.GetSponsor | NicoRequestFlags.ThumbnailInfo, c.Step);
            Assert.Equal("陰陽師の歌 テスト動画", c.Title);
            Assert.Equal("最初のテスト動画です。", c.Description);
            Assert.Equal(TimeSpan.FromSeconds(319), c.Length);
            Assert.Equal("1173108780", c.ThreadId);
            Assert.Equal("http://www.nicovideo.jp/watch/sm9", c.WatchUrl);
            Assert.Equal(500, c.CommentCount);
            Assert.Equal(1500, c.Advertisement.Point);
            Assert.Equal(2, c.Sponsors.Count);
            Assert.Equal(3, c.Tags.Japan.Count);
        }

        // A video the site deleted (admin, deleted=2) skips the watch page and getthumbinfo and
        // takes its details from the thumb page.
        [Fact]
        public void AllVideoInfo_DeletedVideo_TakesThumbPage()
        {
            AllVideoInfoContents c = AllVideoInfo("sm200");
            Assert.Equal(NicoDeletedStatus.Administrator, c.Deleted);
            // The deleted path sets only three flags. It has ThumbnailHtml instead of WatchInfo,
            // GetAdvertisement and ThumbnailInfo, so Advertisement stays null.
            Assert.Equal(NicoRequestFlags.VideoInfo | NicoRequestFlags.GetSponsor | NicoRequestFlags.ThumbnailHtml, c.Step);
            Assert.Null(c.Advertisement);
            Assert.Equal("削除された動画", c.Title);
            Assert.Equal("運営により削除されました。", c.Description);
            Assert.Equal(TimeSpan.FromMinutes(2), c.Length);
            Assert.Equal(50, c.ViewCount);
            Assert.Equal("http://www.nicovideo.jp/watch/sm200", c.WatchUrl);
        }

        // A community video's getthumbinfo fails with COMMUNITY: the code is dropped, its text goes
        // to ErrorDescription and the watch page's description stays.
        [Fact]
        public void AllVideoInfo_ThumbInfoError_KeepsDescription()
        {
            AllVideoInfoContents c = AllVideoInfo("so300");
            Assert.Equal(NicoDeletedStatus.Living, c.Deleted);
            // ErrorCode is cleared to an empty string, not null, so Equal with "" is the exact
            // check.
            Assert.Equal("", c.ErrorCode);
            Assert.Equal("community", c.ErrorDescription);
            Assert.Equal("コミュニティ専用の動画です。", c.Description);
            // Masking Step with ThumbnailInfo gives 0 because the failed getthumbinfo does not set
            // its flag.
            Assert.Equal(0, (int)(c.Step & NicoRequestFlags.ThumbnailInfo));
        }

        [Fact]
        public void ThumbnailInfoAsync()
        {
            ThumbnailInfoCompletedEventArgs e = Await<ThumbnailInfoCompletedEventArgs>(done =>
            {
                _client.ThumbnailInfoCompleted += (s, a) => done(a);
                // Passes an empty thread id here, while the second call below passes null.
                return _client.ThumbnailInfoAsync("sm9", "", null);
            });
            Assert.Null(e.Response.Error);
            Assert.Equal("陰陽師の歌 テスト動画", e.Contents.Title);
            Assert.Equal(TimeSpan.FromSeconds(319), e.Contents.Length);
            Assert.True(e.Contents.Tags.Japan.ContainsKey("陰陽師"));

            // No thread id at all asks by the video id too; the handler disposes its request on
            // the invoker's thread.
            e = AwaitOnInvoker<ThumbnailInfoCompletedEventArgs>(done =>
            {
                _client.ThumbnailInfoCompleted += (s, a) => { s.Dispose(); done(a); };
                return _client.ThumbnailInfoAsync("sm9", null, null);
            });
            Assert.Null(e.Response.Error);
            Assert.Equal("陰陽師の歌 テスト動画", e.Contents.Title);
        }

        [Fact]
        public void ThumbnailHtmlAsync()
        {
            ThumbnailHtmlCompletedEventArgs e = Await<ThumbnailHtmlCompletedEventArgs>(done =>
            {
                _client.ThumbnailHtmlCompleted += (s, a) => done(a);
                return _client.ThumbnailHtmlAsync("sm9", null);
            });
            Assert.Null(e.Response.Error);
            ThumbnailHtmlContents c = e.Contents;
            Assert.Equal("sm9", c.VideoId);
            // Packing the three counts into an array lets one assertion compare them in order:
            // views 1000, comments 500, mylists 10.
            Assert.Equal(new[] { 1000, 500, 10 }, new[] { c.ViewCount, c.CommentCount, c.MylistCount });
            Assert.Equal(TimeSpan.FromSeconds(319), c.Length);
            // The page time is given at +09:00. Converting it to LocalDateTime keeps the expected
            // value right in any time zone; 00:33 +09:00 is 15:33 UTC the day before.
            Assert.Equal(new DateTimeOffset(2007, 3, 6, 0, 33, 0, TimeSpan.FromHours(9)).LocalDateTime, c.FirstRetrieve);
            Assert.Equal("陰陽師の歌 テスト動画", c.Title);
            Assert.Equal("最初のテスト動画です。", c.Description);
            Assert.Equal("http://www.nicovideo.jp/watch/sm9", c.WatchUrl);
        }

        [Fact]
        public void WatchInfoAsync()
        {
            WatchInfoCompletedEventArgs e = Await<WatchInfoCompletedEventArgs>(done =>
            {
                _client.WatchInfoCompleted += (s, a) => done(a);
                return _client.WatchInfoAsync("sm9", null);
            });
            Assert.Null(e.Response.Error);
            WatchInfoContents c = e.Contents;
            Assert.Equal(NicoDeletedStatus.Living, c.Deleted);
            Assert.Equal(LocaleCode.Japan, c.LocaleCode);
            Assert.Equal("1173108780", c.ThreadId);
            Assert.Equal("陰陽師の歌 テスト動画", c.Title);
            Assert.Equal(TimeSpan.FromSeconds(319), c.Length);
            Assert.Equal(1000, c.ViewCount);
            Assert.True(c.Tags.Japan.ContainsKey("音楽"));
        }

        // Only entries flagged as ads are kept: sm200 has none.
        [Fact]
        public void GetAdvertisementAsync()
        {
            GetAdvertisementCompletedEventArgs e = AwaitOnInvoker<GetAdvertisementCompletedEventArgs>(done =>
            {
                _client.GetAdvertisementCompleted += (s, a) => { s.Dispose(); done(a); };
                // Two ids go in one request, and the result is keyed by video id. sm200 is missing
                // from the result because its entry is not flagged as an ad.
                return _client.GetAdvertisementAsync(new[] { "sm9", "sm200" }, "", null);
            });
            Assert.Null(e.Response.Error);
            Assert.Equal(1, e.Contents.Advertisements.Count);
            NicoAdvertisement ad = e.Contents.Advertisements["sm9"];
            Assert.Equal(1500, ad.Point);
            Assert.Equal("みんな見て", ad.Catchphrase);
            Assert.Equal(3, ad.Level);
        }

        [Fact]
        public void GetSponsorAsync()
        {
            GetSponsorCompletedEventArgs e = Await<GetSponsorCompletedEventArgs>(done =>
            {
                _client.GetSponsorCompleted += (s, a) => done(a);
                return _client.GetSponsorAsync("sm9", 1, null);
            });
            Assert.Null(e.Response.Error);
            GetSponsorContents c = e.Contents;
            // One sponsor was requested and one returned out of two available.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { c.RequestCount, c.ResponseCount, c.AvailableCount });
            Assert.Equal("スポンサー太郎", c.Sponsors[0].Name);
            Assert.Equal(2, c.Sponsors[0].Count);
            // The expected time comes from the same helper, so it is local time in any zone.
            Assert.Equal(TimeHelper.UnixtimeToLocaltime(1234567890), c.Sponsors[0].Timestamp);
        }

        // Class values match whole (video is not video_img), in document order, down the tree unless
        // searchChildren is false; text keeps its entities.
        [Fact]
        public void Html_MatchesWholeValues_InDocumentOrder()
        {
            HtmlDocument doc = HtmlDocument.Create("<html><body><a href=\"w?a=1&amp;b=2\"><img class=\"video_img\" src=\"i\"></a>"
                + "<div><p class=\"video\">a &amp; b</p></div><p class=\"video\" style=\"x\">c</p></body></html>");
            HtmlNodeCollection video = doc.Nodes.FindByAttributeNameValue("class", "video");
            Assert.Equal(2, video.Count);
            // Element text keeps its entity as written, while the attribute value checked below is
            // decoded from &amp; to &.
            Assert.Equal("a &amp; b", video[0].FirstChild.HTML);
            Assert.Equal("div", video[0].Parent.Name);
            // The search runs on the two matched nodes themselves, without their children, and
            // only the second p has style="x".
            Assert.Equal(1, video.FindByAttributeNameValue("style", "x", false).Count);
            // The top level holds only the html element, so a search without children finds no
            // class="video".
            Assert.Equal(0, doc.Nodes.FindByAttributeNameValue("class", "video", false).Count);
            HtmlElement img = (HtmlElement)doc.Nodes.FindByAttributeNameValue("class", "video_img")[0];
            Assert.Equal("w?a=1&b=2", img.Parent.Attributes["href"].Value);
            // The lowercase body element matches "BODY", so name search ignores case.
            Assert.Equal(1, doc.Nodes.FindByName("BODY").Count);
        }

        // The form's date picker gives an Unspecified DateTime, meant as local time.
        [Fact]
        public void LocaltimeToUnixtime_UnspecifiedIsLocal()
        {
            DateTime picked = new DateTime(2009, 6, 1, 12, 0, 0, DateTimeKind.Unspecified);
            // The expected value treats the picked time as Local explicitly, which is how the
            // helper must read an Unspecified kind.
            long expected = new DateTimeOffset(DateTime.SpecifyKind(picked, DateTimeKind.Local)).ToUnixTimeSeconds();
            Assert.Equal(expected, TimeHelper.LocaltimeToUnixtime(picked));
            // The round trip gives the same clock time back; DateTime equality ignores Kind, so a
            // Local result equals the Unspecified input.
            Assert.Equal(picked, TimeHelper.UnixtimeToLocaltime(TimeHelper.LocaltimeToUnixtime(picked)));
        }
    }
}
