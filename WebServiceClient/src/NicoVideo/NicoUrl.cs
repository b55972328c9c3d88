using System;
using System.Net;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Diagnostics;

namespace WebServiceClient.NicoVideo {
/////////////////////////////////////////////////////////////////////////////

/// <summary>
/// ニコニコ動画にアクセスするときに使ういろんなURLを取得します。
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
[DebuggerDisplay("Locale = {Locale}, TopPage = {TopPage}")]
[ComVisible(false)]
public class NicoUrl {

/// <summary>
/// ドメイン。
/// </summary>
private const string _domain = "nicovideo.jp";

/// <summary>
/// トップページのURL。
/// http://www.nicovideo.jp/
/// </summary>
private const string _topPage = "http://<LOCALE>.nicovideo.jp/";

/// <summary>
/// Nicoプレイヤーのバージョン番号。
/// </summary>
private const string _playerVersion = "1239336522";

/// <summary>
/// Nicoプレイヤーのバージョン番号。
/// http://www.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522
/// </summary>
private const string _nicoPlayer
  = "http://<LOCALE>.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522";

/// <summary>
/// ログインページのURL。
/// https://secure.nicovideo.jp/secure/login?site=niconico
/// </summary>
private const string _login
  = "https://secure.nicovideo.jp/secure/login?site=niconico";

/// <summary>
/// ログインデータの参照元URL。
/// http://www.nicovideo.jp/
/// </summary>
private const string _loginReferer = "http://<LOCALE>.nicovideo.jp/";

/// <summary>
/// 動画情報の取得先URL。
/// http://ext.nicovideo.jp/api/getthumbinfo/sm9
/// </summary>
private const string _thumbnailInfo
  = "http://<LOCALE>.nicovideo.jp/api/getthumbinfo/{0}";

/// <summary>
/// 動画情報の参照元URL。
/// http://www.nicovideo.jp/
/// </summary>
private const string _thumbnailInfoReferer = "http://<LOCALE>.nicovideo.jp/";

/// <summary>
/// HTML形式の動画情報の取得先URL。
/// http://ext.nicovideo.jp/thumb/sm9
/// </summary>
private const string _thumbnailHtml
  = "http://<LOCALE>.nicovideo.jp/thumb/{0}";

/// <summary>
/// HTML形式の動画情報の参照元URL。
/// http://www.nicovideo.jp/
/// </summary>
private const string _thumbnailHtmlReferer = "http://<LOCALE>.nicovideo.jp/";

/// <summary>
/// 動画ページの取得先URL。
/// http://www.nicovideo.jp/watch/sm9
/// </summary>
private const string _getWatch
  = "http://<LOCALE>.nicovideo.jp/watch/{0}";

/// <summary>
/// 動画ページの参照元URL。
/// http://www.nicovideo.jp/
/// </summary>
private const string _getWatchReferer = "http://<LOCALE>.nicovideo.jp/";

/// <summary>
/// 動画ストリーム情報の取得先URL。
/// http://www.nicovideo.jp/api/getflv/sm1097445
/// </summary>
private const string _getFlv
  = "http://<LOCALE>.nicovideo.jp/api/getflv/{0}?as3=1&ts={1}";

/// <summary>
/// 動画ストリーム情報取得の参照元URL。
/// http://www.nicovideo.jp/watch/sm1097445
/// </summary>
private const string _getFlvReferer
  = "http://<LOCALE>.nicovideo.jp/watch/{0}";

/// <summary>
/// 動画コメント取得の参照元URL。
/// http://www.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522
/// </summary>
private const string _getCommentReferer
  = "http://<LOCALE>.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522";

/// <summary>
/// スレッドキー情報の取得先URL。
/// http://flapi.nicovideo.jp/api/getthreadkey
/// </summary>
private const string _getThreadKey
  = "http://<LOCALE>.nicovideo.jp/api/getthreadkey";

/// <summary>
/// スレッドキー情報の参照元URL。
/// http://www.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522
/// </summary>
private const string _getThreadKeyReferer
  = "http://<LOCALE>.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522";

/// <summary>
/// ウェイバックキー情報の取得先URL。
/// http://flapi.nicovideo.jp/api/getwaybackkey
/// </summary>
private const string _getWaybackKey
  = "http://<LOCALE>.nicovideo.jp/api/getwaybackkey";

/// <summary>
/// ウェイバックキー情報の参照元URL。
/// http://www.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522
/// </summary>
private const string _getWaybackKeyReferer
  = "http://<LOCALE>.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522";

/// <summary>
/// コメント投稿先URL。
/// http://msg.nicovideo.jp/<jpn|pas>/api
/// </summary>
private const string _postComment = "http://msg.nicovideo.jp/{0}/api";

/// <summary>
/// コメント投稿の参照元URL。
/// http://www.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522
/// </summary>
private const string _postCommentReferer
  = "http://<LOCALE>.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522";

/// <summary>
/// ポストキー情報の取得先URL。
/// http://www.nicovideo.jp/api/getpostkey
/// </summary>
private const string _getPostKey
  = "http://<LOCALE>.nicovideo.jp/api/getpostkey";

/// <summary>
/// ポストキー情報取得の参照元URL。
/// http://www.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522
/// </summary>
private const string _getPostKeyReferer
  = "http://<LOCALE>.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522";

/// <summary>
/// 関連動画の取得先URL。
/// http://www.nicovideo.jp/api/getrelation
/// </summary>
private const string _relation
  = "http://<LOCALE>.nicovideo.jp/api/getrelation";

/// <summary>
/// 関連動画取得の参照元URL。
/// http://www.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522
/// </summary>
private const string _relationReferer
  = "http://<LOCALE>.nicovideo.jp/swf/nicoplayer.swf?ts=1239336522";

/// <summary>
/// キーワードによる動画検索の取得先URL。
/// http://www.nicovideo.jp/search/<キーワード>/?sort=v&order=d&page=1
/// </summary>
private const string _keywordVideoSearch
  = "http://<LOCALE>.nicovideo.jp/search/{0}?sort={1}&order={2}&page={3}";

/// <summary>
/// タグによる動画検索の取得先URL。
/// http://www.nicovideo.jp/tag/<タグ>/?sort=v&order=d&page=1
/// </summary>
private const string _tagVideoSearch
  = "http://<LOCALE>.nicovideo.jp/tag/{0}?sort={1}&order={2}&page={3}";

/// <summary>
/// 動画検索の参照元URL。
/// http://www.nicovideo.jp/video
/// </summary>
private const string _videoSearchReferer
  = "http://<LOCALE>.nicovideo.jp/";

/// <summary>
/// キーワードによるタグ検索の取得先URL。
/// http://www.nicovideo.jp/related_tag/<キーワード>/?page=1
/// </summary>
private const string _tagSearch
  = "http://<LOCALE>.nicovideo.jp/related_tag/{0}?page={1}";

/// <summary>
/// タグ検索の参照元URL。
/// http://www.nicovideo.jp/video
/// </summary>
private const string _tagSearchReferer
  = "http://<LOCALE>.nicovideo.jp/";

/// <summary>
/// 広告情報の取得先URL。
/// http://ads.nicovideo.jp/watch/<動画ID>
/// </summary>
private const string _getAdvertisement
  = "http://uad-api.nicovideo.jp/sub/1.0/UadVideoService/"
  + "findAdsInfoJsonp?callback={0}&idvideos=";

/// <summary>
/// スポンサー情報の取得先URL。
/// http://api.ads.nicovideo.jp/api/nicoad?video_id=<動画ID>
/// </summary>
private const string _getSponsor
  = "http://uad-api.nicovideo.jp/sub/1.0/UadVideoService/"
  + "findSponsor?option=1&limit={0}&idvideo={1}";

/// <summary>
/// 新着動画のスクレイピング先URL。
/// http://www.nicovideo.jp/newarrival
/// </summary>
private const string _rssNewArrival
  = "http://<LOCALE>.nicovideo.jp/newarrival?rss=atom";

/// <summary>ランキング。トータル指数</summary>
public const string RankView    = "view";

/// <summary>ランキング。トータル指数</summary>
public const string RankComment = "res";

/// <summary>ランキング。トータル指数</summary>
public const string RankMylist  = "mylist";

/// <summary>ランキング。トータル指数</summary>
public const string RankHourly  = "hourly";

/// <summary>ランキング。集計期間。</summary>
public const string RankDaily   = "daily";

/// <summary>ランキング。集計期間。</summary>
public const string RankWeekly  = "weekly";

/// <summary>ランキング。集計期間。</summary>
public const string RankMonthly = "monthly";

/// <summary>ランキング。集計期間。</summary>
public const string RankTotal   = "total";

/// <summary>ランキング。全ジャンル。</summary>
public const string RankAll     = "all";

/// <summary>ランキング。ジャンル。</summary>
public const string RankMusic   = "music";

/// <summary>ランキング。ジャンル。</summary>
public const string RankEnt     = "ent";

/// <summary>ランキング。ジャンル。</summary>
public const string RankAnime   = "anime";

/// <summary>ランキング。ジャンル。</summary>
public const string RankGame    = "game";

/// <summary>ランキング。ジャンル。</summary>
public const string RankRadio   = "radio";

/// <summary>ランキング。ジャンル。</summary>
public const string RankSport   = "sport";

/// <summary>ランキング。ジャンル。</summary>
public const string RankScience = "science";

/// <summary>ランキング。ジャンル。</summary>
public const string RankCooking = "cooking";

/// <summary>ランキング。ジャンル。</summary>
public const string RankPolitics = "politics";

/// <summary>ランキング。ジャンル。</summary>
public const string RankAnimal  = "animal";

/// <summary>ランキング。ジャンル。</summary>
public const string RankHistory = "history";

/// <summary>ランキング。ジャンル。</summary>
public const string RankNature  = "nature";

/// <summary>ランキング。ジャンル。</summary>
public const string RankLecture = "lecture";

/// <summary>ランキング。ジャンル。</summary>
public const string RankPlay    = "play";

/// <summary>ランキング。ジャンル。</summary>
public const string RankSing    = "sing";

/// <summary>ランキング。ジャンル。</summary>
public const string RankDance   = "dance";

/// <summary>ランキング。ジャンル。</summary>
public const string RankOwner   = "owner";

/// <summary>ランキング。ジャンル。</summary>
public const string RankDiary   = "diary";

/// <summary>ランキング。ジャンル。</summary>
public const string RankQue     = "que";

/// <summary>ランキング。ジャンル。</summary>
public const string RankChat    = "chat";

/// <summary>ランキング。ジャンル。</summary>
public const string RankTest    = "test";

/// <summary>ランキング。ジャンル。</summary>
public const string RankOther   = "other";

/// <summary>
/// マイリストランキングRSS取得URL。
/// http://www.nicovideo.jp/ranking/view/daily/all?rss=atom
/// </summary>
public const string RssMylist
  = "http://<LOCALE>.nicovideo.jp/ranking/{0}/{1}/{2}?rss=atom";

/// <summary>市場ランキング。ジャンル。</summary>
public const string IchibaAll   = "all";

/// <summary>市場ランキング。ジャンル。</summary>
public const string IchibaDVD   = "dvd";

/// <summary>市場ランキング。ジャンル。</summary>
public const string IchibaMusic = "music";

/// <summary>市場ランキング。ジャンル。</summary>
public const string IchibaGame  = "game";

/// <summary>市場ランキング。ジャンル。</summary>
public const string IchibaBook  = "book";

/// <summary>市場ランキング。ジャンル。</summary>
public const string IchibaOther = "other";

/// <summary>市場ランキング。集計期間。</summary>
public const string IchibaDaily = "daily";

/// <summary>市場ランキング。集計期間。</summary>
public const string IchibaWeekly = "weekly";

/// <summary>市場ランキング。集計期間。</summary>
public const string IchibaMonthly = "monthly";

/// <summary>市場ランキング。ソート順。</summary>
public const string IchibaOrder = "order";

/// <summary>
/// 市場ランキングRSS取得URL。
/// http://www.nicovideo.jp/ranking/order/daily/all/ichiba?rss=atom
/// </summary>
public const string RssIchiba
  = "http://<LOCALE>.nicovideo.jp/ranking/{0}/{1}/ichiba?rss=atom";

/////////////////////////////////////////////////////////////////////////////

/// <summary>
/// 日本。
/// </summary>
public const string SubDomainJapan   = "www";

/// <summary>
/// 台湾。
/// </summary>
public const string SubDomainTaiwan  = "tw";

/// <summary>
/// スペイン。
/// </summary>
public const string SubDomainSpanien = "es";

/// <summary>
/// ドイツ。
/// </summary>
public const string SubDomainGermany = "de";

/// <summary>
/// ロケールCookie。
/// </summary>
public const string LocaleCookieName = "nicolanguage";

/// <summary>
/// ロケールCookie。日本。
/// </summary>
public const string LocaleCookieJapan   = "jp";

/// <summary>
/// ロケールCookie。台湾。
/// </summary>
public const string LocaleCookieTaiwan  = "tw";

/// <summary>
/// ロケールCookie。スペイン。
/// </summary>
public const string LocaleCookieSpanien = "es";

/// <summary>
/// ロケールCookie。ドイツ。
/// </summary>
public const string LocaleCookieGermany = "de";

/////////////////////////////////////////////////////////////////////////////

/// <summary>
/// サブドメイン。
/// </summary>
protected LocaleCode _localeCode;

///////////////////////////////////////////////////////////////////////////

/// <summary>
/// 指定したロケールで初期化します。
/// </summary>
public NicoUrl(LocaleCode localeCode) {
  // There is no check against the enum range. An undefined value is later treated as Japan by
  // GetLocaleDomain and GetLocaleCookie.
  _localeCode = localeCode;
}

///////////////////////////////////////////////////////////////////////////
// プロパティ

/// <summary>
/// ロケールを取得、設定します。
/// </summary>
public LocaleCode Locale {
  // Every URL property reads _localeCode each time it is called, so a change here affects all URLs
  // built afterwards. URLs already returned are not updated.
  set { _localeCode = value; }
  get { return _localeCode; }
}

/// <summary>
/// CookieのDomainプロパティで使用するドメインを取得します。
/// </summary>
public string CookieDomain {
  // The leading dot makes the domain cover every subdomain. This is the value GetLocaleCookie also
  // uses, so the locale cookie is sent to www, tw, es and de alike.
  get { return "." + NicoUrl._domain; }
}

/// <summary>
/// ホスト名を取得します。
/// </summary>
public string HostName {
  get {
    // This has the same shape as the host in the "<LOCALE>" templates. For example, Taiwan gives
    // "tw.nicovideo.jp".
    return GetLocaleDomain(this._localeCode)  + "." + NicoUrl._domain;
  }
}

/// <summary>
/// トップページのURLを取得します。
/// </summary>
public string TopPage {
  get { return LocaleUrl(_topPage); }
}

/// <summary>
/// NicoPlayerバージョンを取得します。
/// </summary>
public string NicoPlayerVersion {
  get { return _playerVersion; }
}

/// <summary>
/// NicoPlayerのバージョン付きURLを取得します。
/// </summary>
public string NicoPlayer {
  get { return LocaleUrl(_nicoPlayer); }
}

/// <summary>
/// ログインページのURLを取得します。
/// </summary>
public string Login {
  // The login template has no "<LOCALE>" placeholder, so the result is the same for every locale.
  // The call to LocaleUrl leaves the string unchanged.
  get { return LocaleUrl(_login); }
}

/// <summary>
/// ログインデータの参照元URLを取得します。
/// </summary>
public string LoginReferer {
  get { return LocaleUrl(_loginReferer); }
}

/// <summary>
/// 動画情報の取得先URLを取得します。
/// </summary>
public string ThumbnailInfo {
  // The "{0}" placeholder is returned as is, so the caller has to String.Format in the video ID.
  // The doc-comment sample host differs from the host this template produces.
  get { return LocaleUrl(_thumbnailInfo); }
}

/// <summary>
/// 動画情報の参照元URLを取得します。
/// </summary>
public string ThumbnailInfoReferer {
  get { return LocaleUrl(_thumbnailInfoReferer); }
}

/// <summary>
/// HTML形式の動画情報の取得先URLを取得します。
/// </summary>
public string ThumbnailHtml {
  get { return LocaleUrl(_thumbnailHtml); }
}

/// <summary>
/// HTML形式の動画情報の参照元URLを取得します。
/// </summary>
public string ThumbnailHtmlReferer {
  get { return LocaleUrl(_thumbnailHtmlReferer); }
}

/// <summary>
/// 動画ページの取得先URLを取得します。
/// </summary>
public string WatchInfo {
  get { return LocaleUrl(_getWatch); }
}

/// <summary>
/// 動画ページの参照元URLを取得します。
/// </summary>
public string WatchInfoReferer {
  get { return LocaleUrl(_getWatchReferer); }
}

/// <summary>
/// 動画ストリーム情報の取得先URLを取得します。
/// </summary>
public string GetFlv {
  // The returned template still has "{0}" for the video ID and "{1}" for the ts value, with
  // "as3=1" fixed in the query. The caller fills in both.
  get { return LocaleUrl(_getFlv); }
}

/// <summary>
/// 動画ストリーム情報取得の参照元URLを取得します。
/// </summary>
public string GetFlvReferer {
  // The referer is the watch page for the same video, so "{0}" has to be formatted with the same
  // ID as GetFlv.
  get { return LocaleUrl(_getFlvReferer); }
}

/// <summary>
/// 動画コメント取得の参照元URLを取得します。
/// </summary>
public string GetCommentReferer {
  get { return LocaleUrl(_getCommentReferer); }
}

/// <summary>
/// スレッドキー情報の取得先URLを取得します。
/// </summary>
public string GetThreadKey {
  get { return LocaleUrl(_getThreadKey); }
}

/// <summary>
/// スレッドキー情報の参照元URLを取得します。
/// </summary>
public string GetThreadKeyReferer {
  get { return LocaleUrl(_getThreadKeyReferer); }
}

/// <summary>
/// ウェイバックキー情報の取得先URLを取得します。
/// </summary>
public string GetWaybackKey {
  get { return LocaleUrl(_getWaybackKey); }
}

/// <summary>
/// ウェイバックキー情報の参照元URLを取得します。
/// </summary>
public string GetWaybackKeyReferer {
  get { return LocaleUrl(_getWaybackKeyReferer); }
}

/// <summary>
/// コメント投稿先URLを取得します。
/// </summary>
public string PostComment {
  // "{0}" here is the path segment after msg.nicovideo.jp that the caller supplies. The host is
  // fixed, so the locale never changes this URL.
  get { return LocaleUrl(_postComment); }
}

/// <summary>
/// コメント投稿の参照元URLを取得します。
/// </summary>
public string PostCommentReferer {
  get { return LocaleUrl(_postCommentReferer); }
}

/// <summary>
/// ポストキー情報の取得先URLを取得します。
/// </summary>
public string GetPostKey {
  get { return LocaleUrl(_getPostKey); }
}

/// <summary>
/// ポストキー情報取得の参照元URLを取得します。
/// </summary>
public string GetPostKeyReferer {
  get { return LocaleUrl(_getPostKeyReferer); }
}

/// <summary>
/// 関連動画の取得先URLを取得します。
/// </summary>
public string Relation {
  get { return LocaleUrl(_relation); }
}

/// <summary>
/// 関連動画取得の参照元URLを取得します。
/// </summary>
public string RelationReferer {
  get { return LocaleUrl(_relationReferer); }
}

/// <summary>
/// キーワードによる動画検索の取得先URLを取得します。
/// </summary>
public string KeywordVideoSearch {
  // The caller fills four placeholders: keyword, sort, order and page. The keyword goes into the
  // path unescaped, so it has to be URL-encoded before formatting.
  get { return LocaleUrl(_keywordVideoSearch); }
}

/// <summary>
/// タグによる動画検索の取得先URLを取得します。
/// </summary>
public string TagVideoSearch {
  get { return LocaleUrl(_tagVideoSearch); }
}

/// <summary>
/// 動画検索の参照元URLを取得します。
/// </summary>
public string VideoSearchReferer {
  get { return LocaleUrl(_videoSearchReferer); }
}

/// <summary>
/// キーワードによるタグ検索の取得先URLを取得します。
/// </summary>
public string TagSearch {
  // "{0}" is the keyword and "{1}" is the page number. The keyword needs the same encoding as in
  // the video searches.
  get { return LocaleUrl(_tagSearch); }
}

/// <summary>
/// タグ検索の参照元URLを取得します。
/// </summary>
public string TagSearchReferer {
  get { return LocaleUrl(_tagSearchReferer); }
}

/// <summary>
/// 広告情報の取得先URLを取得します。
/// </summary>
public string GetAdvertisement {
  // This is returned without LocaleUrl because the template uses a fixed host. "{0}" is the JSONP
  // callback name, and the string ends at "idvideos=", so the caller appends the video IDs.
  get { return _getAdvertisement; }
}

/// <summary>
/// スポンサー情報の取得先URLを取得します。
/// </summary>
public string GetSponsor {
  // This also uses a fixed host. "{0}" is the limit and "{1}" is the video ID.
  get { return _getSponsor; }
}

///////////////////////////////////////////////////////////////////////////
// 他の便利メソッド

/// <summary>
/// サブドメイン文字列を LocaleCode 型に変換します。
/// </summary>
public static LocaleCode GetLocaleCode(string localeString) {
  // The match is exact and case-sensitive. "TW" or null falls through to Japan rather than
  // throwing.
  switch (localeString) {
    case SubDomainJapan  : return LocaleCode.Japan;
    case SubDomainTaiwan : return LocaleCode.Taiwan;
    case SubDomainSpanien: return LocaleCode.Spanien;
    case SubDomainGermany: return LocaleCode.Germany;
  }
  // Every string that does not match maps to Japan, so Japan is also the result for unknown input.
  // The default never signals an error.
  return LocaleCode.Japan;
}

/// <summary>
/// ロケールCookieの値を取得します。
/// </summary>
public Cookie GetLocaleCookie() {
  string value = "";
  switch (_localeCode) {
    case LocaleCode.Japan:   value = LocaleCookieJapan;   break;
    case LocaleCode.Taiwan:  value = LocaleCookieTaiwan;  break;
    case LocaleCode.Spanien: value = LocaleCookieSpanien; break;
    case LocaleCode.Germany: value = LocaleCookieGermany; break;
    // An undefined enum value gets the Japanese cookie value, which matches the Japan fallback in
    // GetLocaleDomain.
    default : value = LocaleCookieJapan; break;
  }
  // The cookie has the path "/" and the parent domain ".nicovideo.jp", so a single cookie covers
  // every locale subdomain.
  return new Cookie(LocaleCookieName, value, "/", "." + _domain);
}

/// <summary>
/// ロケールにあわせてURLを変換します。
/// </summary>
private string LocaleUrl(string url) {
  // Every occurrence is replaced. Templates without "<LOCALE>" come back unchanged, and "{n}"
  // placeholders are left for the caller to format.
  return url.Replace("<LOCALE>", GetLocaleDomain(this._localeCode));
}

/// <summary>
/// LocaleCode を サブドメイン文字列に変換します。
/// </summary>
private static string GetLocaleDomain(LocaleCode localeCode) {
  switch (localeCode) {
    case LocaleCode.Japan   : return SubDomainJapan;
    case LocaleCode.Taiwan  : return SubDomainTaiwan;
    case LocaleCode.Spanien : return SubDomainSpanien;
    case LocaleCode.Germany : return SubDomainGermany;
  }
  // An undefined enum value falls back to "www", so a bad locale still produces a working Japanese
  // host rather than an exception.
  return SubDomainJapan;
}

}

}
