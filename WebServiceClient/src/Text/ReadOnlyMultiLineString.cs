/*
 * Read-only view over a MultiLineString: every member forwards to the wrapped instance without
 * copying, so edits made through the source show up here at once, and line lookups reuse the
 * source's cached line list.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.Text
{
	/// <summary>
	/// 行単位のアクセスができる読み取り専用の文字列です。
	/// </summary>
	[ComDefaultInterface(typeof(IReadOnlyMultiLineString)),
	ComVisible(true), ClassInterface(ClassInterfaceType.None),
	TypeConverter(typeof(ExpandableObjectConverter)), DebuggerDisplay("Lines = {Lines}, Length = {Length}")]
	public class ReadOnlyMultiLineString : IReadOnlyMultiLineString
	{
		#region Fields
		/// <summary>
		/// 読み出す元の文字列。
		/// </summary>
		protected MultiLineString _source;
		#endregion

		#region Constructor
		/// <summary>
		/// <see cref="MultiLineString"/> の読み取り専用のビューとして新しいインスタンスを初期化します。
		/// 元の文字列の変更はこのインスタンスにも現れます。
		/// </summary>
		/// <param name="source">元の文字列。</param>
		public ReadOnlyMultiLineString(MultiLineString source)
		{
			// Stored as given; a null source makes each member throw on first use.
			this._source = source;
		}
		#endregion

		#region Properties
		public string this[int lineIndex]
		{ get { return this._source[lineIndex]; } }

		public int Length
		{ get { return this._source.Length; } }

		public int Lines
		{ get { return this._source.Lines; } }
		#endregion

		#region Methods
		public char GetChar(int index)
		{ return this._source.GetChar(index); }

		/// <summary>
		/// Builds a temporary substring of the range, then copies it into the array; an
		/// out-of-range source range throws from ToString before anything is copied.
		/// </summary>
		public void CopyTo(int sourceIndex, char[] destination, int destinationIndex, int length)
		{ this._source.ToString(sourceIndex, length).CopyTo(0, destination, destinationIndex, length); }

		public string ToString(int startIndex, int length)
		{ return this._source.ToString(startIndex, length); }

		public override string ToString()
		{ return this._source.ToString(); }

		public int GetLineLength(int lineIndex)
		{ return this._source.GetLineLength(lineIndex); }

		public int GetLineIndex(int lineIndex)
		{ return this._source.GetLineIndex(lineIndex); }

		public int FindLineIndex(int index)
		{ return this._source.FindLineIndex(index); }
		#endregion
	}
}
