#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Win32Api;

#endregion

namespace WebServiceClient.Cache
{
	#region InternetExplorerCookie

	/// <summary>
	/// Internet Explorer (WinINet の URL キャッシュ) の Cookie 情報へアクセスするクラス。
	/// </summary>
	/// <remarks>
	/// The cache's cookie entries point at cookie text files; each record in them is nine lines:
	/// name, value, host/path, flags, expiry low, expiry high, creation low, creation high, "*".
	/// Writing is not supported.
	/// </remarks>
	[
	ComVisible( false ),
	TypeConverter( typeof( ExpandableObjectConverter ) )
	]
	public class InternetExplorerCookie : IBrowserCookie
	{
		/// <summary>
		/// URL キャッシュから Cookie のエントリを検索するパターン。
		/// </summary>
		private const string CookieSearchPattern = "cookie:";

		/// <summary>
		/// Cookie ファイルの 1 レコードの行数。
		/// </summary>
		private const int RecordLines = 9;

		private const int SecureFlag = 0x0001;

		private const int HttpOnlyFlag = 0x2000;

		/// <summary>
		/// Cookie 情報への読み書きを行えないかどうかを取得する。
		/// </summary>
		public bool IsReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// フィルタを取得する。
		/// </summary>
		public string Filter
		{
			get { return CookieSearchPattern; }
		}

		/// <summary>
		/// 指定されたブラウザ Cookie を取得する。
		/// </summary>
		/// <param name="urlFilter">Cookie のフィルタ。エントリの URL ( "user@" 以降 ) に含まれる文字列。空の場合はすべて。</param>
		/// <returns>Cookie 情報</returns>
		public CookieCollection GetBrowserCookies( string urlFilter )
		{
			CookieCollection cookies = new CookieCollection();
			foreach( KeyValuePair<string, string> entry in FindCookieEntries() )
			{
				string url = entry.Key;
				int at = url.IndexOf( '@' );
				if( at >= 0 )
				{
					url = url.Substring( at + 1 );
				}
				if( !String.IsNullOrEmpty( urlFilter ) && url.IndexOf( urlFilter, StringComparison.OrdinalIgnoreCase ) < 0 )
				{
					continue;
				}
				if( File.Exists( entry.Value ) )
				{
					ReadCookieFile( entry.Value, cookies );
				}
			}
			return cookies;
		}

		/// <summary>
		/// すべてのブラウザ Cookie を取得する。
		/// </summary>
		/// <returns>Cookie 情報</returns>
		public CookieCollection GetBrowserCookies()
		{
			return GetBrowserCookies( "" );
		}

		/// <summary>
		/// 指定した URI の Cookie を設定する。読み取り専用のため、常に NotSupportedException をスローする。
		/// </summary>
		/// <param name="requestUrl">要求の Url。</param>
		/// <param name="cookies">Cookie 情報。</param>
		public void SetBrowserCookies( Uri requestUrl , CookieCollection cookies )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// 指定した Cookie を設定する。読み取り専用のため、常に失敗する。
		/// </summary>
		/// <param name="cookie">Cookie 情報。</param>
		/// <returns>成功かどうか。</returns>
		public bool SetBrowserCookie( Cookie cookie )
		{
			return false;
		}

		/// <summary>
		/// 自分のインスタンスのコピーを取得する。
		/// </summary>
		/// <returns>自分のインスタンスのコピー。</returns>
		public IBrowserCookie Clone()
		{
			return new InternetExplorerCookie();
		}

		/// <summary>
		/// URL キャッシュの Cookie エントリ ( URL , Cookie ファイルのパス ) を列挙する。
		/// </summary>
		protected List<KeyValuePair<string, string>> FindCookieEntries()
		{
			List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
			uint capacity = 0;
			uint size = 0;
			IntPtr buffer = IntPtr.Zero;
			IntPtr handle = IntPtr.Zero;
			try
			{
				// The first call asks for the size the first entry needs; the second fetches it.
				handle = WinInetApi.FindFirstUrlCacheEntry( CookieSearchPattern, buffer, ref size );
				if( handle == IntPtr.Zero && Marshal.GetLastWin32Error() == WinInetApi.ERROR_INSUFFICIENT_BUFFER )
				{
					buffer = Marshal.AllocHGlobal( (int)size );
					capacity = size;
					handle = WinInetApi.FindFirstUrlCacheEntry( CookieSearchPattern, buffer, ref size );
				}
				if( handle == IntPtr.Zero )
				{
					int error = Marshal.GetLastWin32Error();
					if( error == WinInetApi.ERROR_NO_MORE_ITEMS )
					{
						return entries;
					}
					throw new Win32Exception( error );
				}
				while( true )
				{
					INTERNET_CACHE_ENTRY_INFO info = (INTERNET_CACHE_ENTRY_INFO)Marshal.PtrToStructure( buffer, typeof( INTERNET_CACHE_ENTRY_INFO ) );
					if( ( info.CacheEntryType & INTERNET_CACHE_ENTRY_TYPE.COOKIE_CACHE_ENTRY ) != 0 && info.lpszLocalFileName != null )
					{
						entries.Add( new KeyValuePair<string, string>( info.lpszSourceUrlName, info.lpszLocalFileName ) );
					}
					size = capacity;
					while( !WinInetApi.FindNextUrlCacheEntry( handle, buffer, ref size ) )
					{
						int error = Marshal.GetLastWin32Error();
						if( error == WinInetApi.ERROR_NO_MORE_ITEMS )
						{
							return entries;
						}
						if( error != WinInetApi.ERROR_INSUFFICIENT_BUFFER )
						{
							throw new Win32Exception( error );
						}
						// The entry is kept by the enumeration; a larger buffer fetches it again.
						buffer = Marshal.ReAllocHGlobal( buffer, (IntPtr)size );
						capacity = size;
					}
				}
			}
			finally
			{
				if( handle != IntPtr.Zero )
				{
					WinInetApi.FindCloseUrlCache( handle );
				}
				if( buffer != IntPtr.Zero )
				{
					Marshal.FreeHGlobal( buffer );
				}
			}
		}

		/// <summary>
		/// Cookie ファイルのレコードを読み込んで追加する。
		/// </summary>
		/// <param name="path">Cookie ファイルのパス。</param>
		/// <param name="cookies">追加先。</param>
		protected static void ReadCookieFile( string path , CookieCollection cookies )
		{
			string[] lines = File.ReadAllLines( path, Encoding.Default );
			for( int i = 0; i + RecordLines <= lines.Length; i += RecordLines )
			{
				string hostPath = lines[ i + 2 ];
				int slash = hostPath.IndexOf( '/' );
				string host = slash < 0 ? hostPath : hostPath.Substring( 0, slash );
				string cookiePath = slash < 0 ? "/" : hostPath.Substring( slash );
				// The file keeps the host without its leading dot; the cookie applies to its
				// sub-domains as well.
				Cookie cookie = new Cookie( lines[ i ], lines[ i + 1 ], cookiePath, host.StartsWith( "." ) ? host : "." + host );
				int flags = Int32.Parse( lines[ i + 3 ] );
				cookie.Secure = ( flags & SecureFlag ) != 0;
				cookie.HttpOnly = ( flags & HttpOnlyFlag ) != 0;
				Win32Api.FILETIME expires = new Win32Api.FILETIME();
				expires.dwLowDateTime = UInt32.Parse( lines[ i + 4 ] );
				expires.dwHighDateTime = UInt32.Parse( lines[ i + 5 ] );
				DateTime expiresLocal = TimeHelper.FileTimeToTzSpecificLocalTime( expires );
				if( expiresLocal != DateTime.MinValue )
				{
					cookie.Expires = DateTime.SpecifyKind( expiresLocal, DateTimeKind.Local );
				}
				cookies.Add( cookie );
			}
		}
	}

	#endregion
}
