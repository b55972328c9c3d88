/*
 * Parses the packet XML returned for a video's comment request into up to four thread entries
 * (poster, ordinary, optional and script), along with view and mylist counts, and can write them
 * back out as packet XML. Each constructor deserializes into GetCommentXml and resolves the thread
 * IDs, either from the thread elements or from the caller. It then hands both to
 * InitializeComponent, which fills the four entry fields the remaining members work on. Any of
 * those fields can stay null, so every reader checks it first and treats a missing thread as zero
 * comments. After construction, Merge can fold another instance in, the Sort methods reorder
 * entries in place, and SaveThreadXml streams the result to a file.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WebServiceClient.Collections;

namespace WebServiceClient.NicoVideo
{
	/// <summary>
	/// ニコニコ動画スレッドクラス
	/// </summary>
	[DebuggerDisplay("Fork = {ForkCount}, Comments = {CommentCount}, Optional = {OptionalThread}, Script = {ScriptCount}")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(INicoThread))]
	[ComVisible(true)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class NicoThread : INicoThread
	{
		// 動画の ID
		protected string _videoId;

		// 再生回数
		protected int _viewCount;

		// マイリスト数
		protected int _mylistCount;

		// 投稿者スレッド
		protected InnerThreadEntry _fork;

		// 通常のコメント
		protected InnerThreadEntry _comment;

		// オプショナルスレッド
		protected InnerThreadEntry _optional;

		// ニコスクリプト
		protected InnerThreadEntry _nicos;

		private NicoThread()
		{
			// Starts as empty rather than null because InitializeComponent sets it only when a
			// view_counter element exists, and Merge reads its Length.
			_videoId = "";
		}

		/// <summary>
		/// API から返された文字列でニコニコ動画スレッドクラスを初期化します。
		/// </summary>
		/// <param name="xml">API から返された文字列</param>
		public NicoThread(string xml)
			: this()
		{
			// Deserializes the whole response; InitializeComponent then walks its thread,
			// view_counter, chat and num_click arrays.
			GetCommentXml comment = SerializeHelper.XmlDeserialize<GetCommentXml>(xml);

			string threadId;
			string optionalId;
			string nicosId;
			// IDs come from the thread elements' type attributes; any that stays unset is the
			// empty string.
			this.GetThreadId(comment, out threadId, out optionalId, out nicosId);

			// InitializeComponent first swaps the main and optional IDs whenever an optional ID is
			// present. It then assigns thread elements in document order to the first still-empty
			// slot they match, and stops at the first element that matches none. Chats are read as
			// consecutive runs in the order poster, ordinary, optional, script, and each run ends
			// at the first chat whose thread ID differs, so chats must arrive grouped in that
			// order. num_click elements are split the same way over ordinary, optional and script.
			this.InitializeComponent(comment, threadId, optionalId, nicosId);
		}

		/// <summary>
		/// コメントファイルからニコニコ動画スレッドクラスを初期化します。
		/// </summary>
		/// <param name="path">コメントファイルのパス</param>
		/// <param name="encoding">ファイルのエンコーディング</param>
		public NicoThread(string path, Encoding encoding)
			: this()
		{
			// FileMode.Open requires the file to exist; the stream is closed when construction
			// finishes or throws.
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				// The caller's encoding is passed through to the deserializer.
				GetCommentXml comment = SerializeHelper.XmlDeserialize<GetCommentXml>(stream, encoding);

				string threadId;
				string optionalId;
				string nicosId;
				this.GetThreadId(comment, out threadId, out optionalId, out nicosId);

				this.InitializeComponent(comment, threadId, optionalId, nicosId);
			}
		}

		/// <summary>
		/// ストリームからニコニコ動画スレッドクラスを初期化します。
		/// </summary>
		/// <param name="stream">データが含まれているストリーム</param>
		/// <seealso cref="http://msdn.microsoft.com/en-us/library/system.io.memorystream.aspx"/>
		public NicoThread(Stream stream)
			: this()
		{
			// The encoding is fixed to UTF-8 here; the path constructor takes any other encoding.
			GetCommentXml comment = SerializeHelper.XmlDeserialize<GetCommentXml>(stream, Encoding.UTF8);

			string threadId;
			string optionalId;
			string nicosId;
			this.GetThreadId(comment, out threadId, out optionalId, out nicosId);

			this.InitializeComponent(comment, threadId, optionalId, nicosId);
		}

		/// <summary>
		/// API から返された文字列とスレッド ID、ニコスクリプト ID からニコニコ動画スレッドクラスを初期化します。
		/// </summary>
		/// <param name="xml">API から返された文字列</param>
		/// <param name="threadId">スレッド ID</param>
		/// <param name="optionalId">オプショナルスレッド ID</param>
		/// <param name="nicosId">ニコスクリプトのスレッド ID</param>
		public NicoThread(string xml, string threadId, string optionalId, string nicosId)
			: this()
		{
			GetCommentXml comment = SerializeHelper.XmlDeserialize<GetCommentXml>(xml);

			// The caller's IDs skip GetThreadId but still go through the same swap in
			// InitializeComponent when optionalId is not empty.
			this.InitializeComponent(comment, threadId, optionalId, nicosId);
		}

		/// <summary>
		/// 動画 ID を取得します。
		/// </summary>
		public string VideoId
		{
			get
			{
				return this._videoId;
			}
		}

		/// <summary>
		/// 再生回数を取得します。
		/// </summary>
		public int ViewCount
		{
			get
			{
				return this._viewCount;
			}
		}

		/// <summary>
		/// マイリスト登録数を取得します。
		/// </summary>
		public int MylistCount
		{
			get
			{
				return this._mylistCount;
			}
		}

		/// <summary>
		/// 投稿者コメントの構成情報を取得します。
		/// </summary>
		public NicoThreadEntry ForkThread
		{
			get
			{
				// Exposes the InnerThreadEntry as its base type; Merge casts it back.
				return this._fork;
			}
		}

		/// <summary>
		/// 通常のコメントの構成情報を取得します。
		/// </summary>
		public NicoThreadEntry CommentThread
		{
			get
			{
				return this._comment;
			}
		}

		/// <summary>
		/// オプショナルスレッドの構成情報を取得します。
		/// </summary>
		public NicoThreadEntry OptionalThread
		{
			get
			{
				return this._optional;
			}
		}

		/// <summary>
		/// ニコスクリプトの構成情報を取得します。
		/// </summary>
		public NicoThreadEntry ScriptThread
		{
			get
			{
				return this._nicos;
			}
		}

		/// <summary>
		/// 投稿者コメントの数を取得します。
		/// </summary>
		public int ForkCount
		{
			get
			{
				// A thread absent from the packet leaves its field null, so the count reads as
				// zero.
				if (this._fork != null)
				{
					return this._fork.Comments.Count;
				}

				return 0;
			}
		}

		/// <summary>
		/// 通常のコメントの数を取得します。
		/// </summary>
		public int CommentCount
		{
			get
			{
				if (this._comment != null)
				{
					return this._comment.Comments.Count;
				}

				return 0;
			}
		}

		/// <summary>
		/// オプショナルスレッドのコメントの数を取得します。
		/// </summary>
		public int OptionalCount
		{
			get
			{
				if (this._optional != null)
				{
					return this._optional.Comments.Count;
				}

				return 0;
			}
		}

		/// <summary>
		/// ニコスクリプトの数を取得します。
		/// </summary>
		public int ScriptCount
		{
			get
			{
				if (this._nicos != null)
				{
					return this._nicos.Comments.Count;
				}

				return 0;
			}
		}

		/// <summary>
		/// すべてのコメントで、もっとも古い日付を取得します。
		/// </summary>
		/// <returns></returns>
		public DateTime GetFirstDate()
		{
			// Starts at DateTime.MinValue, which is also the result when no thread has any
			// comments.
			DateTime date = DateTime.MinValue;
			// Only threads whose count equals the largest count take part: with poster 2, ordinary
			// 5 and optional 5, just the ordinary and optional threads are compared.
			int maxComments = this.GetMaxComments();
			if (maxComments == 0)
			{
				return date;
			}

			if (this._fork != null && this._fork.Comments.Count >= maxComments)
			{
				// Keeps the later of the running value and this thread's first comment date, so
				// the result is the latest first date among the largest threads.
				date = date >= this._fork.Comments.FirstComment.Date ? date : this._fork.Comments.FirstComment.Date;
			}

			if (this._comment != null && this._comment.Comments.Count >= maxComments)
			{
				date = date >= this._comment.Comments.FirstComment.Date ? date : this._comment.Comments.FirstComment.Date;
			}

			if (this._optional != null && this._optional.Comments.Count >= maxComments)
			{
				date = date >= this._optional.Comments.FirstComment.Date ? date : this._optional.Comments.FirstComment.Date;
			}

			if (this._nicos != null && this._nicos.Comments.Count >= maxComments)
			{
				date = date >= this._nicos.Comments.FirstComment.Date ? date : this._nicos.Comments.FirstComment.Date;
			}

			return date;
		}

		/// <summary>
		/// すべてのコメントで、もっとも新しい日付を取得します。
		/// </summary>
		/// <returns></returns>
		public DateTime GetLastDate(int resFrom)
		{
			DateTime date = DateTime.MinValue;
			// Same selection as GetFirstDate, but each largest thread's last comment date is
			// compared and the latest one kept.
			int maxComments = this.GetMaxComments();
			if (maxComments == 0)
			{
				return date;
			}

			if (this._fork != null && this._fork.Comments.Count >= maxComments)
			{
				date = date >= this._fork.Comments.LastComment.Date ? date : this._fork.Comments.LastComment.Date;
			}

			if (this._comment != null && this._comment.Comments.Count >= maxComments)
			{
				date = date >= this._comment.Comments.LastComment.Date ? date : this._comment.Comments.LastComment.Date;
			}

			if (this._optional != null && this._optional.Comments.Count >= maxComments)
			{
				date = date >= this._optional.Comments.LastComment.Date ? date : this._optional.Comments.LastComment.Date;
			}

			if (this._nicos != null && this._nicos.Comments.Count >= maxComments)
			{
				date = date >= this._nicos.Comments.LastComment.Date ? date : this._nicos.Comments.LastComment.Date;
			}

			return date;
		}

		/// <summary>
		/// すべてのコメントで、もっとも多いコメントの数を取得します。
		/// </summary>
		/// <returns>もっとも多いコメント数</returns>
		protected int GetMaxComments()
		{
			// Strict greater-than means ties keep the value already held; the result is 0 when
			// every thread is null or empty.
			int max = 0;

			if (this._fork != null && this._fork.Comments.Count > max)
			{
				max = this._fork.Comments.Count;
			}

			if (this._comment != null && this._comment.Comments.Count > max)
			{
				max = this._comment.Comments.Count;
			}

			if (this._optional != null && this._optional.Comments.Count > max)
			{
				max = this._optional.Comments.Count;
			}

			if (this._nicos != null && this._nicos.Comments.Count > max)
			{
				max = this._nicos.Comments.Count;
			}

			return max;
		}

		/// <summary>
		/// ニコニコ動画スレッドの ID を取得します。
		/// </summary>
		/// <param name="thread">ニコニコ動画コメント情報</param>
		private void GetThreadId(GetCommentXml thread, out string threadId, out string optionalId, out string nicosId)
		{
			// Defaults to empty so InitializeComponent's comparisons and its swap test work on
			// strings even when a type never appears.
			threadId = "";
			optionalId = "";
			nicosId = "";

			// Later elements overwrite earlier ones of the same explicit type.
			foreach (GetCommentXml.ThreadXml xml in thread.Thread)
			{
				switch (xml.Type)
				{
				case NicoThreadType.Comment:
				case NicoThreadType.Fork:
					// Poster and ordinary threads share one ID; InitializeComponent tells them
					// apart by the fork attribute and the type.
					threadId = xml.ThreadId;
					break;

				case NicoThreadType.Optional:
					optionalId = xml.ThreadId;
					break;

				case NicoThreadType.NicoScript:
					nicosId = xml.ThreadId;
					break;

				// The combined flag value and any other type fill the main ID only if no earlier
				// element did, so an explicit Comment or Fork element later in the packet still
				// replaces it.
				case NicoThreadType.Fork | NicoThreadType.Comment:
				default:
					if (threadId == "")
					{
						threadId = xml.ThreadId;
					}
					break;
				}
			}
		}

		/// <summary>
		/// ニコニコ動画スレッドクラスを初期化します。
		/// </summary>
		/// <param name="comments">スレッド情報</param>
		/// <param name="threadId">スレッド ID</param>
		/// <param name="optionalId">オプショナルスレッド ID</param>
		/// <param name="nicosId">ニコスクリプトのスレッド ID</param>
		private void InitializeComponent(GetCommentXml comments, string threadId, string optionalId, string nicosId)
		{
			List<InnerThreadEntry> threads = new List<InnerThreadEntry>();
			if (optionalId != "")
			{
				string swap = optionalId;
				optionalId = threadId;
				threadId = swap;
			}

			// スレッド情報の初期化
			for (int i = 0; i < comments.Thread.Length; i++)
			{
				if (comments.Thread[i].ThreadId == threadId && (comments.Thread[i].Fork == "1" || comments.Thread[i].Type == NicoThreadType.Fork) && this._fork == null)
				{
					this._fork = new InnerThreadEntry(NicoThreadType.Fork);
					this._fork.SetThreadXml(comments.Thread[i]);
					threads.Add(this._fork);
				}
				else if (comments.Thread[i].ThreadId == threadId && (comments.Thread[i].Fork == "" || comments.Thread[i].Type == NicoThreadType.Comment) && this._comment == null)
				{
					this._comment = new InnerThreadEntry(NicoThreadType.Comment);
					this._comment.SetThreadXml(comments.Thread[i]);
					threads.Add(this._comment);
				}
				else if (comments.Thread[i].ThreadId == optionalId && (comments.Thread[i].Fork == "" || comments.Thread[i].Type == NicoThreadType.Optional) && this._optional == null)
				{
					this._optional = new InnerThreadEntry(NicoThreadType.Optional);
					this._optional.SetThreadXml(comments.Thread[i]);
					threads.Add(this._optional);
				}
				else if (comments.Thread[i].ThreadId == nicosId && comments.Thread[i].Fork == "" && this._nicos == null)
				{
					this._nicos = new InnerThreadEntry(NicoThreadType.NicoScript);
					this._nicos.SetThreadXml(comments.Thread[i]);
					threads.Add(this._nicos);
				}
				else
				{
					break;
				}
			}

			// スレッド再生回数等の設定
			if (comments.View != null)
			{
				this._videoId = comments.View[0].VideoId ?? "";
				this._viewCount = comments.View[0].ViewCount;
				this._mylistCount = comments.View[0].MylistCount;

				foreach (InnerThreadEntry entry in threads)
				{
					entry.SetViewXml(comments.View[0]);
				}
			}
			
			// コメントの初期化
			if (comments.Chats != null)
			{
				GetCommentXml.ChatXml[] chats = comments.Chats;
				int i = 0;

				if (this._fork != null)
				{
					for (; i < chats.Length; i++)
					{
						if (chats[i].Fork != "1" || chats[i].ThreadId != threadId)
						{
							break;
						}

						this._fork.Comments.Add(chats[i].No, new NicoCommentEntry(chats[i]));
					}
				}

				if (this._comment != null)
				{
					for (; i < chats.Length; i++)
					{
						if (chats[i].ThreadId != threadId)
						{
							break;
						}

						this._comment.Comments.Add(chats[i].No, new NicoCommentEntry(chats[i]));
					}
				}

				if (this._optional != null)
				{
					for (; i < chats.Length; i++)
					{
						if (chats[i].ThreadId != optionalId)
						{
							break;
						}

						this._optional.Comments.Add(chats[i].No, new NicoCommentEntry(chats[i]));
					}
				}

				if (this._nicos != null)
				{
					for (; i < chats.Length; i++)
					{
						if (chats[i].ThreadId != nicosId)
						{
							break;
						}

						this._nicos.Comments.Add(chats[i].No, new NicoCommentEntry(chats[i]));
					}
				}
			}

			// ボタン入力の初期化
			if (comments.Buttons != null)
			{
				GetCommentXml.ButtonXml[] buttons = comments.Buttons;
				int i = 0;

				for (; i < buttons.Length; i++)
				{
					if (this._comment == null || buttons[i].ThreadId != threadId)
					{
						break;
					}

					this._comment.Buttons.Add(buttons[i].No, new NicoButtonEntry(buttons[i]));
				}

				for (; i < buttons.Length; i++)
				{
					if (this._optional == null || buttons[i].ThreadId != optionalId)
					{
						break;
					}

					this._optional.Buttons.Add(buttons[i].No, new NicoButtonEntry(buttons[i]));
				}

				for (; i < buttons.Length; i++)
				{
					if (this._nicos == null || buttons[i].ThreadId != nicosId)
					{
						break;
					}

					this._nicos.Buttons.Add(buttons[i].No, new NicoButtonEntry(buttons[i]));
				}
			}
		}

		/// <summary>
		/// /thread タグの XML 文字列を取得します。
		/// </summary>
		/// <param name="hreader">XML ヘッダー</param>
		/// <param name="footer">XML フッター</param>
		/// <returns>/thread タグの XML 文字列</returns>
		[Obsolete("このメソッドはスタックメモリーを大量に消費するため SaveThreadXml メソッドを使用してください。")]
		public StringBuilder GetThreadXml(string hreader, string footer)
		{
			try
			{
				// Counts every comment and button across the present threads to estimate the
				// memory the string will need.
				int commentCount = 0;
				if (this._fork != null)
				{
					commentCount += this._fork.Comments.Count + this._fork.Buttons.Count;
				}

				if (this._comment != null)
				{
					commentCount += this._comment.Comments.Count + this._comment.Buttons.Count;
				}

				if (this._optional != null)
				{
					commentCount += this._optional.Comments.Count + this._optional.Buttons.Count;
				}

				if (this._nicos != null)
				{
					commentCount += this._nicos.Comments.Count + this._nicos.Buttons.Count;
				}

				// Reserves about 2000 bytes per item, rounded down to whole megabytes plus one:
				// 1000 items give 2,000,000 / 1,048,576 = 1, so 2 MB are requested. If that much
				// can't be promised, MemoryFailPoint throws before anything is built.
				using (new MemoryFailPoint(commentCount * 2000 / (1024 * 1024) + 1))
				{
					StringBuilder result = new StringBuilder();
					// The header goes directly before <packet> with no separator, and each present
					// thread appends its own XML in poster, ordinary, optional, script order.
					result.Append(string.Format("{0}<packet>\n", hreader));

					if (this._fork != null)
					{
						result.Append(this._fork.GetThreadXml());
					}

					if (this._comment != null)
					{
						result.Append(this._comment.GetThreadXml());
					}

					if (this._optional != null)
					{
						result.Append(this._optional.GetThreadXml());
					}

					if (this._nicos != null)
					{
						result.Append(this._nicos.GetThreadXml());
					}

					result.Append("</packet>\n" + footer);

					// Returning from inside the using releases the reservation before the finally
					// block runs.
					return result;
				}
			}
			catch (InsufficientMemoryException)
			{
				// Callers see the usual out-of-memory exception rather than the one
				// MemoryFailPoint raises.
				throw new OutOfMemoryException();
			}
			finally
			{
				// Runs on success and failure alike, forcing a full collection and waiting for
				// finalizers before control leaves the method.
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}

		/// <summary>
		/// 指定したスレッド情報をこのスレッド情報にマージします。
		/// </summary>
		/// <param name="thread">マージするコメント情報</param>
		/// <returns>追加されたコメント数</returns>
		public int Merge(NicoThread thread)
		{
			int count = 0;

			// An empty ID on either side is accepted, so a thread built without a view_counter
			// merges with any other; two different non-empty IDs throw. The ID of this instance is
			// never changed here.
			if (thread.VideoId != this._videoId && this._videoId.Length > 0 && thread.VideoId.Length > 0)
			{
				throw new InvalidOperationException();
			}

			// View and mylist counts take the larger of the two values rather than their sum.
			this._viewCount = Math.Max(this._viewCount, thread.ViewCount);
			this._mylistCount = Math.Max(this._mylistCount, thread.MylistCount);

			if (thread.ForkThread != null)
			{
				if (this._fork == null)
				{
					// With no entry of its own, this instance takes over the other's entry object,
					// so both NicoThread instances then share it, and its whole comment count is
					// reported as added.
					this._fork = thread.ForkThread as InnerThreadEntry;
					count = Math.Max(count, this._fork.Comments.Count);
				}
				else
				{
					// The entry's own Merge returns its added count, and only the largest across
					// threads is kept.
					count = Math.Max(count, this._fork.Merge(thread.ForkThread));
				}
			}

			if (thread.CommentThread != null)
			{
				if (this._comment == null)
				{
					this._comment = thread.CommentThread as InnerThreadEntry;
					count = Math.Max(count, this._comment.Comments.Count);
				}
				else
				{
					count = Math.Max(count, this._comment.Merge(thread.CommentThread));
				}
			}

			if (thread.OptionalThread != null)
			{
				if (this._optional == null)
				{
					this._optional = thread.OptionalThread as InnerThreadEntry;
					count = Math.Max(count, this._optional.Comments.Count);
				}
				else
				{
					count = Math.Max(count, this._optional.Merge(thread.OptionalThread));
				}
			}

			if (thread.ScriptThread != null)
			{
				if (this._nicos == null)
				{
					this._nicos = thread.ScriptThread as InnerThreadEntry;
					count = Math.Max(count, this._nicos.Comments.Count);
				}
				else
				{
					count = Math.Max(count, this._nicos.Merge(thread.ScriptThread));
				}
			}

			// The result is a maximum, not a sum: 3 comments added to the poster thread and 10 to
			// the ordinary one return 10.
			return count;
		}

		/// <summary>
		/// スレッドのコメントを特定の比較子でソートします。
		/// </summary>
		/// <param name="comparer">比較子</param>
		public void SortComment(Comparison<IKeyValuePair<int, NicoCommentEntry>> comparer)
		{
			// Empty or missing threads are skipped, and each thread is sorted on its own, so no
			// order is set up across threads.
			if (this._fork != null && this._fork.Comments.Count > 0)
			{
				this._fork.Comments.Sort(comparer);
			}

			if (this._comment != null && this._comment.Comments.Count > 0)
			{
				this._comment.Comments.Sort(comparer);
			}

			if (this._optional != null && this._optional.Comments.Count > 0)
			{
				this._optional.Comments.Sort(comparer);
			}

			if (this._nicos != null && this._nicos.Comments.Count > 0)
			{
				this._nicos.Comments.Sort(comparer);
			}
		}

        /// <summary>
        /// スレッドのボタンを特定の比較子でソートします。
		/// </summary>
        /// <param name="comparer">比較子</param>
        public void SortButton(Comparison<IKeyValuePair<int, NicoButtonEntry>> comparer)
        {
            // Same per-thread sort for button entries, with the poster thread included.
            if (this._fork != null && this._fork.Buttons.Count > 0)
            {
                this._fork.Buttons.Sort(comparer);
            }

            if (this._comment != null && this._comment.Buttons.Count > 0)
            {
                this._comment.Buttons.Sort(comparer);
            }

            if (this._optional != null && this._optional.Buttons.Count > 0)
            {
                this._optional.Buttons.Sort(comparer);
            }

            if (this._nicos != null && this._nicos.Buttons.Count > 0)
            {
                this._nicos.Buttons.Sort(comparer);
            }
        }

		/// <summary>
		/// /thread タグの XML 文字列をファイルに書きこみます。
		/// </summary>
		/// <param name="path">ファイルのパス</param>
		/// <param name="encoding">文字列のエンコーディング</param>
		/// <param name="header">XML ヘッダー</param>
		/// <param name="footer">XML フッター</param>
		public void SaveThreadXml(NicoThreadType threadType, string path, Encoding encoding, string header, string footer)
		{
			// FileMode.Create replaces any existing file; disposing the writer flushes it before
			// the stream closes.
			using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				using (StreamWriter writer = new StreamWriter(stream, encoding))
				{
					writer.Write(string.Format("{0}<packet>\n", header));

					// threadType is a flag mask: passing Comment | Optional writes only those two
					// threads. Threads are always written in poster, ordinary, optional, script
					// order, and a null thread is skipped even if its flag is set.
					if (this._fork != null && (threadType & NicoThreadType.Fork) != 0)
					{
						this._fork.SaveThreadXml(writer);
					}

					if (this._comment != null && (threadType & NicoThreadType.Comment) != 0)
					{
						this._comment.SaveThreadXml(writer);
					}

					if (this._optional != null && (threadType & NicoThreadType.Optional) != 0)
					{
						this._optional.SaveThreadXml(writer);
					}

					if (this._nicos != null && (threadType & NicoThreadType.NicoScript) != 0)
					{
						this._nicos.SaveThreadXml(writer);
					}

					// The footer follows the closing tag directly, just as the header precedes the
					// opening one.
					writer.Write("</packet>\n" + footer);
				}
			}
		}

		/// <summary>
		/// オブジェクトの文字列表現を返します。
		/// </summary>
		public override string ToString()
		{
			return string.Format("Fork = {0}, Comment = {1}, Optional = {2}, Script = {3}",
				this.ForkCount, this.CommentCount, this.OptionalCount, this.ScriptCount );
		}

		#region " ユーティリティ "

		/// <summary>
		/// スレッドのコメントを特定の比較子でソートします。(COM用)
		/// </summary>
		/// <param name="sort">ソートモード</param>
		void INicoThread.SortComment(NicoCommentSort sort)
		{
			// デリゲート変数の作成
			Comparison<IKeyValuePair<int, NicoCommentEntry>> compare = null;

			// A sort value outside the listed cases leaves compare null and the lists untouched.
			switch (sort)
			{
				case NicoCommentSort.NoAsc:
					// Subtraction gives the sign of the order: No 3 against No 7 yields -4, so 3
					// comes first.
					compare = (x, y) => x.Value.No - y.Value.No;
					break;
				case NicoCommentSort.NoDesc:
					// Swapping the operands reverses the order.
					compare = (x, y) => y.Value.No - x.Value.No;
					break;
				case NicoCommentSort.PositonAsc:
					compare = (x, y) => x.Value.Position - y.Value.Position;
					break;
				case NicoCommentSort.PositonDesc:
					compare = (x, y) => y.Value.Position - x.Value.Position;
					break;
                case NicoCommentSort.DateAsc:
                    // CompareTo gives the sign however far apart the dates are.
                    compare = (x, y) => x.Value.Date.CompareTo(y.Value.Date);
                    break;
                case NicoCommentSort.DateDesc:
                    // Descending order comes from swapping the CompareTo operands.
                    compare = (x, y) => y.Value.Date.CompareTo(x.Value.Date);
                    break;
			}

			if (compare != null)
			{
				this.SortComment(compare);
			}
		}

		/// <summary>
		/// スレッドのボタンを特定の比較子でソートします。(COM用)
		/// </summary>
		/// <param name="sort">ソートモード</param>
		void INicoThread.SortButton(NicoButtonSort sort)
		{
			// デリゲート変数の作成
			Comparison<IKeyValuePair<int, NicoButtonEntry>> compare = null;

			// Same selection pattern as the comment sort; an unknown value leaves the buttons as
			// they are.
			switch (sort)
			{
				case NicoButtonSort.NoAsc:
					compare = (x, y) => x.Value.No - y.Value.No;
					break;
				case NicoButtonSort.NoDesc:
					compare = (x, y) => y.Value.No - x.Value.No;
					break;
				case NicoButtonSort.CountAsc:
					// Count 2 against count 9 yields -7, putting the smaller count first.
					compare = (x, y) => x.Value.Count - y.Value.Count;
					break;
				case NicoButtonSort.CountDesc:
					compare = (x, y) => y.Value.Count - x.Value.Count;
					break;
			}

			if (compare != null)
			{
				this.SortButton(compare);
			}
		}

		/// <summary>
		/// /thread タグの XML 文字列をファイルに書きこみます。(COM用)
		/// </summary>
		/// <param name="path">ファイルのパス</param>
		/// <param name="encoding">文字列のエンコーディング</param>
		/// <param name="header">XML ヘッダー</param>
		/// <param name="footer">XML フッター</param>
		void INicoThread.SaveThreadXml(NicoThreadType threadType, string path, string encoding, string header, string footer)
		{
			// COM callers pass the encoding by name, which Encoding.GetEncoding resolves; it
			// throws for names it doesn't know.
			this.SaveThreadXml(threadType, path, Encoding.GetEncoding(encoding), header, footer);
		}

		#endregion

		/// <summary>
		/// /thread タグでラップされる Result クラスを提供します。
		/// </summary>
		protected internal class InnerThreadEntry : NicoThreadEntry
		{
			/// <summary>
			/// The type fixes which of the four roles the entry plays; its data arrives later
			/// through SetThreadXml and SetViewXml.
			/// </summary>
			public InnerThreadEntry(NicoThreadType threadType)
				: base(threadType)
			{
			}

			internal void SetThreadXml(NicoThread.GetCommentXml.ThreadXml thread)
			{
				// Copies the thread element's attributes into the base class's protected fields,
				// turning server_time into a local time on the way.
				this._threadId = thread.ThreadId;
				this._ticket = thread.Ticket;
				this._serverTime = TimeHelper.UnixtimeToLocaltime(thread.ServerTime);
				this._resultCode = thread.ResultCode;
				this._clickRevision = thread.ClickRevision;
				this._revision = thread.Revision;
			}

			internal void SetViewXml(GetCommentXml.ViewXml view)
			{
				// Every entry gets the same view counts as the NicoThread itself, and a missing id
				// becomes empty.
				this._videoId = view.VideoId ?? "";
				this._viewCount = view.ViewCount;
				this._mylistCount = view.MylistCount;
			}
		}

		/// <summary>
		/// ニコニコ動画への .../v1/thread にリクエストした場合に返される XML 情報を取得します。
		/// </summary>
		[Serializable]
        [Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
        [XmlRoot("packet")]
		[ComVisible(false)]
		public class GetCommentXml
		{
            /// <summary>
            /// XmlElement on an array collects every repeated thread child of packet in document
            /// order, and InitializeComponent depends on that order.
            /// </summary>
            [XmlElement("thread", typeof(ThreadXml))]
            public ThreadXml[] Thread;

            /// <summary>
            /// Only the first view_counter element is ever read.
            /// </summary>
            [XmlElement("view_counter", typeof(ViewXml), IsNullable = true)]
            public ViewXml[] View;

            /// <summary>
            /// These are distributed to entries as grouped runs, so their order in the packet
            /// decides where each chat lands.
            /// </summary>
            [XmlElement("chat", typeof(ChatXml), IsNullable = true)]
            public ChatXml[] Chats;

            // ステルスモードの時は null、スレッドになくても null
            [XmlElement("num_click", typeof(ButtonXml), IsNullable = true)]
            public ButtonXml[] Buttons;
        
			/// <summary>
			/// Child elements with no mapped field are collected here rather than dropped.
			/// </summary>
			[XmlAnyElement]
			public System.Xml.XmlElement[] Any;

			/// <summary>
			/// ニコニコ動画スレッドクラスを初期化します。
			/// </summary>
			public GetCommentXml()
			{
			}

            [Serializable]
            [Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[ComVisible(false)]
			public class ThreadXml
            {
                [XmlAttribute("last_res")]
                public int LastRes;

                /// <summary>
                /// Unix time, converted in SetThreadXml.
                /// </summary>
                [XmlAttribute("server_time")]
                public int ServerTime;

                /// <summary>
                /// Matched against NicoThreadType values, including a combined flag value, in
                /// GetThreadId.
                /// </summary>
                [XmlAttribute("type")]
                public NicoThreadType Type;

				[XmlAnyElement]
				public System.Xml.XmlElement[] Any;

                [XmlAttribute("click_revision")]
                public string ClickRevision = "";

                /// <summary>
                /// Stays empty when the attribute is absent, which InitializeComponent treats as
                /// not a poster thread; the value 1 marks one.
                /// </summary>
                [XmlAttribute("fork")]
                public string Fork = "";

                [XmlAttribute("resultcode")]
                public string ResultCode = "";

                [XmlAttribute("revision")]
                public string Revision = "";

                /// <summary>
                /// The same ID appears on chat and num_click elements, which are matched to entries
                /// by it.
                /// </summary>
                [XmlAttribute("thread")]
                public string ThreadId = "";

                [XmlAttribute("ticket")]
                public string Ticket = "";
            }

            [Serializable]
            [Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[ComVisible(false)]
			public class ViewXml
            {
                /// <summary>
                /// The video attribute carries the view count, not the video ID, which comes from
                /// id instead.
                /// </summary>
                [XmlAttribute("video")]
                public int ViewCount;

                [XmlAttribute("mylist")]
                public int MylistCount;

				[XmlAnyElement]
				public System.Xml.XmlElement[] Any;

                [XmlAttribute("id")]
                public string VideoId = "";
            }

            [Serializable]
            [Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[ComVisible(false)]
			public class ChatXml
            {
                [XmlAttribute("no")]
                public int No;

                [XmlAttribute("deleted")]
                public int Deleted;

                [XmlAttribute("vpos")]
                public int Position;

                /// <summary>
                /// Kept as the raw integer; NicoCommentEntry receives the whole ChatXml.
                /// </summary>
                [XmlAttribute("date")]
                public int Date;

				[XmlAnyElement]
				public System.Xml.XmlElement[] Any;

                [XmlAttribute("thread")]
                public string ThreadId = "";

                /// <summary>
                /// Compared with "1" to decide whether a chat belongs to the poster run.
                /// </summary>
                [XmlAttribute("fork")]
                public string Fork = "";

                [XmlAttribute("user_id")]
                public string UserId = "";

                [XmlAttribute("premium")]
                public string IsPremium = "";

                [XmlAttribute("anonymity")]
                public string Anonymous = "";

                [XmlAttribute("mail")]
                public string Mail = "";

                /// <summary>
                /// XmlText takes the element's text content, the comment body itself.
                /// </summary>
                [XmlText]
                public string Value = "";
            }

            [Serializable]
            [Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[ComVisible(false)]
			public class ButtonXml
            {
                [XmlAttribute("no")]
                public int No;

                [XmlAttribute("count")]
                public int Count;

				[XmlAnyElement]
				public System.Xml.XmlElement[] Any;

                /// <summary>
                /// Compared with the ordinary, optional and script IDs in turn when buttons are
                /// distributed.
                /// </summary>
                [XmlAttribute("thread")]
                public string ThreadId = "";
            }
		}
	}
}
