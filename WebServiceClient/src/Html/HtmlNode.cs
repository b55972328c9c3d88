/*
 * Wraps HtmlAgilityPack nodes in two kinds. Create makes an HtmlElement for element nodes, an
 * HtmlText for every other node type, and null for null. The navigation properties call Create on
 * each access, so they return new wrapper objects around the same underlying node. Two wrappers
 * that are not the same reference may still wrap one node.
 */
using System;
using System.Runtime.InteropServices;

using Hap = HtmlAgilityPack;

namespace WebServiceClient.Html
{
	/// <summary>
	/// HTML文書のノードを表します。
	/// </summary>
	[ComVisible(false)]
	public abstract class HtmlNode
	{
		protected Hap.HtmlNode _node;

		protected HtmlNode(Hap.HtmlNode node)
		{
			_node = node;
		}

		internal static HtmlNode Create(Hap.HtmlNode node)
		{
			if (node == null)
			{
				return null;
			}
			if (node.NodeType == Hap.HtmlNodeType.Element)
			{
				return new HtmlElement(node);
			}
			return new HtmlText(node);
		}

		/// <summary>
		/// 親の要素。最上位のノードでは null を返します。
		/// </summary>
		public HtmlElement Parent
		{
			// The "as" cast turns any non-element parent into null. The document node above
			// top-level nodes is not an element, so Create wraps it as HtmlText.
			get { return Create(_node.ParentNode) as HtmlElement; }
		}

		public HtmlNode FirstChild
		{
			get { return Create(_node.FirstChild); }
		}

		/// <summary>
		/// 次の兄弟ノード。
		/// </summary>
		public HtmlNode Next
		{
			// Returns null after the last sibling, because Create maps null to null.
			get { return Create(_node.NextSibling); }
		}

		/// <summary>
		/// ノードのHTML。テキストは実体参照を含んだままの文字列、要素は開始タグから終了タグまでです。
		/// </summary>
		public string HTML
		{
			get { return _node.OuterHtml; }
		}
	}

	/// <summary>
	/// HTML要素を表します。
	/// </summary>
	[ComVisible(false)]
	public class HtmlElement : HtmlNode
	{
		internal HtmlElement(Hap.HtmlNode node) : base(node)
		{
		}

		/// <summary>
		/// 小文字の要素名。
		/// </summary>
		public string Name
		{
			get { return _node.Name; }
		}

		public HtmlAttributeCollection Attributes
		{
			get { return new HtmlAttributeCollection(_node.Attributes); }
		}

		/// <summary>
		/// 子ノード。
		/// </summary>
		public HtmlNodeCollection Nodes
		{
			get { return new HtmlNodeCollection(_node.ChildNodes); }
		}
	}

	/// <summary>
	/// テキストやコメントなど、要素以外のノードを表します。
	/// </summary>
	[ComVisible(false)]
	public class HtmlText : HtmlNode
	{
		internal HtmlText(Hap.HtmlNode node) : base(node)
		{
		}
	}
}
