/*
 * Detects the container format of a download from its first bytes. Reset sets the format and
 * extension to fall back on. Analysis inspects only the block at position 0, and on an FLV, SWF or
 * MP4 signature it replaces them with the ContentType name and a dotted extension. Any call to
 * Analysis marks the analyzer completed. Clone returns a copy that keeps the current format and
 * extension but is not completed, so it can analyze again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	/// <summary>
	/// データの先頭のバイト列から FLV、MP4、SWF の形式を判別する既定のフォーマット解析です。
	/// 判別できない場合は、Reset で与えられた形式と拡張子 (既定は空文字列) のままになります。
	/// </summary>
	[DebuggerDisplay("Format = {Format}, Extension = {Extension}, IsCompleted = {IsCompleted}")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[ComVisible(false)]
	public class FormatAnalyzer : IFormatAnalyzer
	{
		#region Fields
		protected string _format;
		protected string _extension;
		protected bool _completed;
		#endregion

		#region Constructor
		public FormatAnalyzer()
		{
			this._format = "";
			this._extension = "";
		}
		#endregion

		#region Properties
		/// <summary>
		/// フォーマット (<see cref="ContentType"/> の名前)。
		/// </summary>
		public string Format
		{ get { return this._format; } }

		/// <summary>
		/// ピリオドを含む拡張子。
		/// </summary>
		public string Extension
		{ get { return this._extension; } }

		public bool IsCompleted
		{ get { return this._completed; } }
		#endregion

		#region Methods
		public object Clone()
		{
			FormatAnalyzer analyzer = (FormatAnalyzer)this.MemberwiseClone();
			// The copy shares the format strings with the source but must run Analysis itself
			// before it reports completion.
			analyzer._completed = false;
			return analyzer;
		}

		public void Reset(string format, string extension)
		{
			this._format = format;
			this._extension = extension;
			this._completed = false;
		}

		/// <summary>
		/// 先頭 (位置 0) のブロックだけを解析します。途中から始まるデータは判別せずに完了します。
		/// </summary>
		public bool Analysis(ref byte[] binary, int dateSize, long positon)
		{
			// Blocks at any other position are never inspected, so data that starts mid-file keeps
			// the values given to Reset, yet is still marked completed.
			if (positon == 0L)
			{
				ContentType type = GetContentType(binary, dateSize);
				if (type == ContentType.FLV)
				{
					SetFormat(type, ".flv");
				}
				else if (type == ContentType.MPEG4)
				{
					SetFormat(type, ".mp4");
				}
				else if (type == ContentType.SWF)
				{
					SetFormat(type, ".swf");
				}
			}
			this._completed = true;
			return this._completed;
		}

		private void SetFormat(ContentType type, string extension)
		{
			this._format = type.ToString();
			this._extension = extension;
		}

		private static ContentType GetContentType(byte[] binary, int size)
		{
			// Each check compares bytes with ASCII characters and first checks the size it needs.
			// For example, 8 bytes whose positions 4 to 7 read "ftyp" give MPEG4. The checks run
			// in order, so "FLV" at the start wins before the SWF and MP4 tests.
			if (size >= 3 && binary[0] == 'F' && binary[1] == 'L' && binary[2] == 'V')
			{
				return ContentType.FLV;
			}
			if (size >= 3 && (binary[0] == 'F' || binary[0] == 'C' || binary[0] == 'Z') && binary[1] == 'W' && binary[2] == 'S')
			{
				return ContentType.SWF;
			}
			if (size >= 8 && binary[4] == 'f' && binary[5] == 't' && binary[6] == 'y' && binary[7] == 'p')
			{
				return ContentType.MPEG4;
			}
			return ContentType.Unknown;
		}
		#endregion
	}
}
