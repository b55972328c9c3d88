using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画のスレッド１つ分の情報とコメント、コメントボタンを扱います。
	/// </summary>
	[ComDefaultInterface(typeof(INicoThreadEntry)),
	ComVisible(true), ClassInterface(ClassInterfaceType.None),
	TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("Type = {NicoThreadType}, Thread = {ThreadId}, Comments = {Comments.Count}")]
	public class NicoThreadEntry : INicoThreadEntry
	{
		#region Fields
		protected NicoThreadType _threadType;
		protected string _videoId;
		protected string _threadId;
		protected string _ticket;
		protected DateTime _serverTime;
		protected string _resultCode;
		protected string _clickRevision;
		protected string _revision;
		protected int _viewCount;
		protected int _mylistCount;
		protected NicoCommentEntries _comments;
		protected NicoButtonEntries _buttons;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="NicoThreadEntry"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="threadType">スレッドの種類。</param>
		protected NicoThreadEntry(NicoThreadType threadType)
		{
			// Strings start empty rather than null so the XML writer never writes null into an
			// attribute; the collections exist from the start so comments can be added at once.
			this._threadType = threadType;
			this._videoId = "";
			this._threadId = "";
			this._ticket = "";
			this._serverTime = DateTime.MinValue;
			this._resultCode = "";
			this._clickRevision = "";
			this._revision = "";
			this._comments = new NicoCommentEntries();
			this._buttons = new NicoButtonEntries();
		}
		#endregion

		#region Properties
		/// <summary>
		/// 動画 ID を取得します。
		/// </summary>
		public string VideoId
		{ get { return this._videoId; } }

		/// <summary>
		/// スレッドの種類を取得します。
		/// </summary>
		public NicoThreadType NicoThreadType
		{ get { return this._threadType; } }

		/// <summary>
		/// スレッド ID を取得します。
		/// </summary>
		public string ThreadId
		{ get { return this._threadId; } }

		/// <summary>
		/// チケットを取得します。
		/// </summary>
		public string Ticket
		{ get { return this._ticket; } }

		/// <summary>
		/// サーバーの時刻を取得します。
		/// </summary>
		public DateTime ServerTime
		{ get { return this._serverTime; } }

		/// <summary>
		/// コメントボタンのリビジョンを取得します。
		/// </summary>
		public string ClickRevision
		{ get { return this._clickRevision; } }

		/// <summary>
		/// スレッドのリビジョンを取得します。
		/// </summary>
		public string Revision
		{ get { return this._revision; } }

		/// <summary>
		/// 再生回数を取得します。
		/// </summary>
		public int ViewCount
		{ get { return this._viewCount; } }

		/// <summary>
		/// マイリスト登録数を取得します。
		/// </summary>
		public int MylistCount
		{ get { return this._mylistCount; } }

		/// <summary>
		/// コメントの一覧を取得します。
		/// </summary>
		public NicoCommentEntries Comments
		{ get { return this._comments; } }

		/// <summary>
		/// コメントボタンの一覧を取得します。
		/// </summary>
		public NicoButtonEntries Buttons
		{ get { return this._buttons; } }
		#endregion

		#region Methods
		/// <summary>
		/// 指定したスレッドのコメントとコメントボタンのうち、このスレッドにない通し番号のものを追加します。
		/// </summary>
		/// <param name="thread">マージするスレッド。</param>
		/// <returns>追加されたコメント数。</returns>
		public int Merge(NicoThreadEntry thread)
		{
			int count = 0;

			// As in NicoThread.Merge, the counts keep the larger value.
			this._viewCount = Math.Max(this._viewCount, thread.ViewCount);
			this._mylistCount = Math.Max(this._mylistCount, thread.MylistCount);

			// Add returns -1 for a number this thread already has, so only new entries are counted;
			// the entries are shared by reference, not copied.
			foreach (KeyValuePair<int, NicoCommentEntry> pair in thread.Comments)
			{
				if (this._comments.Add(pair.Key, pair.Value) >= 0)
				{
					count++;
				}
			}

			foreach (KeyValuePair<int, NicoButtonEntry> pair in thread.Buttons)
			{
				this._buttons.Add(pair.Key, pair.Value);
			}

			return count;
		}

		/// <summary>
		/// /thread タグ、/view_counter タグ、コメントとコメントボタンの XML 文字列を取得します。
		/// </summary>
		/// <returns>スレッドの XML 文字列。</returns>
		public string GetThreadXml()
		{
			using (StringWriter writer = new StringWriter())
			{
				this.SaveThreadXml(writer);
				return writer.ToString();
			}
		}

		/// <summary>
		/// /thread タグ、/view_counter タグ、コメントとコメントボタンの XML 文字列を書き込みます。
		/// コメントとコメントボタンは現在の並び順で書き込みます。
		/// </summary>
		/// <param name="writer">書き込み先。</param>
		public void SaveThreadXml(TextWriter writer)
		{
			// The attributes are the ones NicoThread.GetCommentXml.ThreadXml reads; last_res is not
			// kept, so the largest comment number stands in for it. No type attribute is written,
			// so a reloaded file finds its main thread by ID as a server response does.
			writer.Write(String.Format(
				"<thread click_revision=\"{0}\"{1} last_res=\"{2}\" resultcode=\"{3}\" revision=\"{4}\" server_time=\"{5}\" thread=\"{6}\" ticket=\"{7}\"/>\n",
				HttpUtility.HtmlAttributeEncode(this._clickRevision), (this._threadType == NicoThreadType.Fork) ? " fork=\"1\"" : "",
				this._comments.MaxNo, HttpUtility.HtmlAttributeEncode(this._resultCode), HttpUtility.HtmlAttributeEncode(this._revision),
				TimeHelper.LocaltimeToUnixtime(this._serverTime), HttpUtility.HtmlAttributeEncode(this._threadId), HttpUtility.HtmlAttributeEncode(this._ticket)
			));
			writer.Write(String.Format(
				"<view_counter id=\"{0}\" mylist=\"{1}\" video=\"{2}\"/>\n",
				HttpUtility.HtmlAttributeEncode(this._videoId), this._mylistCount, this._viewCount
			));

			foreach (KeyValuePair<int, NicoCommentEntry> pair in this._comments)
			{
				writer.Write(pair.Value.GetXmlString());
			}

			foreach (KeyValuePair<int, NicoButtonEntry> pair in this._buttons)
			{
				writer.Write(pair.Value.GetXmlString());
			}
		}

		public override string ToString()
		{ return String.Format("Type = {0}, Thread = {1}, Comments = {2}", this._threadType, this._threadId, this._comments.Count); }
		#endregion
	}
}
