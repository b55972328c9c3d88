/*
 * Converts between local DateTime values and Unix timestamps in seconds or milliseconds. It also
 * converts between Win32 FILETIME values in UTC and local SYSTEMTIME values through native time
 * zone calls. Each native failure becomes an ApplicationException carrying the last Win32 error
 * code.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServiceClient
{
	[ComVisible(false)]
	public static class TimeHelper
	{
		public static DateTime UnixtimeToLocaltime(Int64 unixTime)
		{
			return UnixtimeToLocaltime(unixTime, false);
		}

		public static DateTime UnixtimeToLocaltime(Int64 unixTime, Boolean isMilliseconds)
		{
			DateTime dt = new DateTime(1970, 1, 1);
			// The epoch has Unspecified kind, so TimeZone.ToLocalTime treats the sum as UTC. For
			// example, 0 becomes local midnight of 1970-01-01 UTC. Very large inputs throw
			// ArgumentOutOfRangeException from AddSeconds or AddMilliseconds.
			dt = (isMilliseconds == false ? dt.AddSeconds(unixTime) : dt.AddMilliseconds(unixTime));
			return TimeZone.CurrentTimeZone.ToLocalTime(dt);
		}

		public static Int64 LocaltimeToUnixtime(DateTime localTime)
		{
			return LocaltimeToUnixtime(localTime, false);
		}

		public static Int64 LocaltimeToUnixtime(DateTime localTime, Boolean isMilliseconds)
		{
			DateTime dt = new DateTime(1970, 1, 1);
			Int64 t = dt.ToFileTimeUtc();
			// ToFileTimeUtc treats the Unspecified epoch as UTC, while ToFileTime converts the
			// input from local time. The difference in 100-ns ticks divided by TicksPerSecond
			// gives whole seconds, truncated toward zero.
			Int64 ut = (localTime.ToFileTime() - t) / TimeSpan.TicksPerSecond;
			// Milliseconds are rebuilt from the whole seconds plus the input's millisecond part.
			// For example, 1 s and 250 ms give 1250.
			return (isMilliseconds == false ? ut : ut * 1000L + localTime.Millisecond);
		}

		public static DateTime FileTimeToTzSpecificLocalTime(Win32Api.FILETIME gmt)
		{
			// A high word of 0x7FFFFFFF, or a FILETIME that is fully zero, is returned as
			// DateTime.MinValue without calling the native functions.
			if (gmt.dwHighDateTime == 0x7FFFFFFF || (gmt.dwLowDateTime == 0 && gmt.dwHighDateTime == 0))
			{
				return DateTime.MinValue;
			}

			Win32Api.SYSTEMTIME gmtSystemTime = new Win32Api.SYSTEMTIME();
			Win32Api.SYSTEMTIME stLocal = new Win32Api.SYSTEMTIME();
			if (!Win32Api.NativeMethods.FileTimeToSystemTime(ref gmt, out gmtSystemTime))
			{
				throw new ApplicationException("Error calling FileTimeToSystemTime: " + Marshal.GetLastWin32Error());
			}

			if (!Win32Api.NativeMethods.SystemTimeToTzSpecificLocalTime(IntPtr.Zero, ref gmtSystemTime, out stLocal))
			{
				throw new ApplicationException("Error calling SystemTimeToTzSpecificLocalTime: " + Marshal.GetLastWin32Error());
			}
			// Milliseconds from the SYSTEMTIME are dropped, so the result is whole seconds.
			return new DateTime(
				stLocal.wYear,
				stLocal.wMonth,
				stLocal.wDay,
				stLocal.wHour,
				stLocal.wMinute,
				stLocal.wSecond);
		}
		public static Win32Api.FILETIME TzSpecificLocalTimeToFileTime(DateTime local)
		{
			// Converts the local time to UTC for the current time zone first, then packs it into a
			// FILETIME.
			Win32Api.SYSTEMTIME localSystemTime = new Win32Api.SYSTEMTIME(local);
			Win32Api.SYSTEMTIME gmtSystemTime = new Win32Api.SYSTEMTIME();
			Win32Api.FILETIME gmt = new Win32Api.FILETIME();

			if (!Win32Api.NativeMethods.TzSpecificLocalTimeToSystemTime(IntPtr.Zero, ref localSystemTime, out gmtSystemTime))
			{
				throw new ApplicationException("Error calling SystemTimeToTzSpecificLocalTime: " + Marshal.GetLastWin32Error());
			}
			if (!Win32Api.NativeMethods.SystemTimeToFileTime(ref gmtSystemTime, out gmt))
			{
				throw new ApplicationException("Error calling FileTimeToSystemTime: " + Marshal.GetLastWin32Error());
			}
			return gmt;
		}
	}
}
