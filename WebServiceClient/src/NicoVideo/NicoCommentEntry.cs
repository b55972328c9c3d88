/*
 * Wraps single comment records and button-click records, parsed from thread XML, as read-only
 * objects exposed to COM through their interfaces. Each constructor copies an internal XML record
 * into protected fields, replacing null strings with empty ones and turning flag strings into
 * booleans. Each GetXmlString writes the fields back out as one XML element line, undoing the
 * scaling of position and the time conversion of date that the constructor applied.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画のコメント１件を扱います。
	/// </summary>
	[ComDefaultInterface(typeof(INicoCommentEntry)),
	DebuggerDisplay("No = {No}, Comment = {Comment}"), 
	ComVisible(true), ClassInterface(ClassInterfaceType.None), 
	TypeConverter(typeof(ExpandableObjectConverter))]
	public class NicoCommentEntry : INicoCommentEntry
	{
		#region Fields
		protected int _no;
		protected string _threadId;
		protected bool _isFork;
		protected string _userId;
		protected bool _premium;
		protected bool _anonymous;
		/// <summary>
		/// Copied from the record unchanged; GetXmlString writes a deleted attribute only when this
		/// is non-zero.
		/// </summary>
		protected int _deleted;
		/// <summary>
		/// Holds ten times the record's Position, e.g. 123 is stored as 1230.
		/// </summary>
		protected int _position;
		protected DateTime _date;
		/// <summary>
		/// Raw mail value from the record, exposed as Command.
		/// </summary>
		protected string _command;
		protected string _comment;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="NicoCommentEntry"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="comment">コメントの XML 情報。</param>
		internal NicoCommentEntry(NicoThread.GetCommentXml.ChatXml comment)
		{
			this._no = comment.No;
			// Null text fields become empty strings, so the string properties start non-null.
			this._threadId = comment.ThreadId ?? "";
			// A flag string counts as true only when it is exactly "1"; null, empty or any other
			// text gives false.
			this._isFork = comment.Fork == "1";
			this._userId = comment.UserId ?? "";
			this._premium = comment.IsPremium == "1";
			this._deleted = comment.Deleted;
			this._anonymous = comment.Anonymous == "1";
			// Scaled by ten here and divided by ten in GetXmlString, and integer division makes
			// the round trip exact, e.g. 123 becomes 1230 and is written back as 123.
			this._position = (comment.Position * 10);
			this._command = comment.Mail ?? "";
			this._comment = comment.Value ?? "";
			// The record's Unix time becomes local time here, and GetXmlString converts it back
			// with TimeHelper.LocaltimeToUnixtime.
			this._date = TimeHelper.UnixtimeToLocaltime(comment.Date);
		}
		#endregion

		#region Properties
		/// <summary>
		/// コメント番号を表す整数を取得します。
		/// </summary>
		public int No
		{ get { return this._no; } }
		
		/// <summary>
		/// コメントが所属するスレッドの識別子を表す文字列を取得します。
		/// </summary>
		public string ThreadId
		{ get { return this._threadId; } }
		
		/// <summary>
		/// コメントがフォークコメントであるかを表す真偽値を取得します。
		/// </summary>
		public bool IsFork
		{ get { return this._isFork; } }

		/// <summary>
		/// コメントを投稿したユーザーの識別子を表す文字列を取得します。
		/// </summary>
		public string UserId
		{ get { return this._userId; } }

		/// <summary>
		/// コメントを投稿したユーザーがプレミアム会員であるかを表す真偽値を取得します。
		/// </summary>
		public bool IsPremium
		{ get { return this._premium; } }
		
		/// <summary>
		/// コメントが匿名で投稿されたかを表す真偽値を取得します。
		/// </summary>
		public bool Anonymous
		{ get { return this._anonymous; } }

		/// <summary>
		/// 削除フラグを表す整数を取得します。
		/// </summary>
		public int Deleted
		{ get { return this._deleted; } }
		
		/// <summary>
		/// コメントがポストされた動画内の位置を表す秒数を取得します。
		/// </summary>
		public int Position
		{ get { return this._position; } }
		
		/// <summary>
		/// コメントが投稿された日時を取得します。
		/// </summary>
		public DateTime Date
		{ get { return this._date; } }

		/// <summary>
		/// コメントのコマンドを取得します。
		/// </summary>
		public string Command
		{ get { return this._command; } }

		/// <summary>
		/// コメントのコメントを取得します。
		/// </summary>
		public string Comment
		{ get { return this._comment; } }
		#endregion

		#region Methods
		/// <summary>
		/// コメントを表す XML の文字列表現を取得します。
		/// </summary>
		/// <returns>コメントを表す XML の文字列表現。</returns>
		public string GetXmlString()
		{
			// Each optional attribute becomes an empty string when its flag is off, so the element
			// carries it only when set. For example, a comment that is not anonymous, forked,
			// deleted or premium yields only date, mail, no, thread, user_id and vpos.
			string anon = this._anonymous ? " anonymity=\"1\"" : "";
			string fork = this._isFork    ? " fork=\"1\"" : "";
			string deleted = (this._deleted != 0) ? String.Format(" deleted=\"{0}\"", this._deleted) : "";
			string premium = this._premium ? " premium=\"1\"" : "";
			// Placeholders are numbered out of sequence so that attributes come out
			// alphabetically: anonymity, date, deleted, fork, mail, no, premium, thread, user_id,
			// vpos. Command is attribute-encoded and the comment body is HTML-encoded.
			return String.Format(
				"<chat{0} date=\"{1}\"{9}{2} mail=\"{3}\" no=\"{4}\"{10} thread=\"{5}\" user_id=\"{6}\" vpos=\"{7}\">{8}</chat>\n",
				 anon, TimeHelper.LocaltimeToUnixtime(this._date), fork, HttpUtility.HtmlAttributeEncode(this._command),
				this._no, this._threadId, this._userId, (this._position / 10), HttpUtility.HtmlEncode(this._comment), deleted, premium
			);
		}

		/// <summary>
		/// Shows only the number and raw comment text, e.g. "No = 5, Text = hello".
		/// </summary>
		public override string ToString()
		{ return String.Format("No = {0}, Text = {1}", this._no, this._comment); }
		#endregion
	}

	#region NicoButtonEntry クラス
	/// <summary>
	/// ニコニコ動画のコメントボタンクリック回数を扱います。
	/// </summary>
	[ComDefaultInterface(typeof(INicoButtonEntry)), 
	DebuggerDisplay("No = {No}"), 
	ComVisible(true), ClassInterface(ClassInterfaceType.None), 
	TypeConverter(typeof(ExpandableObjectConverter))]
	public class NicoButtonEntry : INicoButtonEntry
	{
		#region Fields
		protected int _no;
		protected string _threadId;
		protected int _count;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="NicoButtonEntry"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="button">コメントボタンクリック情報の XML 情報。</param>
		internal NicoButtonEntry(NicoThread.GetCommentXml.ButtonXml button)
		{
			// A null thread id becomes an empty string; number and count are copied as given.
			this._threadId = button.ThreadId ?? "";
			this._no = button.No;
			this._count = button.Count;
		}
		#endregion

		#region Properties
		/// <summary>
		/// コメント番号を表す整数を取得します。
		/// </summary>
		public int No
		{
			get { return this._no; }
		}
		
		/// <summary>
		/// コメントが所属するスレッドの識別子を表す文字列を取得します。
		/// </summary>
		public string ThreadId
		{
			get { return this._threadId; }
		}
		
		/// <summary>
		/// クリック回数を表す整数を取得します。
		/// </summary>
		public int Count
		{
			get { return this._count; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// 再生時の追加コメントを表す XML の文字列表現を取得します。
		/// </summary>
		/// <returns>再生時の追加コメントを表す XML の文字列表現。</returns>
		public string GetXmlString()
		{
			// Emits one self-closing num_click element followed by a newline; e.g. count 3, no 10
			// and thread "t" give <num_click count="3" no="10" thread="t"/>.
			return String.Format(
				"<num_click count=\"{0}\" no=\"{1}\" thread=\"{2}\"/>\n", this._count, this._no, this._threadId
			);
		}

		public override string ToString()
		{ return String.Format("No = {0}", this._no); }
		#endregion
	}
	#endregion
}
