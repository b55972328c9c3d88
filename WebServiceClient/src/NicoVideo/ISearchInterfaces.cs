using System;
using System.Net.Mime;
using System.Runtime.InteropServices;

namespace WebServiceClient.NicoVideo {
    /// <summary>
    /// The post response has no LoggedIn member, so its DispIds end at 21.
    /// </summary>
    [Guid("4FE7B3E6-36D7-4C92-80F5-DC838EAC1405")]
    public interface IPostCommentResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        PostCommentContents Contents { get; }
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
    [Guid("44730C24-F7C7-42EB-BCAA-929CF2DC9FDE")]
    public interface IPostCommentCompletedEventArgs {
        [DispId(1)]
        PostCommentResponse Response { get; }
        [DispId(2)]
        PostCommentContents Contents { get; }
    }
    [Guid("A0E9F87C-FA61-4380-B6AC-CDA25926C655")]
    public interface IPostCommentContents {
        [DispId(1)]
        string VideoId { get; }
        [DispId(2)]
        bool IsCommunity { get; }
        [DispId(3)]
        string ThreadId { get; }
        [DispId(4)]
        string ThreadKey { get; }
        [DispId(5)]
        int Comments { get; }
        [DispId(6)]
        string MessageServer { get; }
        [DispId(7)]
        string BlockNo { get; }
        [DispId(8)]
        string Ticket { get; }
        [DispId(9)]
        string PostKey { get; }
        [DispId(10)]
        int Position { get; }
        [DispId(11)]
        bool Anonymous { get; }
        [DispId(12)]
        string Command { get; }
        [DispId(13)]
        string Comment { get; }
        [DispId(14)]
        int Status { get; }
    }
    [Guid("9624CC3E-70A0-4101-B803-CECAC8C177E1")]
    public interface IVideoSearchResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        VideoSearchContents Contents { get; }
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
    [Guid("8AEFDC90-0FF0-4CA2-B81B-D7BE22A0BB6E")]
    public interface IVideoSearchProgressEventArgs {
        [DispId(1)]
        VideoSearchResponse Response { get; }
        [DispId(2)]
        VideoSearchContents Contents { get; }
        [DispId(3)]
        bool LoggedIn { get; }
    }
    [Guid("7DA426A9-708F-49E7-B655-CAE245FA3684")]
    public interface IVideoSearchCompletedEventArgs {
        [DispId(1)]
        VideoSearchResponse Response { get; }
        [DispId(2)]
        VideoSearchContents Contents { get; }
        [DispId(3)]
        bool LoggedIn { get; }
    }
    [Guid("C1638DF3-B439-4486-836E-7C417BBEAFFC")]
    public interface IVideoSearchContents {
        [DispId(1)]
        string Keyword { get; }
        [DispId(2)]
        NicoVideoSearchTarget Target { get; }
        [DispId(3)]
        NicoVideoSearchSort Sort { get; }
        [DispId(4)]
        NicoVideoSearchOrder Order { get; }
        [DispId(5)]
        int Start { get; }
        [DispId(6)]
        int Pages { get; }
        [DispId(7)]
        int Total { get; }
        [DispId(8)]
        bool GetImage { get; }
        [DispId(9)]
        int CurrentPage { get; }
        [DispId(10)]
        int CurrentIndex { get; }
        [DispId(11)]
        NicoThumbnails Thumbnails { get; }
    }
    /// <summary>
    /// Length is whole seconds and Image is an IPictureDisp, so COM clients get neither a TimeSpan
    /// nor a System.Drawing image.
    /// </summary>
    [Guid("EAF8808A-3C82-47AC-B62C-55D232FF8836")]
    public interface INicoThumbnail {
        [DispId(1)]
        string RawData { get; }
        [DispId(2)]
        string VideoId { get; }
        [DispId(3)]
        string Title { get; }
        [DispId(4)]
        string Description { get; }
        [DispId(5)]
        int Length { get; }
        [DispId(6)]
        DateTime FirstRetrieve { get; }
        [DispId(7)]
        string LastResBody { get; }
        [DispId(8)]
        string WatchUrl { get; }
        [DispId(9)]
        string ThumbnailUrl { get; }
        [DispId(10)]
        int ViewCount { get; }
        [DispId(11)]
        int CommentCount { get; }
        [DispId(12)]
        int MylistCount { get; }
        [DispId(13)]
        object Image { get; }
        [DispId(14)]
        NicoAdvertisement Advertisement { get; }
    }
    [Guid("393B4972-6F69-4958-A81D-10F87276A01E")]
    public interface INicoThumbnails {
        [DispId(1)]
        NicoThumbnail this[int index] { get; }
        [DispId(2)]
        int Count { get; }

        [DispId(3)]
        bool ContainsKey(string videoId);
        [DispId(4)]
        NicoThumbnail FindValue(string videoId);
    }
    [Guid("17C85345-0A4A-43F4-B949-88AB80E1E326")]
    public interface ITagSearchResponse {
        [DispId(1)]
        int TaskId { get; }
        [DispId(2)]
        bool Cancelled { get; }
        [DispId(3)]
        bool IsCompleted { get; }
        [DispId(4)]
        ExceptionInfo Error { get; }
        [DispId(5)]
        TagSearchContents Contents { get; }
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
    [Guid("08EFC73F-4BA0-4E76-A40F-560BD88E15E1")]
    public interface ITagSearchProgressEventArgs {
        [DispId(1)]
        TagSearchResponse Response { get; }
        [DispId(2)]
        TagSearchContents Contents { get; }
        [DispId(3)]
        bool LoggedIn { get; }
    }
    [Guid("21196FB5-744D-4854-9FEC-152E50E50D95")]
    public interface ITagSearchCompletedEventArgs {
        [DispId(1)]
        TagSearchResponse Response { get; }
        [DispId(2)]
        TagSearchContents Contents { get; }
        [DispId(3)]
        bool LoggedIn { get; }
    }
    [Guid("26A1E94E-145F-4524-B0AF-1BF5F11E8D54")]
    public interface ITagSearchContents {
        [DispId(1)]
        string Keyword { get; }
        [DispId(2)]
        int Start { get; }
        [DispId(3)]
        int Pages { get; }
        [DispId(4)]
        int CurrentPage { get; }
        [DispId(5)]
        int CurrentIndex { get; }
        [DispId(6)]
        NicoSearchTags Tags { get; }
    }
}
