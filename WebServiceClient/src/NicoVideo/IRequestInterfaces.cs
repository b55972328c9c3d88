/*
 * Declares the COM contracts through which late-bound callers read the results of NicoVideo
 * requests: login, login state, sponsors, comments, related videos, full video info,
 * advertisements and video download. Most operations get a response interface with a shared block
 * of HTTP metadata plus a typed Contents member, one or more event-argument interfaces, and a
 * contents interface holding the request's data. Response and event-argument members return the
 * concrete classes, such as LoginResponse and LoginContents, so a handler can move from event
 * arguments to the response and its contents. Each interface carries a fixed Guid and each member
 * a DispId, so COM clients that bind by identifier or by number see a stable shape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Mime;
using System.Web;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo {
    /// <summary>
    /// The Guid fixes this interface's COM identifier. Changing it, or renumbering any DispId
    /// below, breaks COM clients built or scripted against the earlier values, because IDispatch
    /// callers may resolve member numbers once and reuse them.
    /// </summary>
    [Guid("1AC78535-654E-49f9-9ED6-14F9A8626C22")]
    public interface ILoginResponse {
        /// <summary>
        /// DispIds 1 to 5 follow one layout shared by every response interface in this file:
        /// TaskId, Cancelled, IsCompleted, Error and Contents. A dispatch call on number 1
        /// therefore reaches TaskId on any of them. DispIds are scoped to each interface, so
        /// reusing the same numbers across interfaces causes no clash.
        /// </summary>
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        /// <summary>
        /// Failure details are exposed as an ExceptionInfo value, next to the Cancelled and
        /// IsCompleted flags, for COM callers to read as a property.
        /// </summary>
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        LoginContents Contents { get; }
        /// <summary>
        /// DispIds 6 to 21 carry HTTP response metadata whose names mirror HttpWebResponse
        /// properties. Here ContentLength is an int and ResponseUri is a string, so the values
        /// travel to COM clients as plain scalars.
        /// </summary>
        [DispId(6)]
        string CharacterSet { get; }
        /// <summary>
        /// This is the System.Net.Mime ContentDisposition type, which is why that namespace is
        /// imported.
        /// </summary>
        [DispId(7)]
        ContentDisposition ContentDisposition { get; }
        [DispId(8)]
        string ContentEncoding { get; }
        [DispId(9)]
        int ContentLength { get; }
        [DispId(10)]
        string ContentType { get; }
        /// <summary>
        /// Cookies and Headers use the WebCookieCollection and WebHeaders types rather than the
        /// framework's CookieCollection and WebHeaderCollection.
        /// </summary>
        [DispId(11)]
        WebCookieCollection Cookies { get; }
        [DispId(12)]
        WebHeaders Headers { get; }
        [DispId(13)]
        bool IsFromCache { get; }
        [DispId(14)]
        bool IsMutuallyAuthenticated { get; }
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
        /// LoggedIn comes after the shared HTTP block, so the common DispIds 1 to 21 stay identical
        /// to the response interfaces that lack it. IGetRelationResponse and IAllVideoInfoResponse
        /// repeat this 22-member shape.
        /// </summary>
        [DispId(22)]
        bool LoggedIn { get; }
    }
    /// <summary>
    /// Completion arguments for a login-state check: the LoginStateResponse, its LoginStateContents
    /// and a separate LoggedIn flag at DispId 3.
    /// </summary>
    [Guid("7591130E-2240-47f1-B01D-F7CE6C1B4E3F")]
    public interface ILoginStateCompletedEventArgs {
        [DispId(1)]
        LoginStateResponse Response { get; }
        [DispId(2)]
        LoginStateContents Contents { get; }
        [DispId(3)]
        bool LoggedIn { get; }
    }
    /// <summary>
    /// Contents of a login. The MailAddress and Password strings are readable by any COM caller
    /// holding this object, next to the LoggedIn outcome and UserId.
    /// </summary>
    [Guid("6E1790ED-90A8-4013-8EB1-3BB636255F0A")]
    public interface ILoginContents {
        [DispId(1)]
        string MailAddress { get; }
        [DispId(2)]
        string Password { get; }
        [DispId(3)]
        bool LoggedIn { get; }
        [DispId(4)]
        string UserId { get; }
    }
    /// <summary>
    /// Same three-member pattern as ILoginStateCompletedEventArgs: Response, Contents and LoggedIn
    /// at DispIds 1, 2 and 3, with the login-specific classes.
    /// </summary>
    [Guid("FA73CBB4-48D1-44d1-AF35-86A08DF6ECE8")]
    public interface ILoginCompletedEventArgs {
        [DispId(1)]
        LoginResponse Response { get; }
        [DispId(2)]
        LoginContents Contents { get; }
        [DispId(3)]
        bool LoggedIn { get; }
    }
    /// <summary>
    /// Holds only LoggedIn and UserId, at DispIds 1 and 2, whereas ILoginContents puts the same
    /// names at 3 and 4. Because a name can sit at different numbers on different interfaces,
    /// callers must bind per interface and not assume one numbering.
    /// </summary>
    [Guid("65ACCDC6-70A8-431b-AC3D-BF473656F9EF")]
    public interface ILoginStateContents {
        [DispId(1)]
        bool LoggedIn { get; }
        [DispId(2)]
        string UserId { get; }
    }
    /// <summary>
    /// Same 21-member layout as ILoginResponse but without LoggedIn, so DispId 22 does not exist on
    /// this interface.
    /// </summary>
    [Guid("19AC0995-FB71-433d-8BB1-D78D1CA890A7")]
    public interface IGetSponsorResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        GetSponsorContents Contents { get; }
        [DispId(6)]
        string CharacterSet { get; }
        [DispId(7)]
        ContentDisposition ContentDisposition { get; }
        [DispId(8)]
        string ContentEncoding { get; }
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
    }
    /// <summary>
    /// Exposes only Error. The other completed-event interfaces here offer Response and Contents at
    /// DispIds 1 and 2, but this one has neither, and Error takes number 1.
    /// </summary>
    [Guid("B42D4FFF-7DF4-43d0-83A6-5275A3848EF8")]
    public interface IGetSponsorCompletedEventArgs {
        [DispId(1)]
        ExceptionInfo Error { get; }
    }
    /// <summary>
    /// Holds RawData as a string beside the parsed NicoSponsors collection, with three separate
    /// integer counts for the given VideoId.
    /// </summary>
    [Guid("183DE53E-6946-42a4-8D6F-48E7691C92ED")]
    public interface IGetSponsorContents {
        [DispId(1)]
        string RawData { get; }
        [DispId(2)]
        string VideoId { get; }
        [DispId(3)]
        int RequestCount { get; }
        [DispId(4)]
        int ResponseCount { get; }
        [DispId(5)]
        int AvailableCount { get; }
        [DispId(6)]
        NicoSponsors Sponsors { get; }
    }
    /// <summary>
    /// Repeats the shared 21-member response layout, with Contents typed as GetCommentContents.
    /// </summary>
    [Guid("0E63742F-508F-4643-A97A-8959ABFA6F3E")]
    public interface IGetCommentResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        GetCommentContents Contents { get; }
        [DispId(6)]
        string CharacterSet { get; }
        [DispId(7)]
        ContentDisposition ContentDisposition { get; }
        [DispId(8)]
        string ContentEncoding { get; }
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
    }
    /// <summary>
    /// The progress and completed arguments for comments declare the same two members at the same
    /// DispIds, so one dispatch routine can read either kind by number.
    /// </summary>
    [Guid("9C9804D4-A324-4efa-81D4-13905ADC086C")]
    public interface IGetCommentProgressEventArgs {
        [DispId(1)]
        GetCommentResponse Response { get; }
        [DispId(2)]
        GetCommentContents Contents { get; }
    }
    [Guid("B7F1CAE8-9CE0-436d-B8A3-6727DEC8D454")]
    public interface IGetCommentCompletedEventArgs {
        [DispId(1)]
        GetCommentResponse Response { get; }
        [DispId(2)]
        GetCommentContents Contents { get; }
    }
    /// <summary>
    /// Gathers identifiers (VideoId, ThreadId, OptionalId, NicoScriptId), the MessageServer,
    /// ThreadKey and WaybackKey strings, the premium and community flags, the view and mylist
    /// counts, and the NicoThread in one object. When and ResFrom are plain ints.
    /// </summary>
    [Guid("A3B29DC8-EFDD-4657-83E1-F879CAAD802F")]
    public interface IGetCommentContents {
        [DispId(1)]
        string VideoId { get; }
        [DispId(2)]
        string ThreadId { get; }
        [DispId(3)]
        string OptionalId { get; }
        [DispId(4)]
        string NicoScriptId { get; }
        [DispId(5)]
        bool IsPremium { get; }
        [DispId(6)]
        string MessageServer { get; }
        [DispId(7)]
        bool IsCommunity { get; }
        [DispId(8)]
        string ThreadKey { get; }
        [DispId(9)]
        string WaybackKey { get; }
        [DispId(10)]
        int ViewCount { get; }
        [DispId(11)]
        int MylistCount { get; }
        [DispId(12)]
        NicoThread Thread { get; }
        [DispId(13)]
        int When { get; }
        [DispId(14)]
        int ResFrom { get; }
    }
    /// <summary>
    /// Like ILoginResponse, this extends the shared layout with LoggedIn at DispId 22.
    /// </summary>
    [Guid("3FB475E0-8B3C-443a-894B-3248310FC7ED")]
    public interface IGetRelationResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        GetRelationContents Contents { get; }
        [DispId(6)]
        string CharacterSet { get; }
        [DispId(7)]
        ContentDisposition ContentDisposition { get; }
        [DispId(8)]
        string ContentEncoding { get; }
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
        [DispId(22)]
        bool LoggedIn { get; }
    }
    /// <summary>
    /// Response, Contents and LoggedIn at DispIds 1 to 3, the same pattern as the login completion
    /// arguments.
    /// </summary>
    [Guid("079C8BA0-D12E-46fd-B88E-0797A30B3494")]
    public interface IGetRelationCompletedEventArgs {
        [DispId(1)]
        GetRelationResponse Response { get; }
        [DispId(2)]
        GetRelationContents Contents { get; }
        [DispId(3)]
        bool LoggedIn { get; }
    }
    /// <summary>
    /// RawData and the parsed NicoRelations sit side by side, along with the Sort and Order values
    /// and the Page and Total integers.
    /// </summary>
    [Guid("0F5BEC67-5695-4b56-A6C1-CAE90E658FF1")]
    public interface IGetRelationContents {
        [DispId(1)]
        string RawData { get; }
        [DispId(2)]
        string VideoId { get; }
        [DispId(3)]
        string ThreadId { get; }
        [DispId(4)]
        int Total { get; }
        [DispId(5)]
        NicoRelationSort Sort { get; }
        [DispId(6)]
        NicoRelationOrder Order { get; }
        [DispId(7)]
        int Page { get; }
        [DispId(8)]
        NicoRelations Relations { get; }
    }
    /// <summary>
    /// The third response interface that extends the shared layout with LoggedIn at DispId 22.
    /// </summary>
    [Guid("26435862-6F29-4aca-A9F7-5C870F0BAA14")]
    public interface IAllVideoInfoResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        AllVideoInfoContents Contents { get; }
        [DispId(6)]
        string CharacterSet { get; }
        [DispId(7)]
        ContentDisposition ContentDisposition { get; }
        [DispId(8)]
        string ContentEncoding { get; }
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
        [DispId(22)]
        bool LoggedIn { get; }
    }
    /// <summary>
    /// The largest contract here, with 51 members. Step, ErrorCode and ErrorDescription come first,
    /// ahead of the account, video identifier, text, flag, URL, count and collection members.
    /// Adding a member means taking DispId 52 rather than inserting, because shifting numbers would
    /// break callers that bind by number.
    /// </summary>
    [Guid("CE12C65D-6A70-4b83-AED4-D84989ACF020")]
    public interface IAllVideoInfoContents {
        [DispId(1)]
        NicoRequestFlags Step { get; }
        [DispId(2)]
        string ErrorCode { get; }
        [DispId(3)]
        string ErrorDescription { get; }
        [DispId(4)]
        bool LoggedIn { get; }
        [DispId(5)]
        string UserId { get; }
        [DispId(6)]
        string Nickname { get; }
        [DispId(7)]
        DateTime AccessTime { get; }
        /// <summary>
        /// Deleted is a NicoDeletedStatus value rather than a bool, unlike the Is-prefixed flags
        /// further down.
        /// </summary>
        [DispId(8)]
        NicoDeletedStatus Deleted { get; }
        [DispId(9)]
        string VideoId { get; }
        [DispId(10)]
        string ThreadId { get; }
        [DispId(11)]
        string OptionalId { get; }
        [DispId(12)]
        string NicoScriptId { get; }
        [DispId(13)]
        string NicowariId { get; }
        [DispId(14)]
        string CommunityId { get; }
        [DispId(15)]
        string CommunityGlobalId { get; }
        [DispId(16)]
        string Title { get; }
        [DispId(17)]
        string Description { get; }
        [DispId(18)]
        string Type { get; }
        [DispId(19)]
        int Length { get; }
        [DispId(20)]
        DateTime FirstRetrieve { get; }
        [DispId(21)]
        string LastResBody { get; }
        [DispId(22)]
        bool IsPremium { get; }
        [DispId(23)]
        bool IsEconomy { get; }
        [DispId(24)]
        bool IsMymemory { get; }
        [DispId(25)]
        bool IsMonetized { get; }
        [DispId(26)]
        bool IsMessenger { get; }
        [DispId(27)]
        bool IsR18 { get; }
        [DispId(28)]
        bool IsCommunityVideo { get; }
        [DispId(29)]
        bool IsCommunityThread { get; }
        [DispId(30)]
        bool IsCommunityMember { get; }
        [DispId(31)]
        bool ThreadPublic { get; }
        [DispId(32)]
        bool IsChannel { get; }
        [DispId(33)]
        bool IsRelatedVideo { get; }
        [DispId(34)]
        bool Embeddable { get; }
        [DispId(35)]
        string WatchUrl { get; }
        /// <summary>
        /// The URL members are exposed as strings, not Uri objects, matching ResponseUri on the
        /// response interfaces.
        /// </summary>
        [DispId(36)]
        string ThumbnailUrl { get; }
        [DispId(37)]
        string FileUrl { get; }
        [DispId(38)]
        string ReportUrl { get; }
        [DispId(39)]
        string MessageServer { get; }
        [DispId(40)]
        int ViewCount { get; }
        [DispId(41)]
        int CommentCount { get; }
        [DispId(42)]
        int MylistCount { get; }
        [DispId(43)]
        NicoAdvertisement Advertisement { get; }
        [DispId(44)]
        NicoSponsors Sponsors { get; }
        [DispId(45)]
        NicoTags Tags { get; }
        [DispId(46)]
        NicoReplaces Replace { get; }
        /// <summary>
        /// NgRv and the four lowercase hms members keep their names exactly as declared. Late-bound
        /// COM callers look members up by these names, so renaming them changes the interface even
        /// if the DispIds stay the same.
        /// </summary>
        [DispId(47)]
        string NgRv { get; }
        [DispId(48)]
        string hms { get; }
        [DispId(49)]
        string hmsp { get; }
        [DispId(50)]
        string hmst { get; }
        [DispId(51)]
        string hmstk { get; }
    }
    /// <summary>
    /// Declared ahead of its response interface. Declaration order does not matter in C#; only the
    /// Guid and the DispIds define the COM contract.
    /// </summary>
    [Guid("07647D9B-214F-41ed-9909-5DCDBCE50863")]
    public interface IGetAdvertisementCompletedEventArgs {
        [DispId(1)]
        GetAdvertisementResponse Response { get; }
        [DispId(2)]
        GetAdvertisementContents Contents { get; }
    }
    /// <summary>
    /// Repeats the shared 21-member response layout without LoggedIn, with Contents typed as
    /// GetAdvertisementContents.
    /// </summary>
    [Guid("9A7437B4-B5D7-4ca6-B117-6F5F4F54CC82")]
    public interface IGetAdvertisementResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        GetAdvertisementContents Contents { get; }
        [DispId(6)]
        string CharacterSet { get; }
        [DispId(7)]
        ContentDisposition ContentDisposition { get; }
        [DispId(8)]
        string ContentEncoding { get; }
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
    }
    /// <summary>
    /// VideoIds is a string array, unlike the single VideoId string on the other contents
    /// interfaces, and sits beside RawData and the parsed NicoAdvertisements.
    /// </summary>
    [Guid("87C4B355-DB8F-4943-B732-072AEAFCE220")]
    public interface IGetAdvertisementContents {
        [DispId(1)]
        string RawData { get; }
        [DispId(2)]
        string[] VideoIds { get; }
        [DispId(3)]
        NicoAdvertisements Advertisements { get; }
    }
    /// <summary>
    /// Repeats the shared 21-member response layout without LoggedIn. Here Contents is typed as
    /// DownloadVideoContents, the object that also carries the download's file paths.
    /// </summary>
    [Guid("DB9D69FE-717F-481b-AB0F-6E7C9B83C802")]
    public interface IDownloadVideoResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        DownloadVideoContents Contents { get; }
        [DispId(6)]
        string CharacterSet { get; }
        [DispId(7)]
        ContentDisposition ContentDisposition { get; }
        [DispId(8)]
        string ContentEncoding { get; }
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
    }
    /// <summary>
    /// The begin, progress and completed arguments for downloads each expose Response at DispId 1
    /// and Contents at DispId 2, matching the comment event arguments.
    /// </summary>
    [Guid("ECCDEDEF-5759-4d89-AA6A-65EE153FD948")]
    public interface IDownloadVideoBeginEventArgs {
        [DispId(1)]
        DownloadVideoResponse Response { get; }
        [DispId(2)]
        DownloadVideoContents Contents { get; }
    }
    [Guid("6EEE75C4-5BC9-47aa-899E-3136C5E9E92F")]
    public interface IDownloadVideoProgressEventArgs {
        [DispId(1)]
        DownloadVideoResponse Response { get; }
        [DispId(2)]
        DownloadVideoContents Contents { get; }
    }
    [Guid("CA1A3001-AAB5-4ca4-B45A-DA31D536E355")]
    public interface IDownloadVideoCompletedEventArgs {
        [DispId(1)]
        DownloadVideoResponse Response { get; }
        [DispId(2)]
        DownloadVideoContents Contents { get; }
    }
    /// <summary>
    /// VideoInfo reuses AllVideoInfoContents, which ties a download to a full video-info result.
    /// The comment-related members ThreadKey, WaybackKey and NicoThread appear here as they do on
    /// IGetCommentContents.
    /// </summary>
    [Guid("9236F353-883E-4b9d-A59E-42C571C8F377")]
    public interface IDownloadVideoContents {
        [DispId(1)]
        string VideoId { get; }
        [DispId(2)]
        AllVideoInfoContents VideoInfo { get; }
        [DispId(3)]
        bool GetComment { get; }
        [DispId(4)]
        string ThreadKey { get; }
        [DispId(5)]
        string WaybackKey { get; }
        [DispId(6)]
        string Ticket { get; }
        [DispId(7)]
        NicoThread Thread { get; }
        [DispId(8)]
        bool Resume { get; }
        /// <summary>
        /// PathFormet, Directory, FileName and FileExt are separate read-only strings, while the
        /// combined paths below can be written.
        /// </summary>
        [DispId(9)]
        string PathFormet { get; }
        [DispId(10)]
        string Directory { get; }
        [DispId(11)]
        string FileName { get; }
        [DispId(12)]
        string FileExt { get; }
        /// <summary>
        /// TempPath, FullPath and UseCache are the only members in this file with setters. A caller
        /// holding the contents can change both paths and the cache choice; every other member in
        /// the file is read-only.
        /// </summary>
        [DispId(13)]
        string TempPath { get; set; }
        [DispId(14)]
        string FullPath { get; set; }
        [DispId(15)]
        bool UseCache { get; set; }
        /// <summary>
        /// CachePath and CacheSize are read-only even though UseCache above can be set.
        /// </summary>
        [DispId(16)]
        string CachePath { get; }
        [DispId(17)]
        int CacheSize { get; }
        /// <summary>
        /// Size, Download and Milliseconds are ints, so any value they carry is capped at
        /// Int32.MaxValue, which is 2,147,483,647.
        /// </summary>
        [DispId(18)]
        int Size { get; }
        [DispId(19)]
        int Download { get; }
        [DispId(20)]
        int Milliseconds { get; }
        /// <summary>
        /// This ContentType is separate from the ContentType on IDownloadVideoResponse, which sits
        /// at DispId 10 there and 21 here.
        /// </summary>
        [DispId(21)]
        string ContentType { get; }
    }
}
