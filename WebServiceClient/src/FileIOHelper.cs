/*
 * Static helpers for file names and direct Win32 file access. One method swaps characters the
 * platform forbids in file names for look-alike substitutes. Another reads a drive's file system
 * name through GetVolumeInformation. The rest open or delete files by handing a "\\?\"-prefixed
 * path straight to CreateFile or DeleteFile. Every GetNtfsFileStream overload forwards to the
 * six-argument version, filling in defaults, and that version wraps the native handle in a
 * FileStream.
 */
using System;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using Win32Api;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace WebServiceClient
{
	[ComVisible(false)]
	public static class FileIOHelper
	{
		/// <summary>
		/// Each invalid character is replaced everywhere in the string, so "a:b?.txt" becomes
		/// "a：b？.txt"; characters with no listed substitute, such as control characters, become
		/// underscores.
		/// </summary>
		public static string ReplaceInvalidFileNameChars(string path)
		{
			string tmpStr = path;
			char[] ptnChars = Path.GetInvalidFileNameChars();
			for (int i = 0; i < ptnChars.Length; i++)
			{
				char c;
				switch (ptnChars[i])
				{
					case '\"':
						c = '”';
						break;

					case '<':
						c = '＜';   //注）全角文字です
						break;

					case '>':
						c = '＞';   //注）全角文字です
						break;

					case '|':
						c = '｜';   //注）全角文字です
						break;

					case ':':
						c = '：';   //注）全角文字です
						break;

					case '*':
						c = '＊';   //注）全角文字です
						break;

					case '?':
						c = '？';   //注）全角文字です
						break;

					case '\\':
						c = '￥';   //注）全角文字です
						break;

					case '/':
						c = '／';   //注）全角文字です
						break;

					default:
						c = '_';
						break;
				}

				tmpStr = tmpStr.Replace(ptnChars[i], c);
			}

			return tmpStr;
		}

		public static string GetFileSystemName(char driveLetter)
		{
			// These out values are required by the API call but are never read afterward.
			uint VolumeSerialNumber = 0;
			uint MaximumComponentLength = 0;
			uint fileSystemFlags = 0;
			StringBuilder sbFileSystemName = new StringBuilder(256);
			// Builds a root path such as "C:\" from the letter; the call's return value is not
			// read, so the result is whatever text the 256-character buffer holds afterward.
			NativeMethods.GetVolumeInformation(driveLetter + ":\\",
				null, 0,
				out VolumeSerialNumber, out MaximumComponentLength, out fileSystemFlags,
				sbFileSystemName, sbFileSystemName.Capacity);
			return sbFileSystemName.ToString();
		}

		/// <summary>
		/// Defaults: read/write access, no sharing, default buffer, no options.
		/// </summary>
		public static FileStream GetNtfsFileStream(string path, FileMode mode)
		{
			return GetNtfsFileStream(path, mode, FileAccess.ReadWrite, FileShare.None, 0, FileOptions.None);
		}
		public static FileStream GetNtfsFileStream(string path, FileMode mode, FileAccess access)
		{
			return GetNtfsFileStream(path, mode, access, FileShare.None, 0, FileOptions.None);
		}
		public static FileStream GetNtfsFileStream(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return GetNtfsFileStream(path, mode, access, share, 0, FileOptions.None);
		}
		public static FileStream GetNtfsFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize)
		{
			return GetNtfsFileStream(path, mode, access, share, bufferSize, FileOptions.None);
		}
		public static FileStream GetNtfsFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, bool useAsync)
		{
			return GetNtfsFileStream(path, mode, access, share, bufferSize, useAsync ? FileOptions.Asynchronous : FileOptions.None);
		}
		public static FileStream GetNtfsFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
		{
			// The "\\?\" prefix makes Win32 skip path normalisation, so the path must be absolute;
			// the fourth argument passes no security attributes.
			SafeFileHandle handle = NativeMethods.CreateFile(
				@"\\?\" + path,
				access.EnumConvert(),
				share.EnumConvert(),
				0,
				mode.EnumConvert(),
				options.EnumConvert(),
				IntPtr.Zero);
			// Zero or a negative size falls back to the FileStream default buffer (4096) instead of
			// throwing. A handle opened with FileOptions.Asynchronous needs an asynchronous stream.
			bool isAsync = (options & FileOptions.Asynchronous) != 0;
			if (bufferSize > 0)
				return new FileStream(handle, access, bufferSize, isAsync);
			else
				return new FileStream(handle, access, 4096, isAsync);
		}

		/// <summary>
		/// Uses the same prefix as the open path; a false return becomes a Win32Exception carrying
		/// the last error code.
		/// </summary>
		public static void DeleteNtfsStream(string path)
		{
			if (!NativeMethods.DeleteFile(@"\\?\" + path))
				throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
		}
	}
}
