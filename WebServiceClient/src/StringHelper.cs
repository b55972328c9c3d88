using System;
using System.IO.Compression;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SQLite;
using System.Timers;
using System.Runtime.Serialization.Formatters.Soap;

namespace WebServiceClient {
	[ComVisible(false)]
	public static class StringHelper {
		public static string UnicodeEscape(string source) {
			var bytes = Encoding.Unicode.GetBytes(source);
			var sb = new StringBuilder();
			for (var index = 0; index < bytes.Length; index += 2) {
				sb.Append(@"\u");
				sb.Append(String.Format(@"{0:X2}{1:X2}", bytes[index + 1], bytes[index]));
			}

			return sb.ToString();
		}
		public static string UnicodeUnescape(string source) {
			// The alternation tries a full escape before any single character, so each match is
			// either exactly six characters or one.
			var regex = new Regex(@"((\\u[0-9a-fA-F]{4})|.)", RegexOptions.Singleline);
			var sb = new StringBuilder();
			for (var match = regex.Match(source); match.Success; match = match.NextMatch()) {
				if (match.Groups[0].Value.Length > 1) {
					var hex = match.Groups[0].Value.Replace(@"\u", "");
					var chrs = hex.ToCharArray();
					var high = (Convert.ToByte(chrs[0].ToString(), 16) << 4) + Convert.ToByte(chrs[1].ToString(), 16);
					var low = (Convert.ToByte(chrs[2].ToString(), 16) << 4) + Convert.ToByte(chrs[3].ToString(), 16);
					sb.Append(Encoding.Unicode.GetString(new byte[2] { (byte)low, (byte)high }));
				}
				else {
					sb.Append(match.Groups[0].Value);
				}
			}

			return sb.ToString();
		}
		public static string HexUnescape(string source) {
			var regex = new Regex(@"((\\x[0-9a-fA-F]{2})|.)", RegexOptions.Singleline);
			var sb = new StringBuilder();
			for (var match = regex.Match(source); match.Success; match = match.NextMatch()) {
				if (match.Length > 1) {
					var hex = match.Groups[0].Value.Replace(@"\x", "");
					// The single hex byte becomes a code unit with a zero high byte, so \x41
					// decodes to "A".
					sb.Append(Encoding.Unicode.GetString(new byte[2] { Convert.ToByte(hex, 16), 0 }));
				}
				else {
					sb.Append(match.Groups[0].Value);
				}
			}

			return sb.ToString();
		}
		public static string OctalUnescape(string source) {
			// The pattern needs two literal backslashes before three octal digits, and the Replace
			// below strips both. For example, \\101 gives octal 101 = 65 = "A". A value above 377
			// does not fit in a byte, and Convert.ToByte throws on it.
			var regex = new Regex(@"((\\\\[0-7]{3})|.)", RegexOptions.Singleline);
			var sb = new StringBuilder();
			for (var match = regex.Match(source); match.Success; match = match.NextMatch()) {
				if (match.Length > 1) {
					var octal = match.Groups[0].Value.Replace(@"\\", "");
					sb.Append(Encoding.Unicode.GetString(new byte[2] { Convert.ToByte(octal, 8), 0 }));
				}
				else {
					sb.Append(match.Groups[0].Value);
				}
			}

			return sb.ToString();
		}
	}
}
