/*
 * Describes the shape of the thumbnail-info XML reply for XmlSerializer;
 * InternalContents.SetThumbnailInfoXml uses it through SerializeHelper to turn the raw text into
 * these objects. The root holds a status attribute plus either an error element or thumb elements.
 * Each thumb carries counters, text fields and groups of tags by domain. Fields absent from the
 * reply keep their initializers, so strings stay empty and numbers zero.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;

namespace WebServiceClient.NicoVideo
{
    /// <summary>
    /// ニコニコ動画の getthumbinfo API の XML 訳です。
    /// </summary>
    /// 
    /// <remarks>
    /// getthumbinfo/&lt;videoId&gt;
    /// </remarks>
    [Serializable, ComVisible(false), EditorBrowsable(EditorBrowsableState.Never), XmlRoot("nicovideo_thumb_response"), DebuggerDisplay("Count = {Thumb.Length}")]
    public class ThumbnailInfoXmlRoot
    {
        /// <summary>
        /// エラーレスポンス
        /// </summary>
        /// 
        /// <remarks>
        /// Do not change Type or Attribute!!
        /// </remarks>
        [Serializable, ComVisible(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerDisplay("Description = {Description}")]
        public class ThumbnailInfoErrorXml
        {
            /// <summary>
            /// XmlSerializer needs a public parameterless constructor to build this type.
            /// </summary>
            public ThumbnailInfoErrorXml()
            {
            }

            /// <summary>
            /// Child elements that no other field maps are collected here instead of being dropped.
            /// </summary>
            [XmlAnyElement]
            public XmlElement[] Any;
            /// <summary>
            /// SetThumbnailInfoXml maps this text to a deleted status, for example "DELETED" to
            /// User.
            /// </summary>
            [XmlElement("code", typeof(string), IsNullable=false)]
            public string Code = "";
            [XmlElement("description", typeof(string), IsNullable=false)]
            public string Description = "";
        }

        /// <summary>
        /// 正常レスポンス
        /// </summary>
        /// 
        /// <remarks>
        /// Do not change Type or Attribute!!
        /// </remarks>
        [Serializable, ComVisible(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerDisplay("Title = {Title}")]
        public class ThumbnailInfoXml
        {
            /// <summary>
            /// An integer flag; SetThumbnailInfoXml treats any nonzero value as embeddable.
            /// </summary>
            [XmlElement("embeddable", typeof(int), IsNullable=false)]
            public int Embeddable;
            [XmlAnyElement]
            public XmlElement[] Any;
            /// <summary>
            /// These counters are read as integers, so an element whose text is not a number makes
            /// deserialization throw.
            /// </summary>
            [XmlElement("view_counter", typeof(int), IsNullable=false)]
            public int ViewCounter;
            [XmlElement("comment_num", typeof(int), IsNullable=false)]
            public int CommentNum;
            [XmlElement("mylist_counter", typeof(int), IsNullable=false)]
            public int MylistCounter;
            /// <summary>
            /// Each repeated tags element, one per domain, becomes one array entry with no wrapper
            /// element around them.
            /// </summary>
            [XmlElement("tags", typeof(ThumbnailTagsXml), IsNullable=true)]
            public ThumbnailTagsXml[] Tags;
            [XmlElement("video_id", typeof(string), IsNullable=false)]
            public string VideoId = "";
            [XmlElement("title", typeof(string), IsNullable=false)]
            public string Title = "";
            /// <summary>
            /// 動画の説明
            /// </summary>
            [XmlElement("description", typeof(string), IsNullable=false)]
            public string Description = "";
            /// <summary>
            /// Copied unchanged into the contents' Type.
            /// </summary>
            [XmlElement("thumb_type", typeof(string), IsNullable=false)]
            public string ThumbType = "";
            /// <summary>
            /// 動画の長さ [H:]m:s
            /// </summary>
            [XmlElement("length", typeof(string), IsNullable=false)]
            public string Length = "";
            /// <summary>
            /// Parsed by XmlSerializer as an XML dateTime; it stays MinValue when the element is
            /// missing.
            /// </summary>
            [XmlElement("first_retrieve", typeof(DateTime), IsNullable=false)]
            public DateTime FirstRetrieve = DateTime.MinValue;
            /// <summary>
            /// 最後のコメント
            /// </summary>
            [XmlElement("last_res_body", typeof(string), IsNullable=false)]
            public string LastResBody = "";
            /// <summary>
            /// 動画ページURL
            /// </summary>
            [XmlElement("watch_url", typeof(string), IsNullable=false)]
            public string WatchUrl = "";
            /// <summary>
            /// サムネイル画像URL
            /// </summary>
            [XmlElement("thumbnail_url", typeof(string), IsNullable=false)]
            public string ThumbnailUrl = "";
        }

        /// <summary>
        /// 動画に付けられているタグのXML訳
        /// </summary>
        /// 
        /// <remarks>
        /// Do not change Type or Attribute!!
        /// </remarks>
        [Serializable, ComVisible(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerDisplay("Locale = {Domain}")]
        public class ThumbnailTagsXml
        {
            /// <summary>
            /// Each tag element in the group becomes one entry here.
            /// </summary>
            [XmlElement("tag", typeof(ThumbnailTagXml), IsNullable=true)]
            public ThumbnailTagXml[] Tags;
            [XmlAnyElement]
            public XmlElement[] Any;
            /// <summary>
            /// The domain attribute; SetTags maps "jp", "tw", "es" and "de" to locales and files
            /// anything else under Japan.
            /// </summary>
            [XmlAttribute("domain")]
            public string Locale = "";
        }

        /// <summary>
        /// One tag: its text content is the tag name and its lock attribute marks it locked when
        /// nonzero.
        /// </summary>
        [Serializable, ComVisible(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerDisplay("Tag = {Value}, Locked = {Locked}")]
        public class ThumbnailTagXml
        {
            [XmlAttribute("lock")]
            public int Locked;
            [XmlAnyElement]
            public XmlElement[] Any;
            [XmlText]
            public string Value = "";
        }

        /// <summary>
        /// Present only in failed replies; its being non-null alone makes SetThumbnailInfoXml treat
        /// the reply as failed.
        /// </summary>
        [XmlElement("error", typeof(ThumbnailInfoErrorXml), IsNullable=false)]
        public ThumbnailInfoErrorXml Error;
        /// <summary>
        /// Successful replies carry thumb elements here, and only the first one is read.
        /// </summary>
        [XmlElement("thumb", typeof(ThumbnailInfoXml), IsNullable=false)]
        public ThumbnailInfoXml[] Thumb;
        /// <summary>
        /// Only the value "ok", together with a thumb and no error element, counts as success.
        /// </summary>
        [XmlAttribute("status")]
        public string Status = "";

    }
}
