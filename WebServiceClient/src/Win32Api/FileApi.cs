/*
 * Declares Win32 parameter values for opening files and moving file pointers, plus the time zone
 * record, for interop, and hides them from COM. The flag enums are combined with OR into one
 * argument. The uint base lets values with the top bit set, such as 0x80000000, be written
 * directly.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32Api
{
	///<summary>CreateFileのdwDesiredAccess用のパラメータ</summary>
	[Flags, ComVisible(false)]
	public enum FileAccessAPI : uint
	{
		GENERIC_NONE = 0x00000000,//読み書きともに禁止

		GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000	//GENERIC_READ | GENERIC_WRITE は指定不可
	}
	///<summary>CreateFileのdwShareMode用のパラメータ</summary>
	[Flags, ComVisible(false)]
	public enum FileShareAPI : uint
	{
		/// <summary>
		/// None is the implicit 0, with no share bit set.
		/// </summary>
		None, FILE_SHARE_READ = 0x00000001, FILE_SHARE_WRITE = 0x00000002, FILE_SHARE_DELETE = 0x00000004
	}
	///<summary>CreateFileのdwCreationDisposition用のパラメータ</summary>
	[ComVisible(false)]
	public enum CreationDispositionAPI : uint
	{
		/// <summary>
		/// Values start at 1, so default(CreationDispositionAPI), which is 0, is not a named
		/// member.
		/// </summary>
		CREATE_NEW = 1,			//!ファイルが存在しなければ新規作成。あれば失敗
		CREATE_ALWAYS = 2,		//ファイルが存在しても新規作成。常に成功
		OPEN_EXISTING = 3,		//ファイルが存在すれば開く。なければ失敗
		OPEN_ALWAYS = 4,		//ファイルが存在すれば開く。なければ新規作成
		TRUNCATE_EXISTING = 5,	//ファイルが存在すれば開き、0バイトに。なければ失敗
	}
	///<summary>CreateFileのdwFlagsAndAttributes用のパラメータ</summary>
	[ComVisible(false), Flags]
	public enum FlagsAndAttributesAPI : uint
	{
		/// <summary>
		/// The three groups use disjoint bits: attributes go up to 0x4000, security runs from
		/// 0x00010000 to 0x00080000, and flags start at 0x00100000. So OR-ing values from each
		/// group can still be decoded.
		/// </summary>
		None = 0x00000000,
		//------------------ファイル属性-------------------------
		FILE_ATTRIBUTE_READONLY = 0x00000001,
		FILE_ATTRIBUTE_HIDDEN = 0x00000002,
		FILE_ATTRIBUTE_SYSTEM = 0x00000004,
		FILE_ATTRIBUTE_DIRECTORY = 0x00000010,
		FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
		FILE_ATTRIBUTE_DEVICE = 0x00000040,
		FILE_ATTRIBUTE_NORMAL = 0x00000080,
		FILE_ATTRIBUTE_TEMPORARY = 0x00000100,
		FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200,
		FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400,
		FILE_ATTRIBUTE_COMPRESSED = 0x00000800,
		FILE_ATTRIBUTE_OFFLINE = 0x00001000,
		FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000,
		FILE_ATTRIBUTE_ENCRYPTED = 0x00004000,
		//-------------ファイルフラグとオプション-------------------------
		FILE_FLAG_WRITE_THROUGH = 0x80000000,		//書き出しバッファを使用しない
		FILE_FLAG_OVERLAPPED = 0x40000000,			//処理終了を待たずに制御アプリに戻る。ReadFile..など
		FILE_FLAG_NO_BUFFERING = 0x20000000,		//キャッシュを使わない
		FILE_FLAG_RANDOM_ACCESS = 0x10000000,		//ランダムアクセス
		FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000,		//順次スキャン
		FILE_FLAG_DELETE_ON_CLOSE = 0x04000000,		//ハンドルをクローズすると即時ファイル削除される。FILE_SHARE_DELETEを付ける必要性
		FILE_FLAG_BACKUP_SEMANTICS = 0x02000000,	//バックアップセマンティック
		FILE_FLAG_POSIX_SEMANTICS = 0x01000000,		//POSIXセマンティック
		FILE_FLAG_OPEN_REPARSE_POINT = 0x00200000,	//リパースポイントを開く
		FILE_FLAG_OPEN_NO_RECALL = 0x00100000,		//オフラインストレージ上ファイル
		//--------------------セキュリティ-------------------------
		SECURITY_ANONYMOUS = 0x00000000,
		SECURITY_IDENTIFICATION = 0x00010000,
		SECURITY_IMPERSONATION = 0x00020000,
		/// <summary>
		/// The impersonation levels form a two-bit field, not independent flags. DELEGATION 0x30000
		/// equals IDENTIFICATION | IMPERSONATION, so HasFlag(SECURITY_IMPERSONATION) is true for
		/// it, and ANONYMOUS shares 0 with None.
		/// </summary>
		SECURITY_DELEGATION = 0x00030000,
		SECURITY_CONTEXT_TRACKING = 0x00040000,
		SECURITY_EFFECTIVE_ONLY = 0x00080000,
	}
	///<summary>SetFilePointerのdwMoveMethod用のパラメータ</summary>
	[ComVisible(false)]
	public enum MoveMethodAPI : uint
	{
		FILE_BEGIN = 0,
		FILE_CURRENT = 1,
		FILE_END = 2,
	}
	/// <summary>
	/// Sequential layout with Unicode strings: the field order fixes the native offsets, and each
	/// name is an inline block of 32 UTF-16 units. So at most 31 characters survive marshaling,
	/// with the last slot holding the terminating null.
	/// </summary>
	[ComVisible(false), StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct TIME_ZONE_INFORMATION
	{
		[MarshalAs(UnmanagedType.I4)]
		public int Bias;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string StandardName;
		public SYSTEMTIME StandardDate;
		[MarshalAs(UnmanagedType.I4)]
		public int StandardBias;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string DaylightName;
		public SYSTEMTIME DaylightDate;
		[MarshalAs(UnmanagedType.I4)]
		public int DaylightBias;

	};
}
