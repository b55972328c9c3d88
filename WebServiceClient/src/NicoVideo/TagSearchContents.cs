/*
 * Parses the HTML of a NicoVideo tag search results page into a tag collection keyed by name. The
 * HTML constructor fills the tags at once, while the parameterless one leaves an empty keyword and
 * an empty collection. SetSearchResult locates the results block, reads each cell's tag name and
 * count, and reports whether a next-page link exists.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Web;
using WebServiceClient.Html;

namespace WebServiceClient.NicoVideo
{
    [ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("Keyword = {Keyword}, Tags = {Tags}, Pages = {Pages}")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITagSearchContents))]
    public class TagSearchContents : ITagSearchContents
    {
        protected string _keyword;
        protected int _start;
        protected int _pages;
        protected int _currentPage;
        protected int _currentIndex;
        protected NicoSearchTags _tags;

        public TagSearchContents()
        {
            _keyword = "";
            _tags = new NicoSearchTags();
        }

        public TagSearchContents(string html)
            : this()
        {
            SetSearchResult(html);
        }

        public string Keyword
        {
            get { return _keyword; }
        }

        public int Start
        {
            get { return _start; }
        }

        public int Pages
        {
            get { return _pages; }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
        }

        public NicoSearchTags Tags
        {
            get { return _tags; }
        }

        protected bool SetSearchResult(string html)
        {
            HtmlDocument document = HtmlDocument.Create(html);
            // Narrows first to elements with class TXT12 and then to those carrying this style,
            // and only the first match is read.
            HtmlNodeCollection nodes = document.Nodes.FindByAttributeNameValue("class", "TXT12");
            nodes = nodes.FindByAttributeNameValue("style", "color:#666;", false);
            if (nodes.Count > 0)
            {
                // Each td under that block is treated as one tag entry.
                nodes = (nodes[0] as HtmlElement).Nodes.FindByName("td", true);
                for (int i = 0; i < nodes.Count; i++)
                {
                    // The name is the text two children deep in the cell, HTML-decoded so that
                    // entities become plain characters.
                    string tagName = HttpUtility.HtmlDecode(nodes[i].FirstChild.FirstChild.HTML);
                    // The count is the first token after splitting on spaces and parentheses; for
                    // example " (123)" gives 123. int.Parse throws if that token is not a number.
                    int count = int.Parse(nodes[i].FirstChild.Next.HTML.Split(new char[] { ' ', '(', ')' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    // When a name repeats, the first count seen is kept.
                    if (!_tags.ContainsKey(tagName))
                    {
                        _tags.Add(new NicoSearchTag(tagName, count));
                    }
                }
            }
            // Returns true when the page contains an element with class nextpage; the HTML
            // constructor ignores this result.
            return document.Nodes.FindByAttributeNameValue("class", "nextpage").Count > 0;
        }
    }
}
