/*
 * Holds the URL, referer and parameter of a text download along with the downloaded text. The
 * constructor sets every string to empty and the text to an empty MultiLineString, and subclasses
 * fill in the protected fields.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WebServiceClient.Text;

namespace WebServiceClient
{
	/// <summary>
	/// Target and result of a text download; the text is never null.
	/// </summary>
	[DebuggerDisplay(@"Url = {Url}")]
	[ComDefaultInterface(typeof(IHttpDownloadTextContents))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HttpDownloadTextContents : IHttpDownloadTextContents
	{
		public HttpDownloadTextContents()
		{
			this._url = "";
			this._referer = "";
			this._param = "";
			this._text = new MultiLineString();
		}

		public string Url
		{
			get
			{
				return this._url;
			}
		}

		public string Referer
		{
			get
			{
				return this._referer;
			}
		}

		public string Param
		{
			get
			{
				return this._param;
			}
		}

		public ReadOnlyMultiLineString MultiLine
		{
			get
			{
				// A new read-only wrapper is built on every read.
				return new ReadOnlyMultiLineString(this._text);
			}
		}

		public string Text
		{
			get
			{
				// The text is rebuilt with ToString on every read, so keep the result when reading
				// it in a loop.
				return this._text.ToString();
			}
		}

		protected string _url;

		protected string _referer;

		protected string _param;

		protected MultiLineString _text;
	}
}
