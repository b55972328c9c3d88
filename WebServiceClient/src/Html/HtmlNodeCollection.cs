/*
 * Holds a copied list of HtmlAgilityPack nodes and searches it. Each FindBy overload builds a
 * predicate and passes it to Find. Find walks each node, and its descendants when asked, keeps
 * matching element nodes only once, and returns them as a new collection. The indexer wraps a node
 * through HtmlNode.Create on each access.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Hap = HtmlAgilityPack;

namespace WebServiceClient.Html
{
	/// <summary>
	/// ノードの集まりを文書順に保持します。
	/// </summary>
	[ComVisible(false)]
	public class HtmlNodeCollection
	{
		protected List<Hap.HtmlNode> _nodes;

		internal HtmlNodeCollection(IEnumerable<Hap.HtmlNode> nodes)
		{
			// Copies the sequence, so later changes to the source node list do not change this
			// collection's membership.
			_nodes = new List<Hap.HtmlNode>(nodes);
		}

		public HtmlNode this[int index]
		{
			get { return HtmlNode.Create(_nodes[index]); }
		}

		public int Count
		{
			get { return _nodes.Count; }
		}

		/// <summary>
		/// 要素名（大文字小文字を区別しない）が一致する要素を、子孫まで含めて探します。
		/// </summary>
		public HtmlNodeCollection FindByName(string name)
		{
			return FindByName(name, true);
		}

		/// <summary>
		/// 要素名が一致する要素を探します。searchChildren が false ならこの集まりのノードだけを調べます。
		/// </summary>
		public HtmlNodeCollection FindByName(string name, bool searchChildren)
		{
			return Find(delegate(Hap.HtmlNode node) {
				// Only element nodes reach this predicate, because Find filters by node type
				// before calling it.
				return string.Equals(node.Name, name, StringComparison.OrdinalIgnoreCase);
			}, searchChildren);
		}

		/// <summary>
		/// 属性値が丸ごと一致する要素を、子孫まで含めて探します。"video" は "video_img" に一致しません。
		/// </summary>
		public HtmlNodeCollection FindByAttributeNameValue(string attributeName, string value)
		{
			return FindByAttributeNameValue(attributeName, value, true);
		}

		/// <summary>
		/// 属性値が丸ごと一致する要素を探します。searchChildren が false ならこの集まりのノードだけを調べます。
		/// </summary>
		public HtmlNodeCollection FindByAttributeNameValue(string attributeName, string value, bool searchChildren)
		{
			return Find(delegate(Hap.HtmlNode node) {
				Hap.HtmlAttribute attribute = node.Attributes[attributeName];
				// A missing attribute never matches. The decoded value is compared with ordinal,
				// case-sensitive equality.
				return (attribute != null && attribute.DeEntitizeValue == value);
			}, searchChildren);
		}

		protected HtmlNodeCollection Find(Predicate<Hap.HtmlNode> match, bool searchChildren)
		{
			List<Hap.HtmlNode> found = new List<Hap.HtmlNode>();
			// A node reached from more than one node of this collection is added once.
			HashSet<Hap.HtmlNode> seen = new HashSet<Hap.HtmlNode>();
			foreach (Hap.HtmlNode node in _nodes)
			{
				// With searchChildren set, DescendantsAndSelf yields the node itself and then its
				// descendants. Otherwise only the node itself is checked.
				foreach (Hap.HtmlNode candidate in searchChildren ? node.DescendantsAndSelf() : new Hap.HtmlNode[] { node })
				{
					// The && order means only matching elements enter the set. seen.Add returns
					// false for a node already added, e.g. a child reached again because its
					// parent is also in this collection.
					if (candidate.NodeType == Hap.HtmlNodeType.Element && match(candidate) && seen.Add(candidate))
					{
						found.Add(candidate);
					}
				}
			}
			return new HtmlNodeCollection(found);
		}
	}
}
