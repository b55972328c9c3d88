/*
 * Mutable text with line-based access, kept in a StringBuilder next to a lazily built list of line
 * start offsets. Every mutating member sets that list to null and LineIndex rebuilds it on the
 * next read by scanning for '\n', so reads after a burst of edits pay for one scan. Lines split on
 * '\n' only; a '\r' just before it is left out of the line length but stays in the text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;

namespace WebServiceClient.Text
{
	/// <summary>
	/// 行単位のアクセスができる可変の文字列です。StringBuilder に行の先頭位置の索引を加えたものです。
	/// </summary>
	[ComDefaultInterface(typeof(IMultiLineString)),
	ComVisible(true), ClassInterface(ClassInterfaceType.None),
	TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("Lines = {Lines}, Length = {Length}")]
	public class MultiLineString : IMultiLineString
	{
		#region Fields
		/// <summary>
		/// 文字列の本体。
		/// </summary>
		protected StringBuilder _text;
		/// <summary>
		/// 各行の先頭の文字位置。文字列を変更すると null に戻し、次に必要になったときに作り直します。
		/// </summary>
		protected List<int> _lineIndex;
		#endregion

		#region Constructor
		/// <summary>
		/// 空の <see cref="MultiLineString"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public MultiLineString() : this("") { }

		/// <summary>
		/// 指定した文字列で <see cref="MultiLineString"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="value">初期値の文字列。null は空文字列として扱います。</param>
		public MultiLineString(string value)
		{
			// The line list starts empty and is built on first use.
			this._text = new StringBuilder(value ?? "");
			this._lineIndex = null;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 指定した行の文字列を改行文字を除いて取得、設定します。
		/// </summary>
		/// <param name="line">行番号 (0 から)。</param>
		public string this[int line]
		{
			get { return this._text.ToString(this.GetLineIndex(line), this.GetLineLength(line)); }
			set
			{
				// The new text may itself contain line breaks; the line list is reset so the line
				// count reflects them.
				int start = this.GetLineIndex(line);
				this._text.Remove(start, this.GetLineLength(line));
				this._text.Insert(start, value);
				this._lineIndex = null;
			}
		}

		/// <summary>
		/// 文字数を取得、設定します。
		/// </summary>
		public int Length
		{
			get { return this._text.Length; }
			// Shrinking truncates; growing pads with '\0' characters, as StringBuilder does.
			set { this._text.Length = value; this._lineIndex = null; }
		}

		/// <summary>
		/// 行数を取得します。改行文字の数に 1 を足した数で、空文字列は 1 行です。
		/// </summary>
		public int Lines
		{ get { return this.LineIndex.Count; } }

		/// <summary>
		/// 各行の先頭の文字位置を取得します。
		/// </summary>
		protected List<int> LineIndex
		{
			get
			{
				if (this._lineIndex == null)
				{
					// Example: "ab\ncd\n" gives [0, 3, 6], so Lines is 3 and the last line is
					// empty.
					List<int> index = new List<int>();
					index.Add(0);
					for (int i = 0; i < this._text.Length; i++)
					{
						if (this._text[i] == '\n')
						{
							index.Add(i + 1);
						}
					}
					this._lineIndex = index;
				}
				return this._lineIndex;
			}
		}
		#endregion

		#region Methods
		public MultiLineString Append(string value)
		{
			this._text.Append(value);
			this._lineIndex = null;
			return this;
		}

		public MultiLineString AppendLine(string value)
		{
			this._text.AppendLine(value);
			this._lineIndex = null;
			return this;
		}

		public MultiLineString Insert(int index, string value, int count)
		{
			// Inserts value count times at index.
			this._text.Insert(index, value, count);
			this._lineIndex = null;
			return this;
		}

		public MultiLineString Remove(int startIndex, int length)
		{
			this._text.Remove(startIndex, length);
			this._lineIndex = null;
			return this;
		}

		/// <summary>
		/// 指定した行から指定した行数を、行末の改行文字も含めて削除します。
		/// </summary>
		/// <param name="startIndex">削除する最初の行番号。</param>
		/// <param name="lines">削除する行数。</param>
		public MultiLineString RemoveLine(int startIndex, int lines)
		{
			int start = this.GetLineIndex(startIndex);
			// For "a\nb\nc", starts [0, 2, 4]: RemoveLine(0, 1) removes 0..2 and leaves "b\nc". A
			// range reaching the last line ends at the text end, so RemoveLine(2, 1) leaves
			// "a\nb\n" with the previous break kept.
			int end = (startIndex + lines < this.Lines) ? this.GetLineIndex(startIndex + lines) : this._text.Length;
			this._text.Remove(start, end - start);
			this._lineIndex = null;
			return this;
		}

		public MultiLineString Replace(string oldValue, string newValue, int startIndex, int length)
		{
			this._text.Replace(oldValue, newValue, startIndex, length);
			this._lineIndex = null;
			return this;
		}

		public char GetChar(int index)
		{ return this._text[index]; }

		public string ToString(int startIndex, int length)
		{ return this._text.ToString(startIndex, length); }

		public override string ToString()
		{ return this._text.ToString(); }

		/// <summary>
		/// 指定した行の文字数を、行末の "\n" と "\r\n" を除いて取得します。
		/// </summary>
		/// <param name="lineIndex">行番号。</param>
		public int GetLineLength(int lineIndex)
		{
			int start = this.GetLineIndex(lineIndex);
			int end = (lineIndex + 1 < this.Lines) ? this.GetLineIndex(lineIndex + 1) - 1 : this._text.Length;
			// The end < Length test keeps a '\r' at the very end of the last line, which has no
			// '\n' after it.
			if (end > start && this._text[end - 1] == '\r' && end < this._text.Length)
			{
				end--;
			}
			return end - start;
		}

		/// <summary>
		/// 指定した行の先頭の文字位置を取得します。
		/// </summary>
		/// <param name="lineIndex">行番号。</param>
		public int GetLineIndex(int lineIndex)
		{ return this.LineIndex[lineIndex]; }

		/// <summary>
		/// 指定した文字位置を含む行の番号を取得します。
		/// </summary>
		/// <param name="index">文字位置。</param>
		public int FindLineIndex(int index)
		{
			if (index < 0 || index > this._text.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			int line = this.LineIndex.BinarySearch(index);
			return (line >= 0) ? line : ~line - 1;
		}
		#endregion
	}
}
