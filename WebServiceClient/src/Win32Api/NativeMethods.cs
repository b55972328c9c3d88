/*
 * Declares kernel32 entry points for converting between FILETIME and SYSTEMTIME, converting
 * between UTC and local SYSTEMTIME, reading a volume's name and file system, and creating or
 * deleting a file. Every declaration sets SetLastError. After a false return or an invalid handle,
 * the caller reads the code with Marshal.GetLastWin32Error before any other call can overwrite it.
 * CreateFile takes the API enums that EnumConvertExtensions builds from System.IO values.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Win32Api
{
	/// <summary>
	/// kernel32 の API 宣言です。エラー コードは Marshal.GetLastWin32Error で取得します。
	/// </summary>
	[ComVisible(false)]
	internal static partial class NativeMethods
	{
		/// <summary>
		/// Both structs travel by reference as pointers, and lpSystemTime holds a usable result
		/// only when the call returns true.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool FileTimeToSystemTime(ref FILETIME lpFileTime, out SYSTEMTIME lpSystemTime);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool SystemTimeToFileTime(ref SYSTEMTIME lpSystemTime, out FILETIME lpFileTime);

		/// <summary>
		/// lpTimeZoneInformation に IntPtr.Zero を渡すと現在のタイムゾーンを使います。
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool SystemTimeToTzSpecificLocalTime(IntPtr lpTimeZoneInformation, ref SYSTEMTIME lpUniversalTime, out SYSTEMTIME lpLocalTime);

		/// <summary>
		/// This is the inverse of SystemTimeToTzSpecificLocalTime, and IntPtr.Zero again selects
		/// the current time zone.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool TzSpecificLocalTimeToSystemTime(IntPtr lpTimeZoneInformation, ref SYSTEMTIME lpLocalTime, out SYSTEMTIME lpUniversalTime);

		/// <summary>
		/// Each StringBuilder needs a capacity of at least the size passed beside it, counted in
		/// characters because the Unicode entry point is used.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool GetVolumeInformation(string lpRootPathName,
			StringBuilder lpVolumeNameBuffer, int nVolumeNameSize,
			out uint lpVolumeSerialNumber, out uint lpMaximumComponentLength, out uint lpFileSystemFlags,
			StringBuilder lpFileSystemNameBuffer, int nFileSystemNameSize);

		/// <summary>
		/// lpSecurityAttributes は NULL (0) だけを渡す前提で、ポインタを整数で受けます。
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern SafeFileHandle CreateFile(string lpFileName,
			FileAccessAPI dwDesiredAccess, FileShareAPI dwShareMode, uint lpSecurityAttributes,
			CreationDispositionAPI dwCreationDisposition, FlagsAndAttributesAPI dwFlagsAndAttributes,
			IntPtr hTemplateFile);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool DeleteFile(string lpFileName);
	}
}
