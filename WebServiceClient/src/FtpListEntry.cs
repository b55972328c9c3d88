/*
 * Turns lines of an FTP directory listing into read-only entries and keeps them in listing order.
 * ParseDetails tries the UNIX pattern first and then the DOS pattern. It returns null when neither
 * matches, so the caller can skip lines it cannot read. FtpListEntries gathers entries through its
 * internal Add and finds them by exact name. Every value is fixed when an entry is constructed,
 * because the entries expose only getters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace WebServiceClient
{
	#region FtpListEntryクラス

	/// <summary>
	/// ディレクトリ一覧の 1 行を扱います。名前だけの一覧では Size は -1、Attribute は空、
	/// Timestamp は DateTime.MinValue です。
	/// </summary>
	[ComDefaultInterface(typeof(IFtpListEntry))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("Name = {Name}, Size = {Size}, Attribute = {Attribute}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpListEntry : IFtpListEntry
	{
		//--------------------------------------------------
		#region フィールド

		// UNIX 形式: "-rw-r--r--    1 ftp      ftp          1234 Jan 01 12:34 name"
		private static readonly Regex UnixLine = new Regex(@"^(?<attr>[\-a-z][\-rwxsStTl]{9}[+@.]?)\s+\d+\s+\S+\s+\S+\s+(?<size>\d+)\s+(?<month>[A-Za-z]{3})\s+(?<day>\d{1,2})\s+(?<time>\d{1,2}:\d{2}|\d{4})\s(?<name>.+)$");
		// DOS 形式: "01-01-20  12:34PM       <DIR>          name"
		private static readonly Regex DosLine = new Regex(@"^(?<date>\d{2}-\d{2}-\d{2,4})\s+(?<time>\d{1,2}:\d{2}(?:AM|PM)?)\s+(?<size><DIR>|\d+)\s+(?<name>.+)$", RegexOptions.IgnoreCase);

		protected String _name;
		protected Int64 _size;
		/// <summary>
		/// ParseDetails stores the UNIX permission string here, or "&lt;DIR&gt;" for a DOS
		/// directory line, or an empty string for a DOS file line.
		/// </summary>
		protected String _attribute;
		protected DateTime _timestamp;

		#endregion
		//--------------------------------------------------
		#region コンストラクタ

		public FtpListEntry(String name, Int64 size, String attribute, DateTime timestamp)
		{
			this._name = name;
			this._size = size;
			this._attribute = attribute;
			this._timestamp = timestamp;
		}

		#endregion
		//--------------------------------------------------
		#region プロパティ

		public String Name
		{
			get { return this._name; }
		}

		public Int64 Size
		{
			get { return this._size; }
		}

		public String Attribute
		{
			get { return this._attribute; }
		}

		public DateTime Timestamp
		{
			get { return this._timestamp; }
		}

		#endregion
		//--------------------------------------------------
		#region メソッド

		/// <summary>
		/// ListDirectoryDetails の 1 行 (UNIX 形式または DOS 形式) を解析します。解析できない行は null。
		/// </summary>
		internal static FtpListEntry ParseDetails(String line, DateTime now)
		{
			// If neither pattern matches, the method falls through to return null.
			Match match = UnixLine.Match(line);
			if (match.Success)
			{
				// Builds the date prefix, e.g. month "Jan" and day "1" give "Jan 1 ". The time
				// group holds either H:mm or a four-digit year.
				String stamp = match.Groups["month"].Value + " " + match.Groups["day"].Value + " ";
				DateTime timestamp;
				// A colon means the line shows a time of day and omits the year, so the current
				// year is assumed.
				if (match.Groups["time"].Value.Contains(":"))
				{
					// The year is left out for recent files; a date in the future belongs to last year.
					timestamp = DateTime.ParseExact(stamp + now.Year + " " + match.Groups["time"].Value, "MMM d yyyy H:mm", CultureInfo.InvariantCulture);
					// Example: with now at March 5, "Dec 20 10:00" first parses to December 20 of
					// this year, which is later than now plus one day, so it moves back to
					// December 20 of last year. A stamp at most one day ahead of now stays in the
					// current year.
					if (timestamp > now.AddDays(1))
					{
						timestamp = timestamp.AddYears(-1);
					}
				}
				else
				{
					// Four-digit year form: the parsed timestamp has a time of midnight.
					timestamp = DateTime.ParseExact(stamp + match.Groups["time"].Value, "MMM d yyyy", CultureInfo.InvariantCulture);
				}
				// A size too large for Int64 throws OverflowException, and a date ParseExact
				// rejects throws FormatException; these cases do not return null.
				return new FtpListEntry(match.Groups["name"].Value, Int64.Parse(match.Groups["size"].Value), match.Groups["attr"].Value, timestamp);
			}
			match = DosLine.Match(line);
			if (match.Success)
			{
				// The regex ignores case, so "12:34pm" is upper-cased to fit the "tt" specifier.
				// The four formats cover two- or four-digit years with 12-hour or 24-hour times,
				// e.g. "01-01-20 12:34PM" matches "MM-dd-yy h:mmtt".
				DateTime timestamp = DateTime.ParseExact(match.Groups["date"].Value + " " + match.Groups["time"].Value.ToUpperInvariant(), new String[] { "MM-dd-yy h:mmtt", "MM-dd-yyyy h:mmtt", "MM-dd-yy H:mm", "MM-dd-yyyy H:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
				bool isDirectory = match.Groups["size"].Value.Equals("<DIR>", StringComparison.OrdinalIgnoreCase);
				// The "<DIR>" test ignores case. Directories get size 0 and the attribute "<DIR>",
				// and files get their parsed size and an empty attribute.
				return new FtpListEntry(match.Groups["name"].Value, isDirectory ? 0L : Int64.Parse(match.Groups["size"].Value), isDirectory ? "<DIR>" : "", timestamp);
			}
			return null;
		}

		#endregion
	}

	#endregion

	#region FtpListEntriesクラス

	/// <summary>
	/// ディレクトリ一覧の項目を一覧の順に保持します。
	/// </summary>
	[ComDefaultInterface(typeof(IFtpListEntries))]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("Count = {Count}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FtpListEntries : IFtpListEntries
	{
		/// <summary>
		/// Kept in the order Add was called. Duplicate names are not rejected.
		/// </summary>
		protected List<FtpListEntry> _entries;

		public FtpListEntries()
		{
			this._entries = new List<FtpListEntry>();
		}

		public FtpListEntry this[int index]
		{
			get { return this._entries[index]; }
		}

		public int Count
		{
			get { return this._entries.Count; }
		}

		public bool Contains(string name)
		{
			return FindEntry(name) != null;
		}

		/// <summary>
		/// 指定した名前の項目を取得します。見つからない場合は null。
		/// </summary>
		public FtpListEntry FindEntry(string name)
		{
			// Compares names with ordinal, case-sensitive string equality. If names repeat, the
			// first entry added wins.
			return this._entries.Find(delegate(FtpListEntry entry) { return entry.Name == name; });
		}

		/// <summary>
		/// Only code in this assembly can add, so outside callers see a list they cannot change.
		/// </summary>
		internal void Add(FtpListEntry entry)
		{
			this._entries.Add(entry);
		}
	}

	#endregion
}
