using System;
using System.Runtime.InteropServices;

namespace Win32Api
{
    /// <summary>
    /// WinINet の URL キャッシュを列挙する API。
    /// </summary>
    /// <remarks>
    /// The ANSI entry points are used because INTERNET_CACHE_ENTRY_INFO has no CharSet and so
    /// marshals its strings as ANSI; the entry is read from the buffer with Marshal.PtrToStructure.
    /// </remarks>
    [ComVisible(false)]
    public static class WinInetApi
    {
        /// <summary>
        /// The buffer is too small; the needed size was written to the size argument.
        /// </summary>
        public const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// No (more) entries match the search pattern.
        /// </summary>
        public const int ERROR_NO_MORE_ITEMS = 259;

        /// <summary>
        /// Starts an enumeration of the cache entries whose URL matches the pattern ("cookie:" for
        /// cookies, null for all) and writes the first entry; returns IntPtr.Zero on failure.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "FindFirstUrlCacheEntryA", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr FindFirstUrlCacheEntry(
            string lpszUrlSearchPattern,
            IntPtr lpFirstCacheEntryInfo,
            ref uint lpcbCacheEntryInfo);

        /// <summary>
        /// Writes the next entry of the enumeration; false with ERROR_NO_MORE_ITEMS at the end.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "FindNextUrlCacheEntryA", CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FindNextUrlCacheEntry(
            IntPtr hEnumHandle,
            IntPtr lpNextCacheEntryInfo,
            ref uint lpcbCacheEntryInfo);

        /// <summary>
        /// Closes an enumeration handle from FindFirstUrlCacheEntry.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool FindCloseUrlCache(IntPtr hEnumHandle);
    }
}
