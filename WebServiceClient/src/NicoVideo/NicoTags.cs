/*
 * Groups NicoVideo tag lists by locale code, and creates an empty list the first time a locale is
 * requested, so lookups never return null. Add and the named locale properties all go through the
 * indexer. Enumeration yields the locale and list pairs straight from the underlying dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(INicoTags))]
    [ComVisible(true)]
    [DebuggerDisplay("Count = {Count}")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NicoTags : INicoTags, IEnumerable<KeyValuePair<LocaleCode, NicoTagList>>, IEnumerable
    {
        protected Dictionary<LocaleCode, NicoTagList> _tags;
        protected int _count;

        public NicoTags()
        {
            _tags = new Dictionary<LocaleCode, NicoTagList>();
        }

        public NicoTagList this[LocaleCode locale]
        {
            get
            {
                // This getter has a side effect: reading a locale that has no tags still stores an
                // empty list, so Count includes locales that were only read, not just those that
                // were filled.
                if (!_tags.ContainsKey(locale))
                {
                    _tags.Add(locale, new NicoTagList());
                }
                return _tags[locale];
            }
        }

        public NicoTagList Japan
        {
            get { return this[LocaleCode.Japan]; }
        }

        public NicoTagList Taiwan
        {
            get { return this[LocaleCode.Taiwan]; }
        }

        public NicoTagList Spanien
        {
            get { return this[LocaleCode.Spanien]; }
        }

        public NicoTagList Deutschland
        {
            // The property name differs from the enum member it reads, LocaleCode.Germany.
            get { return this[LocaleCode.Germany]; }
        }

        public int Count
        {
            get { return _tags.Count; }
        }

        internal void Add(LocaleCode locale, string name, bool locked)
        {
            // The indexer creates the locale's list first if it is missing, so the call to
            // NicoTagList.Add always has a list to add to.
            this[locale].Add(name, locked);
        }

        IEnumerator<KeyValuePair<LocaleCode, NicoTagList>> IEnumerable<KeyValuePair<LocaleCode, NicoTagList>>.GetEnumerator()
        {
            return _tags.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _tags.GetEnumerator();
        }
    }
}
