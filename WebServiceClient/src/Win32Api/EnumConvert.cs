using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Win32Api
{
	/// <summary>
	/// System.IO の列挙値を CreateFile のパラメータに変換します。
	/// </summary>
	[ComVisible(false)]
	public static class EnumConvertExtensions
	{
		/// <summary>
		/// ReadWrite は GENERIC_READ | GENERIC_WRITE になります。
		/// </summary>
		public static FileAccessAPI EnumConvert(this FileAccess access)
		{
			FileAccessAPI result = FileAccessAPI.GENERIC_NONE;
			if ((access & FileAccess.Read) != 0)
				result |= FileAccessAPI.GENERIC_READ;
			if ((access & FileAccess.Write) != 0)
				result |= FileAccessAPI.GENERIC_WRITE;
			return result;
		}

		/// <summary>
		/// Read, Write, Delete のビットは同じ値なのでそのまま写し、Inheritable は捨てます。
		/// </summary>
		public static FileShareAPI EnumConvert(this FileShare share)
		{
			return (FileShareAPI)((uint)share & (uint)(FileShareAPI.FILE_SHARE_READ | FileShareAPI.FILE_SHARE_WRITE | FileShareAPI.FILE_SHARE_DELETE));
		}

		/// <summary>
		/// Append はファイルを開くか作成するので OPEN_ALWAYS になります。
		/// </summary>
		public static CreationDispositionAPI EnumConvert(this FileMode mode)
		{
			switch (mode)
			{
				case FileMode.CreateNew:
					return CreationDispositionAPI.CREATE_NEW;
				case FileMode.Create:
					return CreationDispositionAPI.CREATE_ALWAYS;
				case FileMode.Open:
					return CreationDispositionAPI.OPEN_EXISTING;
				case FileMode.Truncate:
					return CreationDispositionAPI.TRUNCATE_EXISTING;
				case FileMode.OpenOrCreate:
				case FileMode.Append:
				default:
					return CreationDispositionAPI.OPEN_ALWAYS;
			}
		}

		/// <summary>
		/// FileOptions の各値は FILE_FLAG_* / FILE_ATTRIBUTE_ENCRYPTED と同じビットです。
		/// </summary>
		public static FlagsAndAttributesAPI EnumConvert(this FileOptions options)
		{
			return unchecked((FlagsAndAttributesAPI)(uint)options);
		}
	}
}
