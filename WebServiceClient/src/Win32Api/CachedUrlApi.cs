/*
 * Declares the WinINet URL-cache entry record and the cache entry type bits for interop, and hides
 * both from COM. Entry types are tested by AND against a filter mask.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32Api
{
    /// <summary>
    /// Without a StructLayout attribute the struct is laid out sequentially, so the field order
    /// must follow the native record. String fields marshal with the default ANSI character set.
    /// </summary>
    [ComVisible(false)]
    public struct INTERNET_CACHE_ENTRY_INFO
    {
        public uint dwStructSize;
        public string lpszSourceUrlName;
        public string lpszLocalFileName;
        public INTERNET_CACHE_ENTRY_TYPE CacheEntryType;
        public uint dwUseCount;
        public uint dwHitRate;
        /// <summary>
        /// The entry size in bytes is (dwSizeHigh &lt;&lt; 32) | dwSizeLow; for example, high 1 and
        /// low 0x10 give 0x100000010.
        /// </summary>
        public uint dwSizeLow;
        public uint dwSizeHigh;
        public FILETIME LastModifiedTime;
        public FILETIME ExpireTime;
        public FILETIME LastAccessTime;
        public FILETIME LastSyncTime;
        /// <summary>
        /// lpHeaderInfo is a raw pointer, and dwHeaderInfoSize gives the number of bytes that can
        /// be read from it.
        /// </summary>
        public IntPtr lpHeaderInfo;
        public uint dwHeaderInfoSize;
        public string lpszFileExtension;
        public uint dwExemptDelta;
    }

    [ComVisible(false)]
    [Flags]
    public enum INTERNET_CACHE_ENTRY_TYPE : uint
    {
        /// <summary>
        /// Members are not declared in numeric order, so test an entry type with AND. 0x00100001
        /// &amp; URLCACHE_FIND_DEFAULT_FILTER is nonzero, while EDITED 0x08 &amp; 0x00300035 is 0.
        /// </summary>
        NORMAL_CACHE_ENTRY = 0x00000001,

        /// <summary>BUIL(Binding Info 埋め込んで保存。)</summary>
        EDITED_CACHE_ENTRY = 0x00000008,

        TRACK_OFFLINE_CACHE_ENTRY = 0x00000010,
        TRACK_ONLINE_CACHE_ENTRY = 0x00000020,

        /// <summary>VARY(VARY もしくは PICS レーティング情報を持つ。)</summary>
        STICKY_CACHE_ENTRY = 0x00000004,

        /// <summary>REDIR(リダイレクト情報を持つ)</summary>
        SPARSE_CACHE_ENTRY = 0x00010000,

        /// <summary>COOK(COOKIE データ)</summary>
        COOKIE_CACHE_ENTRY = 0x00100000,

        /// <summary>URLHISTORY(URL 履歴 の情報を記録するためのエントリ。)</summary>
        URLHISTORY_CACHE_ENTRY = 0x00200000,

        /// <summary>
        /// Default filter: the OR of six kinds, giving 0x00300035; EDITED and SPARSE entries are
        /// left out.
        /// </summary>
        URLCACHE_FIND_DEFAULT_FILTER = NORMAL_CACHE_ENTRY
                                        | COOKIE_CACHE_ENTRY
                                        | URLHISTORY_CACHE_ENTRY
                                        | TRACK_OFFLINE_CACHE_ENTRY
                                        | TRACK_ONLINE_CACHE_ENTRY
                                        | STICKY_CACHE_ENTRY,
    }
}
