/*
 * Keeps an insertion-ordered set of tags keyed by name, each with a name and a locked flag.
 * Internal code fills the list through Add, which merges duplicate names. Callers read tags by
 * position, by name through the COM interface, or by enumerating name/tag pairs. Tags are
 * immutable, so changing a flag replaces the stored NicoTag instead of editing it.
 */
using System;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Soap;
using System.Diagnostics;
using System.ComponentModel;
using WebServiceClient.Collections;

namespace WebServiceClient {
	namespace NicoVideo {
		[ComVisible(true)]
		[ComDefaultInterface(typeof(INicoTagList))]
		[ClassInterface(ClassInterfaceType.None)]
		[DebuggerDisplay("Count = {Count}")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class NicoTagList : INicoTagList, IEnumerable<KeyValuePair<string, NicoTag>> {
			protected OrderedDictionary<string, NicoTag> _tags;

			public NicoTagList() {
				_tags = new OrderedDictionary<string, NicoTag>();
			}

			public NicoTag this[int index] { get { return _tags[index]; } }
			public int Count { get { return _tags.Count; } }

			/// <summary>
			/// A repeated name never adds a second entry; the locked flags are OR-ed, so a tag once
			/// locked stays locked. For example, adding "x" unlocked after "x" locked keeps Locked
			/// true. Returns true only when the name was new.
			/// </summary>
			internal bool Add(string name, bool locked) {
				if (_tags.ContainsKey(name)) {
					NicoTag tag = _tags[name];
					_tags[name] = new NicoTag(tag.Name, (tag.Locked || locked));

					return false;
				}

				_tags.Add(name, new NicoTag(name, locked));

				return true;
			}

			public bool ContainsKey(string name) { return _tags.ContainsKey(name); }

			System.Collections.Generic.IEnumerator<KeyValuePair<string, NicoTag>> IEnumerable<KeyValuePair<string, NicoTag>>.GetEnumerator() { return _tags.GetEnumerator(); }
			IEnumerator IEnumerable.GetEnumerator() { return _tags.GetEnumerator(); }
			NicoTag INicoTagList.FindValue(string name) { return _tags[name]; }
		}

		[ComVisible(true)]
		[ComDefaultInterface(typeof(INicoTag))]
		[ClassInterface(ClassInterfaceType.None)]
		[DebuggerDisplay("Name = {Name}, Locked = {Locked}")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class NicoTag : INicoTag, IComparable<NicoTag> {
			protected string _name;
			protected bool _locked;

			public NicoTag(string name, bool locked) {
				_locked = locked;
				_name = name;
			}

			public string Name { get { return _name; } }
			public bool Locked { get { return _locked; } }

			/// <summary>
			/// Orders tags by name alone with string.CompareTo, which compares by culture; the
			/// locked flag plays no part.
			/// </summary>
			int IComparable<NicoTag>.CompareTo(NicoTag tag) { return _name.CompareTo(tag._name); }
		}
	}
}
