/*
 * Tests the library's support types directly, without a network. NicoThread is built from packet
 * XML, then saved, merged and reloaded the way the form does it. Other tests cover URL value
 * parsing, EnumVersion equality, ContentDisposition and refused duplicate keys, removal and
 * sorting in OrderedDictionary and RedBlackTree, and the JSON reader. Packet and Chat build the
 * input XML, and Chat derives each attribute from the comment number so expected values can be
 * worked out. xUnit makes a new instance for each test, so each test gets its own temporary
 * folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using WebServiceClient;
using WebServiceClient.Collections;
using WebServiceClient.NicoVideo;
using Xunit;

namespace WebServiceClient.Tests
{
	/// <summary>
	/// Support code the jobs rest on: the ordered dictionary behind headers and comment lists, the
	/// comment file that the form saves and merges, the JSON reader and the settings file.
	/// </summary>
	public class SupportTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "support-" + Guid.NewGuid().ToString("N"));

		public SupportTests()
		{
			Directory.CreateDirectory(_folder);
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		private static string Packet(params string[] chats)
		{
			return "<packet><thread thread=\"1173108780\" last_res=\"5\" ticket=\"0x1234\" revision=\"2\" server_time=\"1300000000\" resultcode=\"0\" click_revision=\"1\"/>"
				+ "<view_counter video=\"1000\" id=\"sm9\" mylist=\"10\"/>" + string.Concat(chats) + "</packet>";
		}

		/// <summary>
		/// Values follow from no: Chat(5, ...) gives vpos 500, date 1200000300 and user_id u5.
		/// </summary>
		private static string Chat(int no, string attributes, string text)
		{
			return string.Format("<chat thread=\"1173108780\" no=\"{0}\" vpos=\"{1}\" date=\"{2}\" user_id=\"u{0}\"{3}>{4}</chat>",
				no, no * 100, 1200000000 + no * 60, attributes, text);
		}

		// What the form does after each comment fetch: merge the saved file, sort by No, save.
		private static void SaveLikeTheForm(NicoThread thread, string path)
		{
			// Merging first keeps comments that exist only in the saved file.
			if (File.Exists(path))
				thread.Merge(new NicoThread(path, new UTF8Encoding(false)));
			// Sorts ascending by comment number; the button list is sorted the same way.
			thread.SortComment((x, y) => x.Value.No - y.Value.No);
			thread.SortButton((x, y) => x.Value.No - y.Value.No);
			thread.SaveThreadXml(NicoThreadType.All, path, new UTF8Encoding(false),
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<!-- sm9 -->\n", "");
		}

		[Fact]
		public void CommentFileIsSavedReloadedAndMerged()
		{
			string path = Path.Combine(_folder, "title.xml");
			SaveLikeTheForm(new NicoThread(Packet(
				Chat(1, " premium=\"1\" mail=\"184 red\"", "a &amp; &lt;b&gt;"),
				Chat(2, " deleted=\"1\"", ""),
				Chat(3, " anonymity=\"1\"", "three"))), path);

			// Comments 5, 3 and 4, out of order, with 3 already saved.
			NicoThread fetched = new NicoThread(Packet(Chat(5, "", "five"), Chat(3, " anonymity=\"1\"", "three"), Chat(4, "", "four")));
			SaveLikeTheForm(fetched, path);
			// Merging the saved 1, 2 and 3 adds 1 and 2; 3 is already present, so the count is 5.
			Assert.Equal(5, fetched.CommentCount);

			Assert.Equal(new[] { "1", "2", "3", "4", "5" },
				XDocument.Load(path).Root.Elements("chat").Select(c => (string)c.Attribute("no")).ToArray());
			NicoThread reloaded = new NicoThread(path, new UTF8Encoding(false));
			NicoCommentEntries comments = reloaded.CommentThread.Comments;
			Assert.Equal("sm9", reloaded.VideoId);
			Assert.Equal("0x1234", reloaded.CommentThread.Ticket);
			Assert.True(comments[1].IsPremium);
			Assert.Equal("184 red", comments[1].Command);
			Assert.Equal("a & <b>", comments[1].Comment);
			Assert.Equal(1, comments[2].Deleted);
			Assert.True(comments[3].Anonymous);
			// Chat(4) has vpos 400, and Position divided by 10 must give 400 back.
			Assert.Equal(400, comments[4].Position / 10);
			// The first date is comment 1's (1200000000 + 60) and the last is comment 5's
			// (1200000000 + 300).
			Assert.Equal(TimeHelper.UnixtimeToLocaltime(1200000060), reloaded.GetFirstDate());
			Assert.Equal(TimeHelper.UnixtimeToLocaltime(1200000300), reloaded.GetLastDate(0));

			// A reload merged into itself adds nothing.
			Assert.Equal(0, reloaded.Merge(new NicoThread(path, new UTF8Encoding(false))));
		}

		[Fact]
		public void DatesOfAThreadWithoutCommentsAreMinValue()
		{
			Assert.Equal(DateTime.MinValue, new NicoThread(Packet()).GetFirstDate());
			Assert.Equal(DateTime.MinValue, new NicoThread(Packet()).GetLastDate(0));
		}

		[Fact]
		public void SortingByDateKeepsCommentsYearsApartInOrder()
		{
			NicoThread thread = new NicoThread(Packet(
				"<chat thread=\"1173108780\" no=\"1\" vpos=\"100\" date=\"1300000000\" user_id=\"u1\">a</chat>",
				"<chat thread=\"1173108780\" no=\"2\" vpos=\"200\" date=\"1200000000\" user_id=\"u2\">b</chat>",
				"<chat thread=\"1173108780\" no=\"3\" vpos=\"300\" date=\"1250000000\" user_id=\"u3\">c</chat>"));
			((INicoThread)thread).SortComment(NicoCommentSort.DateAsc);
			// Comments 1, 2 and 3 have dates 1300000000, 1200000000 and 1250000000, so ascending
			// order is 2, 3, 1.
			Assert.Equal(new[] { 2, 3, 1 }, thread.CommentThread.Comments.Values.Select(c => c.No).ToArray());
			((INicoThread)thread).SortComment(NicoCommentSort.DateDesc);
			Assert.Equal(new[] { 1, 3, 2 }, thread.CommentThread.Comments.Values.Select(c => c.No).ToArray());
		}

		// The site's key=value replies (getflv, getthreadkey) may repeat a name or hold empty pairs.
		[Fact]
		public void QueryWithARepeatedNameOrEmptyPairsIsRead()
		{
			Dictionary<string, string> values = HttpHelper.ParseUrlValues("thread_id=1&&url=a%3Db&thread_id=2&", Encoding.UTF8);
			// The later thread_id wins, the empty pairs are skipped, and %3D decodes to "=".
			Assert.Equal("2", values["thread_id"]);
			Assert.Equal("a=b", values["url"]);
		}

		[Fact]
		public void VersionsCompareWithNullAndOtherTypes()
		{
			EnumVersion version = new EnumVersion();
			EnumVersion copy = version.Copy();
			Assert.True(version == copy);
			version.Increment();
			Assert.True(version != copy);
			Assert.False(version == null);
			Assert.True(version != null);
			Assert.False(version.Equals(null));
			Assert.False(version.Equals("0"));
		}

		[Fact]
		public void RepeatedKeyIsRefused()
		{
			Assert.Equal("a.flv", new ContentDisposition("attachment; filename=\"a.flv\"").Filename);
			Assert.Throws<KeyConflictException>(() => new ContentDisposition("attachment; filename=a.flv; filename=b.flv"));

			NicoCommentEntries comments = new NicoThread(Packet(Chat(7, "", "x"))).CommentThread.Comments;
			// A duplicate comment number is refused with -1, and the count stays at 1.
			Assert.Equal(-1, comments.Add(7, comments[7]));
			Assert.Equal(1, comments.Count);
		}

		[Fact]
		public void RemovingKeepsOrderAndEveryOtherValue()
		{
			OrderedDictionary<int, string> dictionary = new OrderedDictionary<int, string>();
			foreach (int key in new[] { 5, 3, 8, 1, 4, 7, 9, 2, 6 })
				dictionary.Add(key, "v" + key);
			// Removes key 4. RemoveAt(0) then removes the first remaining entry, 5, leaving 3, 8,
			// 1, 7, 9, 2, 6, which the descending sort turns into the order asserted below.
			dictionary.Remove(4);
			dictionary.RemoveAt(0);
			dictionary.Sort((x, y) => y.Key - x.Key);

			Assert.Equal(new[] { 9, 8, 7, 6, 3, 2, 1 }, dictionary.Keys.ToArray());
			Assert.Equal(new[] { "v9", "v8", "v7", "v6", "v3", "v2", "v1" }, dictionary.Values.ToArray());
			Assert.Equal("v3", dictionary.GetValueOfKey(3));
			Assert.False(dictionary.ContainsKey(4));

			RedBlackTree<int, string> tree = new RedBlackTree<int, string>();
			for (int key = 1; key <= 7; key++)
				tree.Add(key, "v" + key);
			Assert.True(tree.Remove(4));
			Assert.All(tree, pair => Assert.Equal("v" + pair.Key, pair.Value));
			Assert.False(tree.ContainsValue("v4"));

			// A loop that changes the tree may still break out.
			foreach (KeyValuePair<int, string> pair in tree) { tree.Add(10, "v10"); break; }
			foreach (int key in tree.Keys) { tree.Remove(10); break; }
			foreach (string value in tree.Values) { tree.Add(11, "v11"); break; }
			// Six keys remain after 4 is removed; adding 10, removing 10 and adding 11 leaves 7.
			Assert.Equal(7, tree.Count);
		}

		[Fact]
		public void JsonKeepsEscapedBackslashesAndNewlines()
		{
			Dictionary<string, object> json = (Dictionary<string, object>)JSON.Paese(
				"{\"a\":\"x\\\\ny\",\"b\":\"p\\nq\",\"c\":\"r\ns\\/\",\"d\":\"\\u3042\\t\\\"\",\"e:f\":\"g\"}");

			// An escaped backslash followed by n stays a backslash and an n, not a newline.
			Assert.Equal("x\\ny", json["a"]);
			Assert.Equal("p\nq", json["b"]);
			// A raw newline inside a string is kept, and \/ becomes /.
			Assert.Equal("r\ns/", json["c"]);
			Assert.Equal("\u3042\t\"", json["d"]);
			// A colon inside a key stays part of the key.
			Assert.Equal("g", json["e:f"]);
			Assert.Equal("a\nb", StringHelper.UnicodeUnescape("a\nb"));
		}
	}
}
