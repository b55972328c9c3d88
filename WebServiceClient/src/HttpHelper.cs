/*
 * Converts between a dictionary and a URL query string in a given text encoding. CreateUrlValues
 * joins name=value pairs with '&'. ParseUrlValues splits them back into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace WebServiceClient
{
	[ComVisible(false)]
	public static class HttpHelper
	{
		public static String CreateUrlValues(Dictionary<String, String> values, Encoding encoding)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var kvp in values)
			{
				if (sb.Length > 0)
				{
					sb.Append(@"&");
				}
				// Only the value is URL-encoded; the key is written as given.
				sb.Append(kvp.Key + "=" + System.Web.HttpUtility.UrlEncode(kvp.Value, encoding));
			}
			return sb.ToString();
		}

		public static Dictionary<String, String> ParseUrlValues(String url, Encoding encoding)
		{
			Dictionary<String, String> values = new Dictionary<String, String>();
			// An empty input still yields one element, so "" comes back as a single entry with key
			// "" and value "".
			foreach (String kvpStr in url.Split(new Char[] { '&' }))
			{
				// With the limit of 2, any later '=' stays in the value. For example, "a=b=c"
				// gives key "a" and value "b=c".
				String[] kvp = kvpStr.Split(new Char[] { '=' }, 2);
				if (kvp.Length < 2)
				{
					// A part with no '=' becomes a key with an empty value, e.g. "flag" maps to
					// "".
					values[System.Web.HttpUtility.UrlDecode(kvp[0], encoding)] = "";
				}
				else
				{
					// A repeated name keeps its last value.
					values[System.Web.HttpUtility.UrlDecode(kvp[0], encoding)] = System.Web.HttpUtility.UrlDecode(kvp[1], encoding);
				}
			}
			return values;
		}
	}
}
