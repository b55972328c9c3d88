/*
 * Declares the COM-visible, read-only contracts of a client for the video service: login
 * responses, video file details, comments and button entries, related videos, tags, sponsors,
 * advertisements, text replacements and comment threads, plus the dispatch interface through which
 * task events reach COM clients. Every interface carries a fixed Guid, and every member carries a
 * DispId, so late-bound callers reach members by number rather than by name. The collections share
 * one shape, a positional indexer with Count and, for most of them, ContainsKey and FindValue
 * lookups by a string key. A thread holds up to four thread entries, and each entry owns a comment
 * collection and a button collection.
 */
namespace WebServiceClient.NicoVideo
{
    using System;
    using System.Net.Cache;
    using System.Net.Security;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;
    using System.Xml.XPath;
    using System.Runtime.Serialization.Formatters.Soap;

    /// <summary>
    /// The Guid is the interface identity that COM clients bind to, so it must stay fixed once
    /// clients are registered against it. With no InterfaceType attribute the interface is exposed
    /// as dual, so member order sets the vtable slots used by early-bound callers, and the DispIds
    /// serve late-bound callers.
    /// </summary>
    [Guid("C87947FA-3965-4c7d-BBA9-B452ACC69257")]
    public interface ILoginStateResponse
    {
        /// <summary>
        /// このタスクのＩＤを返します。
        /// </summary>
        [DispId(1)]
        int TaskId { get; }

        /// <summary>
        /// タスクがキャンセルされたかどうかを示す戻値を返します。
        /// </summary>
        [DispId(2)]
        bool Cancelled { get; }

        /// <summary>
        /// 非同期操作が完了したかどうかを示す戻値を返します。
        /// </summary>
        [DispId(3)]
        bool IsCompleted { get; }

        /// <summary>
        /// タスクのエラー情報を表すオブジェクトを返します。
        /// </summary>
        [DispId(4)]
        ExceptionInfo Error { get; }
        /// <summary>
        /// The DispIds continue the 1 to 4 sequence above and must stay unique in this interface.
        /// Renumbering or reordering members changes what existing dispatch and vtable callers
        /// reach.
        /// </summary>
        [DispId(5)]
		LoginStateContents Contents { get; }
        [DispId(6)]
		string CharacterSet { get; }
        [DispId(7)]
		ContentDisposition ContentDisposition { get; }
        [DispId(8)]
		string ContentEncoding { get; }
        /// <summary>
        /// ContentLength is an int, so a length above int.MaxValue cannot be represented through
        /// this member.
        /// </summary>
        [DispId(9)]
		int ContentLength { get; }
        [DispId(10)]
		string ContentType { get; }
        [DispId(11)]
		WebCookieCollection Cookies { get; }
        [DispId(12)]
		WebHeaders Headers { get; }
        [DispId(13)]
		bool IsFromCache { get; }
        [DispId(14)]
		bool IsMutuallyAuthenticated { get; }
        /// <summary>
        /// LastModified is a DateTime, so callers receive a value of the .NET type and not the raw
        /// header text.
        /// </summary>
        [DispId(15)]
		DateTime LastModified { get; }
        [DispId(16)]
		string Method { get; }
        [DispId(17)]
		string ProtocolVersion { get; }
        [DispId(18)]
		string ResponseUri { get; }
        [DispId(19)]
		string Server { get; }
        [DispId(20)]
		int StatusCode { get; }
        [DispId(21)]
		string StatusDescription { get; }
        /// <summary>
        /// LoggedIn is the only member here that reports login state. The members before it
        /// describe the HTTP response that carried the check.
        /// </summary>
        [DispId(22)]
		bool LoggedIn { get; }
    }
    /// <summary>
    /// An advertisement record pairs the video it belongs to with Point, Catchphrase and Level
    /// values. INicoFileInfo.Advertisement returns the class form of it.
    /// </summary>
    [Guid("E1EE8CC5-DD58-4a54-A566-2A79EA94BC4D")]
    public interface INicoAdvertisement
    {
        [DispId(1)]
        string VideoId { get; }
        [DispId(2)]
        int Point { get; }
        [DispId(3)]
        string Catchphrase { get; }
        [DispId(4)]
        int Level { get; }
    }

    /// <summary>
    /// A read-only advertisement collection. Its indexer takes a position from 0 up to Count, while
    /// ContainsKey and FindValue look up an entry by video id.
    /// </summary>
    [Guid("276679E3-0AAC-4675-B4B3-E91341430EC7")]
    public interface INicoAdvertisements
    {
        [DispId(1)]
        NicoAdvertisement this[int index] { get; }
        [DispId(2)]
        int Count { get; }

        [DispId(3)]
        bool ContainsKey(String videoId);
        [DispId(4)]
        NicoAdvertisement FindValue(String videoId);
    }

    /// <summary>
    /// Button entries are keyed by a number, so the indexer takes that number, and the positional
    /// walk goes through GetValueOfIndex. MinNo and MaxNo give the range of numbers in use, and the
    /// gaps inside it need not hold entries.
    /// </summary>
    [Guid("77E5D9EF-7EC1-4d11-9309-1AB229789A9A")]
    public interface INicoButtonEntries
    {
        [DispId(1)]
        NicoButtonEntry this[int no] { get; }
        [DispId(2)]
        int MinNo { get; }
        [DispId(3)]
        int MaxNo { get; }
        [DispId(4)]
        NicoButtonEntry FirstComment { get; }
        [DispId(5)]
        NicoButtonEntry LastComment { get; }

        /// <summary>
        /// Add takes both the key number and the entry, and Remove takes only the key number.
        /// Callers must pass a number, not a position, to both.
        /// </summary>
        [DispId(6)]
        int Add(int no, NicoButtonEntry value);
        [DispId(7)]
        NicoButtonEntry GetValueOfIndex(int index);
        [DispId(8)]
        bool Remove(int no);
    }
    /// <summary>
    /// A single button entry carries its own number and thread id, and GetXmlString returns its XML
    /// text form.
    /// </summary>
    [Guid("BF454BD8-E9D9-42ab-9BE4-24594CF4AE2F")]
    public interface INicoButtonEntry
    {
        [DispId(1)]
        int No { get; }
        [DispId(2)]
        String ThreadId { get; }
        [DispId(3)]
        int Count { get; }
        [DispId(4)]
        String GetXmlString();
    }
    /// <summary>
    /// Has the same member shape and DispId layout as INicoButtonEntries, but for comment entries.
    /// Code that walks one collection can be written the same way for the other.
    /// </summary>
    [Guid("C1FC7E7B-B295-4ee5-89C0-C6630EED94ED")]
    public interface INicoCommentEntries
    {
        [DispId(1)]
        NicoCommentEntry this[int no] { get; }
        [DispId(2)]
        int MinNo { get; }
        [DispId(3)]
        int MaxNo { get; }
        [DispId(4)]
        NicoCommentEntry FirstComment { get; }
        [DispId(5)]
        NicoCommentEntry LastComment { get; }

        /// <summary>
        /// The no argument becomes the key that the indexer, Remove, MinNo and MaxNo work with.
        /// GetValueOfIndex is the one member that takes a position.
        /// </summary>
        [DispId(6)]
        int Add(int no, NicoCommentEntry value);
        [DispId(7)]
        NicoCommentEntry GetValueOfIndex(int index);
        [DispId(8)]
        bool Remove(int no);
    }
    /// <summary>
    /// A comment entry carries its number, thread, poster flags, display data and timestamp. Its
    /// members are read-only, and GetXmlString gives its XML text form.
    /// </summary>
    [Guid("A9C05DA1-8312-4577-815B-31DC0A1378D3")]
    public interface INicoCommentEntry
    {
        [DispId(1)]
        int No { get; }
        [DispId(2)]
        String ThreadId { get; }
        [DispId(3)]
        bool IsFork { get; }
        [DispId(4)]
        String UserId { get; }
        [DispId(5)]
        bool IsPremium { get; }
        [DispId(6)]
        bool Anonymous { get; }
        /// <summary>
        /// Deleted is an int rather than a bool, so it can hold more than two states.
        /// </summary>
        [DispId(7)]
        int Deleted { get; }
        /// <summary>
        /// Position and Command are exposed as separate members, an int and a string.
        /// </summary>
        [DispId(8)]
        int Position { get; }
        [DispId(9)]
        String Command { get; }
		[DispId(10)]
        String Comment { get; }
        [DispId(11)]
        DateTime Date { get; }

        [DispId(12)]
        String GetXmlString();
    }
    /// <summary>
    /// Describes one video file: its ids, title and description, flags, URLs, counts, and the
    /// nested advertisement, sponsor, tag and replacement objects. All its members are read-only
    /// getters.
    /// </summary>
    [Guid("771A286F-E7FF-4579-BC79-E9705038332C")]
    public interface INicoFileInfo
    {
        [DispId(1)]
        DateTime AccessTime { get; }
        [DispId(2)]
        NicoDeletedStatus Deleted { get; }
        [DispId(3)]
        String VideoId { get; }
        /// <summary>
        /// A video has several separate ids here: ThreadId, OptionalId, NicoScriptId, NicowariId,
        /// CommunityId and CommunityGlobalId. Each can be read on its own.
        /// </summary>
        [DispId(4)]
        String ThreadId { get; }
        [DispId(5)]
        String OptionalId { get; }
        [DispId(6)]
        String NicoScriptId { get; }
        [DispId(7)]
        String NicowariId { get; }
        [DispId(8)]
        String CommunityId { get; }
        [DispId(9)]
        String CommunityGlobalId { get; }
        [DispId(10)]
        String Title { get; }
        [DispId(11)]
        String Description { get; }
        [DispId(12)]
        String Type { get; }
        /// <summary>
        /// The play length is given as whole seconds in an int, while INicoRelation.Length uses a
        /// TimeSpan.
        /// </summary>
        [DispId(13)]
        int Seconds { get; }
        [DispId(14)]
        DateTime FirstRetrieve { get; }
        [DispId(15)]
        String LastResBody { get; }
        [DispId(16)]
        bool IsPremium { get; }
        [DispId(17)]
        bool IsEconomy { get; }
        [DispId(18)]
        bool IsMymemory { get; }
        [DispId(19)]
        bool IsMonetized { get; }
        [DispId(20)]
        bool IsMessenger { get; }
        [DispId(21)]
        bool IsR18 { get; }
        [DispId(22)]
        bool IsCommunityVideo { get; }
        [DispId(23)]
        bool IsCommunityThread { get; }
        [DispId(24)]
        bool IsCommunityMember { get; }
        [DispId(25)]
        bool ThreadPublic { get; }
        [DispId(26)]
        bool IsChannel { get; }
        [DispId(27)]
        bool IsRelatedVideo { get; }
        [DispId(28)]
        bool Embeddable { get; }
        [DispId(29)]
        String WatchUrl { get; }
        [DispId(30)]
        String ThumbnailUrl { get; }
        [DispId(31)]
        String FileUrl { get; }
        [DispId(32)]
        String ReportUrl { get; }
        /// <summary>
        /// MessageServer is a plain string, and it is kept apart from the watch, thumbnail, file
        /// and report URLs above.
        /// </summary>
        [DispId(33)]
        String MessageServer { get; }
        [DispId(34)]
        int ViewCount { get; }
        [DispId(35)]
        int CommentCount { get; }
        [DispId(36)]
        int MylistCount { get; }
        [DispId(37)]
        NicoAdvertisement Advertisement { get; }
        [DispId(38)]
        NicoSponsors Sponsors { get; }
        [DispId(39)]
        NicoTags Tags { get; }
        /// <summary>
        /// The DispIds jump from 39 to 41. Dispatch ids need not be contiguous, and the existing
        /// numbers should be left as they are so bound clients still reach this member.
        /// </summary>
        [DispId(41)]
        NicoReplaces Replace { get; }
    }
    /// <summary>
    /// A related-video record with its id, URL, thumbnail, title, first retrieval time, length, and
    /// view, comment and mylist counts.
    /// </summary>
    [Guid("0A256016-7DBE-4267-8A3B-F72C65D45F78")]
    public interface INicoRelation
    {
        [DispId(1)]
        String VideoId { get; }
        [DispId(2)]
        String Url { get; }
        [DispId(3)]
        String Thumbnail { get; }
        [DispId(4)]
        String Title { get; }
        [DispId(5)]
        DateTime FirstRetrieve { get; }
        [DispId(6)]
        TimeSpan Length { get; }
        [DispId(7)]
        int View { get; }
        [DispId(8)]
        int Comment { get; }
        [DispId(9)]
        int Mylist { get; }
    }

    /// <summary>
    /// A collection of related videos, searched by position or by video id, with the same shape as
    /// INicoAdvertisements.
    /// </summary>
    [Guid("663A392F-D3BB-4089-B6ED-C5074961E1B1")]
    public interface INicoRelations
    {
        [DispId(1)]
        NicoRelation this[int index] { get; }
        [DispId(2)]
        int Count { get; }

        [DispId(3)]
        bool ContainsKey(String videoId);
        [DispId(4)]
        NicoRelation FindValue(String videoId);
    }

    /// <summary>
    /// A single text replacement rule, exposed as a Search string and a Replace string.
    /// </summary>
    [Guid("2FE45197-5599-4960-BD64-7551E06776DD")]
    public interface INicoReplace
    {
        [DispId(1)]
        String Search { get; }
        [DispId(2)]
        String Replace { get; }
    }

    /// <summary>
    /// Replacement rules are keyed by their Search text, so ContainsKey and FindValue take the
    /// string to be searched for, not the replacement.
    /// </summary>
    [Guid("C156778C-1AD8-4b33-80A4-203B4DEDA1F2")]
    public interface INicoReplaces
    {
        [DispId(1)]
        NicoReplace this[int index] { get; }
        [DispId(2)]
        int Count { get; }

        [DispId(3)]
        bool ContainsKey(String search);
        [DispId(4)]
        NicoReplace FindValue(String search);
    }

    /// <summary>
    /// A search tag pairs a name with a UseFrequency count.
    /// </summary>
    [Guid("97FCBBFC-7103-46a9-B697-D962218B3603")]
    public interface INicoSearchTag
    {
        [DispId(1)]
        String Name { get; }
        [DispId(2)]
        int UseFrequency { get; }
    }
    /// <summary>
    /// Search tags have a positional indexer with Count, plus string-keyed ContainsKey and
    /// FindValue members.
    /// </summary>
    [Guid("D63DF5C1-D2EA-4c24-9A30-C35506582B59")]
    public interface INicoSearchTags
    {
        [DispId(1)]
        NicoSearchTag this[int index] { get; }
        [DispId(2)]
        int Count { get; }

        [DispId(3)]
        bool ContainsKey(String videoId);
        [DispId(4)]
        NicoSearchTag FindValue(String videoId);
    }

	/// <summary>
    /// ウェブサービスのタスク完了処理のイベントを定義したインターフェイスです。
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("F3223919-4028-47af-AB1F-1AF3AEDD7F8E")]
    public interface INicoServiceClientEvent
    {
        /// <summary>
        /// Webの非同期操作の Exception イベントを知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020000))]
        void TaskException(AsyncWebRequest sender, AsyncWebExceptionEventArgs e);
        /// <summary>
        /// HTTPのテキスト ダウンロード操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020001))]
        void DownloadTextCompleted(AsyncHttpRequest sender, HttpDownloadTextCompletedEventArgs e);

        /// <summary>
        /// HTTPのファイル ダウンロード操作の開始を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020002))]
        void DownloadFileBegin(AsyncHttpRequest sender, HttpDownloadFileBeginEventArgs e);
        /// <summary>
        /// HTTPのファイル ダウンロード操作の進捗を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020003))]
        void DownloadFileProgress(AsyncHttpRequest sender, HttpDownloadFileProgressEventArgs e);

        /// <summary>
        /// HTTPのファイル ダウンロード操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020004))]
        void DownloadFileCompleted(AsyncHttpRequest sender, HttpDownloadFileCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画用のログイン状態確認操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020005))]
        void LoginStateCompleted(NicoHttpRequest sender, LoginStateCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画用のログイン操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020006))]
        void LoginCompleted(NicoHttpRequest sender, LoginCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画のサムネイル情報の取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020007))]
        void ThumbnailInfoCompleted(NicoHttpRequest sender, ThumbnailInfoCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画のサムネイルHTMLの取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020008))]
        void ThumbnailHtmlCompleted(NicoHttpRequest sender, ThumbnailHtmlCompletedEventArgs e);


        /// <summary>
        /// ニコニコ動画視聴情報取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020009))]
        void WatchInfoCompleted(NicoHttpRequest sender, WatchInfoCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画API動画情報取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x6002000A))]
        void VideoInfoCompleted(NicoHttpRequest sender, VideoInfoCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画のコメント取得操作の進捗を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x6002000B))]
        void GetCommentProgress(NicoHttpRequest sender, GetCommentProgressEventArgs e);

        /// <summary>
        /// ニコニコ動画のコメント取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x6002000C))]
        void GetCommentCompleted(NicoHttpRequest sender, GetCommentCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画の書き込み操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x6002000D))]
        void PostCommentCompleted(NicoHttpRequest sender, PostCommentCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画API動画関連情報取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x6002000E))]
        void GetRelationCompleted(NicoHttpRequest sender, GetRelationCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画のスポンサー情報取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x6002000F))]
        void GetSponsorCompletedDelegate(NicoHttpRequest sender,
            GetSponsorCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画の動画ダウンロード操作の開始を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020010))]
        void DownloadVideoBegin(NicoHttpRequest sender, DownloadVideoBeginEventArgs e);

        /// <summary>
        /// ニコニコ動画の動画ダウンロード操作の進捗を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020011))]
        void DownloadVideoProgress(NicoHttpRequest sender, DownloadVideoProgressEventArgs e);

        /// <summary>
        /// ニコニコ動画の動画ダウンロード操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020012))]
        void DownloadVideoCompleted(NicoHttpRequest sender, DownloadVideoCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画API動画情報、動画関連情報、書き込み情報の取得操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020013))]
        void AllVideoInfoCompleted(NicoHttpRequest sender, AllVideoInfoCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画の動画検索操作の進捗を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020014))]
        void VideoSearchProgress(NicoHttpRequest sender, VideoSearchProgressEventArgs e);

        /// <summary>
        /// ニコニコ動画の動画検索操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020015))]
        void VideoSearchCompleted(NicoHttpRequest sender, VideoSearchCompletedEventArgs e);

        /// <summary>
        /// ニコニコ動画のタグ検索操作の進捗を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020016))]
        void TagSearchProgressDelegate(NicoHttpRequest sender, TagSearchProgressEventArgs e);

        /// <summary>
        /// ニコニコ動画のタグ検索操作の完了を知らせます。
        /// </summary>
        [DispId(unchecked((int)0x60020017))]
        void TagSearchCompleted(NicoHttpRequest sender, TagSearchCompletedEventArgs e);
    }
    /// <summary>
    /// A sponsor record with a name, Point, Catchphrase, Count and Timestamp. Its member set is
    /// close to INicoAdvertisement, but without a video id.
    /// </summary>
    [Guid("01F3A0D8-6DAF-424e-B68D-9760D5CAB2B5")]
    public interface INicoSponsor
    {
        [DispId(1)]
        String Name { get; }
        [DispId(2)]
        int Point { get; }
        [DispId(3)]
        String Catchphrase { get; }
        [DispId(4)]
        int Count { get; }
        [DispId(5)]
        DateTime Timestamp { get; }
    }

    /// <summary>
    /// Unlike most of the other collections here, sponsors offer no key lookup, so a caller has to
    /// scan by index up to Count to find an entry.
    /// </summary>
    [Guid("3985946C-8D19-4b9d-B2B7-01252EC90D1B")]
    public interface INicoSponsors
    {
        [DispId(1)]
        NicoSponsor this[int index] { get; }
        [DispId(2)]
        int Count { get; }
    }

    /// <summary>
    /// A tag is a name plus a Locked flag.
    /// </summary>
    [Guid("43BCD66F-B51D-4af7-ACFE-4F0F5E00DEDE")]
    public interface INicoTag
    {
        [DispId(1)]
        String Name { get; }
        [DispId(2)]
        bool Locked { get; }
    }
    /// <summary>
    /// A list of tags for one locale, addressed by position or by tag name.
    /// </summary>
    [Guid("A53581CA-B29C-4f54-92F3-D3B6C705F4AE")]
    public interface INicoTagList
    {
        [DispId(1)]
        NicoTag this[int index] { get; }
        [DispId(2)]
        int Count { get; }

        [DispId(3)]
        bool ContainsKey(String name);
        [DispId(4)]
        NicoTag FindValue(String name);
    }
    /// <summary>
    /// Groups tag lists by locale. The indexer takes a LocaleCode, and Japan, Taiwan, Spanien and
    /// Deutschland are named shortcuts for single locales. Count is exposed separately from these
    /// four properties.
    /// </summary>
    [Guid("B9B2E212-4868-4843-B888-4BF5DE041F53")]
    public interface INicoTags
    {
        [DispId(1)]
        NicoTagList this[LocaleCode locale] { get; }
        [DispId(2)]
        NicoTagList Japan { get; }
        [DispId(3)]
        NicoTagList Taiwan { get; }
        [DispId(4)]
        NicoTagList Spanien { get; }
        [DispId(5)]
        NicoTagList Deutschland { get; }
        [DispId(6)]
        int Count { get; }
    }
    /// <summary>
    /// A video's comment data is split into four thread entries, fork, comment, optional and
    /// script, each with its own count property beside it.
    /// </summary>
    [Guid("F8034F99-1645-4056-8C60-9F7DDE36A6FB")]
    public interface INicoThread
    {
        [DispId(1)]
        String VideoId { get; }
        [DispId(2)]
        int ViewCount { get; }
        [DispId(3)]
        int MylistCount { get; }
        [DispId(4)]
        NicoThreadEntry ForkThread { get; }
        [DispId(5)]
        NicoThreadEntry CommentThread { get; }
        [DispId(6)]
        NicoThreadEntry OptionalThread { get; }
        [DispId(7)]
        NicoThreadEntry ScriptThread { get; }
        [DispId(8)]
        int ForkCount { get; }
        [DispId(9)]
        int CommentCount { get; }
        [DispId(10)]
        int OptionalCount { get; }
        [DispId(11)]
        int ScriptCount { get; }

        /// <summary>
        /// GetFirstDate takes no argument, but GetLastDate takes resFrom, so the last date depends
        /// on a caller-supplied number.
        /// </summary>
        [DispId(12)]
        DateTime GetFirstDate();
        [DispId(13)]
        DateTime GetLastDate(int resFrom);
        /// <summary>
        /// Merge takes a whole NicoThread and returns an int, while INicoThreadEntry.Merge works on
        /// one entry at a time.
        /// </summary>
        [DispId(14)]
        int Merge(NicoThread thread);
        /// <summary>
        /// The comment collections and the button collections are sorted through separate calls,
        /// each with its own sort type.
        /// </summary>
        [DispId(15)]
        void SortComment(NicoCommentSort sort);
        [DispId(16)]
        void SortButton(NicoButtonSort sort);
        /// <summary>
        /// SaveThreadXml writes the single thread chosen by threadType to path. It takes the text
        /// encoding by name and the header and footer as strings.
        /// </summary>
        [DispId(17)]
        void SaveThreadXml(NicoThreadType threadType,
            String path, String encoding, String header, String footer);
    }
    /// <summary>
    /// One thread of a video. It carries the thread id, a Ticket, server time and revision strings,
    /// view and mylist counts, and the comment and button collections for that thread.
    /// </summary>
    [Guid("9000735F-AD73-473e-99C2-E2F78AFBABC8")]
    public interface INicoThreadEntry
    {
        [DispId(1)]
        String VideoId { get; }
        /// <summary>
        /// The property is named after its type, NicoThreadType. This value is what tells the
        /// thread entries inside one INicoThread apart.
        /// </summary>
        [DispId(2)]
        NicoThreadType NicoThreadType { get; }
        [DispId(3)]
        String ThreadId { get; }
        [DispId(4)]
        String Ticket { get; }
        [DispId(5)]
        DateTime ServerTime { get; }
        [DispId(6)]
        String ClickRevision { get; }
        [DispId(7)]
        String Revision { get; }
        [DispId(8)]
        int ViewCount { get; }
        [DispId(9)]
        int MylistCount { get; }
        [DispId(10)]
        NicoCommentEntries Comments { get; }
        [DispId(11)]
        NicoButtonEntries Buttons { get; }

        /// <summary>
        /// Merges another entry into this one and returns an int. Both entries expose
        /// NicoCommentEntries and NicoButtonEntries keyed by number.
        /// </summary>
        [DispId(12)]
        int Merge(NicoThreadEntry thread);
    }
}
