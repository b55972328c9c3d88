/*
 * Parses the HTML of a video thumbnail page into typed fields: counts, length, first-retrieve
 * date, title, description, latest comment text and two URLs. The HTML constructor runs
 * SetHtmlString once, and with no setters the values stay fixed after construction.
 * ThumbnailHtmlCompletedEventArgs pairs the parsed contents with the HTTP response and reads login
 * state from that response's headers.
 */
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Soap;
using System.Web;
using WebServiceClient.Html;

namespace WebServiceClient {
	namespace NicoVideo {
		[ComVisible(true)]
		[ComDefaultInterface(typeof(IThumbnailHtmlContents))]
		[ClassInterface(ClassInterfaceType.None)]
		[DebuggerDisplay("VideoId = {VideoId}, Title = {Title}")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class ThumbnailHtmlContents : IThumbnailHtmlContents {
			protected string _rawData;

			protected string _videoId;
			protected string _title;
			protected string _description;
			protected TimeSpan _length;
			protected DateTime _firstRetrieve;
			protected string _lastResBody;
			protected string _watchUrl;
			protected string _thumbnailUrl;
			protected int _viewCount;
			protected int _commentCount;
			protected int _mylistCount;

			/// <summary>
			/// Strings start empty, so any field whose HTML node is absent reads as "" rather than
			/// null; numbers, length and date keep their defaults.
			/// </summary>
			public ThumbnailHtmlContents() {
				_rawData = "";

				_videoId = "";
				_title = "";
				_description = "";
				_lastResBody = "";
				_watchUrl = "";
				_thumbnailUrl = "";
			}
			public ThumbnailHtmlContents(string html) : this() { SetHtmlString(html); }

			public string RawData { get { return _rawData; } }

			public string VideoId { get { return _videoId; } }
			public string Title { get { return _title; } }
			public string Description { get { return _description; } }
			public TimeSpan Length { get { return _length; } }
			/// <summary>
			/// COM callers get the length as whole seconds, so a 12:34 length gives 754.
			/// </summary>
			int IThumbnailHtmlContents.Length { get { return (int)_length.TotalSeconds; } }
			public DateTime FirstRetrieve { get { return _firstRetrieve; } }
			public string LastResBody { get { return _lastResBody; } }
			public string WatchUrl { get { return _watchUrl; } }
			public string ThumbnailUrl { get { return _thumbnailUrl; } }
			public int ViewCount { get { return _viewCount; } }
			public int CommentCount { get { return _commentCount; } }
			public int MylistCount { get { return _mylistCount; } }

			/// <summary>
			/// The first five strong elements are taken by position, in document order, as views,
			/// comments, mylists, length and first-retrieve date. Fewer strong elements leave the
			/// later fields at their defaults. Counts accept thousands separators, so "1,234"
			/// parses to 1234.
			/// </summary>
			protected void SetHtmlString(string html) {
		var doc = HtmlDocument.Create(html);
		var strongs = doc.Nodes.FindByName("strong", true);
		var body = doc.Nodes.FindByName("body")[0] as HtmlElement;

		if (strongs.Count > 0) _viewCount = int.Parse(strongs[0].FirstChild.HTML, NumberStyles.AllowThousands);
		if (strongs.Count > 1) _commentCount = int.Parse(strongs[1].FirstChild.HTML, NumberStyles.AllowThousands);
		if (strongs.Count > 2) _mylistCount = int.Parse(strongs[2].FirstChild.HTML, NumberStyles.AllowThousands);
		// The length text is split on ':' as minutes then seconds, so "12:34" becomes 12 minutes
		// 34 seconds.
		if (strongs.Count > 3) { var hms = strongs[3].FirstChild.HTML.Split(':'); _length = new TimeSpan(0, int.Parse(hms[0]), int.Parse(hms[1])); }
		// DateTime.Parse reads the date using the current culture's formats.
		if (strongs.Count > 4) _firstRetrieve = DateTime.Parse(strongs[4].FirstChild.HTML);

		var nodes = body.Nodes.FindByAttributeNameValue("class", "video", true);
		if (nodes.Count > 0) { if (nodes[0].FirstChild != null) _title = HttpUtility.HtmlDecode(nodes[0].FirstChild.HTML); }
		nodes = body.Nodes.FindByAttributeNameValue("class", "TXT10", true);
		// Description comes from the last TXT10-class node, while the other fields use the first
		// match.
		if (nodes.Count > 0) { if (nodes[nodes.Count - 1].FirstChild != null) _description = HttpUtility.HtmlDecode(nodes[nodes.Count - 1].FirstChild.HTML); }
		nodes = body.Nodes.FindByAttributeNameValue("class", "video_res", true);
		if (nodes.Count > 0) { if (nodes[0].FirstChild != null) _lastResBody = HttpUtility.HtmlDecode(nodes[0].FirstChild.HTML); }
		nodes = body.Nodes.FindByAttributeNameValue("class", "video_img", true);
		// The watch URL is read from an anchor's href only when the thumbnail image sits directly
		// inside that anchor.
		if (nodes.Count > 0) { _thumbnailUrl = (nodes[0] as HtmlElement).Attributes["src"].Value; if (nodes[0].Parent.Name == "a") _watchUrl = nodes[0].Parent.Attributes["href"].Value; }

		// RawData is assigned last, so it stays empty if any parse above throws.
		_rawData = html;
	}
		}

		[ComVisible(true)]
		[ComDefaultInterface(typeof(IThumbnailHtmlCompletedEventArgs))]
		[ClassInterface(ClassInterfaceType.None)]
		public class ThumbnailHtmlCompletedEventArgs : AsyncHttpEventArgs<ThumbnailHtmlResponse, ThumbnailHtmlContents>, IThumbnailHtmlCompletedEventArgs {
			public ThumbnailHtmlCompletedEventArgs(ThumbnailHtmlResponse response, ThumbnailHtmlContents contents) : base(response, contents) { }

			/// <summary>
			/// Worked out from the response headers on every read rather than stored.
			/// </summary>
			public virtual bool LoggedIn { get { return NicoUserInfo.IsLoggedIn(_response.Headers); } }
		}
	}
}
