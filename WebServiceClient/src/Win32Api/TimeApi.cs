/*
 * Mirrors the Win32 FILETIME and SYSTEMTIME layouts with sequential fields so NativeMethods can
 * pass them by reference. A SYSTEMTIME can also be built straight from a DateTime.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32Api
{
	/// <summary>
	/// 1601/01/01 (UTC) からの 100 ナノ秒単位の経過時間を 32 ビットずつに分けて保持します。
	/// </summary>
	[ComVisible(false), StructLayout(LayoutKind.Sequential)]
	public struct FILETIME
	{
		/// <summary>
		/// Holds the lower 32 bits; the full tick count is ((ulong)dwHighDateTime &lt;&lt; 32) |
		/// dwLowDateTime.
		/// </summary>
		public uint dwLowDateTime;
		public uint dwHighDateTime;
	}

	/// <summary>
	/// 年月日と時刻を個別のフィールドで保持します。フィールドの並びはネイティブの構造体と同じです。
	/// </summary>
	[ComVisible(false), StructLayout(LayoutKind.Sequential)]
	public struct SYSTEMTIME
	{
		public ushort wYear;
		public ushort wMonth;
		public ushort wDayOfWeek;
		public ushort wDay;
		public ushort wHour;
		public ushort wMinute;
		public ushort wSecond;
		public ushort wMilliseconds;

		/// <summary>
		/// DateTime の各要素をそのまま写します。タイムゾーンの変換は行いません。
		/// </summary>
		public SYSTEMTIME(DateTime time)
		{
			this.wYear = (ushort)time.Year;
			this.wMonth = (ushort)time.Month;
			// DayOfWeek counts from Sunday = 0, the same numbering SYSTEMTIME uses.
			this.wDayOfWeek = (ushort)time.DayOfWeek;
			this.wDay = (ushort)time.Day;
			this.wHour = (ushort)time.Hour;
			this.wMinute = (ushort)time.Minute;
			this.wSecond = (ushort)time.Second;
			this.wMilliseconds = (ushort)time.Millisecond;
		}
	}
}
