/*
 * Wraps HtmlAgilityPack attributes. The collection's indexer creates a new HtmlAttribute on every
 * lookup, so two lookups of the same name return distinct wrapper objects that read the same
 * underlying attribute.
 */
using System;
using System.Runtime.InteropServices;

using Hap = HtmlAgilityPack;

namespace WebServiceClient.Html
{
	/// <summary>
	/// HTML要素の属性を表します。
	/// </summary>
	[ComVisible(false)]
	public class HtmlAttribute
	{
		protected Hap.HtmlAttribute _attribute;

		internal HtmlAttribute(Hap.HtmlAttribute attribute)
		{
			_attribute = attribute;
		}

		/// <summary>
		/// 実体参照を戻した属性値。
		/// </summary>
		public string Value
		{
			// Reads the decoded value on every access, so it reflects the underlying attribute's
			// current value.
			get { return _attribute.DeEntitizeValue; }
		}
	}

	/// <summary>
	/// HTML要素の属性の集まりを表します。
	/// </summary>
	[ComVisible(false)]
	public class HtmlAttributeCollection
	{
		protected Hap.HtmlAttributeCollection _attributes;

		internal HtmlAttributeCollection(Hap.HtmlAttributeCollection attributes)
		{
			_attributes = attributes;
		}

		/// <summary>
		/// 名前（大文字小文字を区別しない）で属性を返します。無い場合は null を返します。
		/// </summary>
		public HtmlAttribute this[string name]
		{
			get
			{
				Hap.HtmlAttribute attribute = _attributes[name];
				return (attribute != null ? new HtmlAttribute(attribute) : null);
			}
		}
	}
}
