/*
 * Loads an HTML string into an HtmlAgilityPack document and exposes its top-level nodes. The
 * constructor is protected, so outside derived classes Create is the way to build one. Each read
 * of Nodes copies the document node's current children into a fresh collection.
 */
using System;
using System.Runtime.InteropServices;

using Hap = HtmlAgilityPack;

namespace WebServiceClient.Html
{
	/// <summary>
	/// HTML文書を表します。解析は HtmlAgilityPack に任せ、崩れたHTMLもそのまま読み込みます。
	/// </summary>
	[ComVisible(false)]
	public class HtmlDocument
	{
		protected Hap.HtmlDocument _document;

		protected HtmlDocument(Hap.HtmlDocument document)
		{
			_document = document;
		}

		/// <summary>
		/// 文字列からHTML文書を作成します。
		/// </summary>
		public static HtmlDocument Create(string html)
		{
			Hap.HtmlDocument document = new Hap.HtmlDocument();
			document.LoadHtml(html);
			return new HtmlDocument(document);
		}

		/// <summary>
		/// 文書の最上位のノード。
		/// </summary>
		public HtmlNodeCollection Nodes
		{
			get { return new HtmlNodeCollection(_document.DocumentNode.ChildNodes); }
		}
	}
}
