# Stand-in for the video site (*.nicovideo.jp), for tests and local runs only.
# Search part: keyword and tag search pages (/search/KW, /tag/TAG), related tags (/related_tag/KW),
# related videos (/api/getrelation) and the thumbnail images the search pages point at.
# Answers come from site.data's videos; pages hold site.data["search_page_size"] items (default 32).
# Python 3 standard library only.

import datetime
import html
import struct
import urllib.parse
import zlib

from core import route, Response, file_response, site, LOCALE_HOST as LOCALES, thumbnail_url, length_text, unix_time

THUMB_HOST = r"tn-skr\d*\.smilevideo\.jp"

# The sort letters of the search and relation queries, and the video field each sorts by.
SORT_KEYS = {
    "f": lambda v: v.get("first_retrieve", ""),
    "n": lambda v: v.get("first_retrieve", ""),
    "v": lambda v: v.get("view_counter", 0),
    "r": lambda v: site.last_comment(v)[0],
    "m": lambda v: v.get("mylist_counter", 0),
    "l": lambda v: v.get("length", 0),
}


def page_size():
    return int(site.data.get("search_page_size", 32))


def living_videos():
    with site.lock:
        return [v for v in site.data.get("videos", []) if not v.get("deleted")]


def words(text):
    return [w.casefold() for w in text.split() if w]


def tag_names(v):
    return [t["name"] for t in v.get("tags", [])]


def keyword_of(req):
    # The client sends the keyword url-encoded (space as '+', escapes possibly upper-cased).
    return urllib.parse.unquote_plus(req.match.group(1))


def page_of(req):
    try:
        return max(1, int(req.query.get("page", "1")))
    except ValueError:
        return 1


def sorted_videos(videos, sort, order):
    key = SORT_KEYS.get(sort, SORT_KEYS["f"])
    return sorted(videos, key=key, reverse=(order != "a"))


def posted_text(first_retrieve):
    return datetime.datetime.fromisoformat(first_retrieve).strftime("%Y/%m/%d %H:%M:%S")


#############################################################################
# Keyword and tag search


def thumb_frm(v):
    e = html.escape
    count, last_res = site.last_comment(v)
    return (
        '<div class="thumb_frm">'
        '<div class="thumb_img"><a href="watch/%s" class="video"><img src="%s" class="video_w96" alt=""></a></div>'
        '<p><span class="vinfo_length">%s</span></p>'
        '<p><a href="watch/%s" class="vinfo_title">%s</a></p>'
        '<p class="vinfo_description">%s</p>'
        '<p>投稿：<strong class="vinfo_posted">%s</strong></p>'
        '<ul><li>再生：<strong class="vinfo_view">%s</strong></li>'
        '<li>コメ：<strong class="vinfo_res">%s</strong></li>'
        '<li>マイ：<strong class="vinfo_mylist">%s</strong></li></ul>'
        '<p class="vinfo_last_res">%s</p>'
        '</div>\n' % (
            e(v["id"]), e(thumbnail_url(v)), length_text(v.get("length", 0)),
            e(v["id"]), e(v.get("title", "")), e(v.get("description", "")),
            posted_text(v.get("first_retrieve", "2007-03-06T00:33:00+09:00")),
            format(v.get("view_counter", 0), ","), format(count, ","),
            format(v.get("mylist_counter", 0), ","), e(last_res)))


def search_page(req, kind, matches):
    keyword = keyword_of(req)
    page = page_of(req)
    sort, order = req.query.get("sort", "f"), req.query.get("order", "d")
    found = sorted_videos([v for v in living_videos() if matches(v, keyword)], sort, order)
    size = page_size()
    items = found[(page - 1) * size:page * size]
    path = "%s/%s" % (kind, urllib.parse.quote(keyword))
    body = ['<html><head><title>%s - 検索</title></head><body>\n' % html.escape(keyword),
            '<div id="search"><p class="search_total">%s 件</p>\n' % format(len(found), ",")]
    body += [thumb_frm(v) for v in items]
    if page * size < len(found):
        body.append('<a class="nextpage" href="%s?sort=%s&amp;order=%s&amp;page=%d">次へ</a>\n'
                    % (path, sort, order, page + 1))
    body.append('</div></body></html>\n')
    return Response(200, "".join(body))


@route(LOCALES, "GET", r"/search/([^/]+)$")
def keyword_search(req):
    # Every word of the keyword must appear in the title or in a tag name.
    def matches(v, keyword):
        text = " ".join([v.get("title", "")] + tag_names(v)).casefold()
        return bool(words(keyword)) and all(w in text for w in words(keyword))
    return search_page(req, "search", matches)


@route(LOCALES, "GET", r"/tag/([^/]+)$")
def tag_search(req):
    def matches(v, keyword):
        return keyword.casefold() in [t.casefold() for t in tag_names(v)]
    return search_page(req, "tag", matches)


#############################################################################
# Related tags: the tags of the videos whose title or tags hold the keyword, with the number of
# videos using each tag, most used first.


@route(LOCALES, "GET", r"/related_tag/([^/]+)$")
def related_tag(req):
    keyword = keyword_of(req)
    page = page_of(req)
    videos = living_videos()
    names = []
    for v in videos:
        text = " ".join([v.get("title", "")] + tag_names(v)).casefold()
        if words(keyword) and all(w in text for w in words(keyword)):
            names += [n for n in tag_names(v) if n not in names]
    counts = {n: sum(1 for v in videos if n in tag_names(v)) for n in names}
    tags = sorted(names, key=lambda n: (-counts[n], n))
    size = page_size()
    items = tags[(page - 1) * size:page * size]
    body = ['<html><head><title>%s - 関連タグ</title></head><body>\n' % html.escape(keyword)]
    if items:
        body.append('<table class="TXT12" style="color:#666;"><tr>')
        body += ['<td><a href="tag/%s">%s</a> (%d)</td>' % (urllib.parse.quote(n), html.escape(n), counts[n])
                 for n in items]
        body.append('</tr></table>\n')
    else:
        body.append('<p>関連するタグは見つかりませんでした。</p>\n')
    if page * size < len(tags):
        body.append('<a class="nextpage" href="related_tag/%s?page=%d">次へ</a>\n'
                    % (urllib.parse.quote(keyword), page + 1))
    body.append('</body></html>\n')
    return Response(200, "".join(body))


#############################################################################
# Related videos (getrelation XML): living videos sharing a tag with the given one; sort "p"
# (relation) puts the most shared tags first.


@route(LOCALES, "GET", r"/api/getrelation$")
def getrelation(req):
    video = site.find_video(req.query.get("video", ""))
    if video is None:
        return Response(200, '<?xml version="1.0" encoding="UTF-8"?>\n<related_video status="fail">'
                             '<error><code>NOT_FOUND</code><description>not found</description></error>'
                             '</related_video>', "text/xml; charset=utf-8")
    mine = set(tag_names(video))
    related = [v for v in living_videos() if v["id"] != video["id"] and mine & set(tag_names(v))]
    sort, order = req.query.get("sort", "p"), req.query.get("order", "d")
    if sort == "p":
        related = sorted(related, key=lambda v: len(mine & set(tag_names(v))), reverse=(order != "a"))
    else:
        related = sorted_videos(related, sort, order)
    page = page_of(req)
    size = page_size()
    items = related[(page - 1) * size:page * size]
    e = html.escape
    xml = ['<?xml version="1.0" encoding="UTF-8"?>\n<related_video status="ok">\n',
           '<total_count>%d</total_count>\n<page_count>%d</page_count>\n<data_count>%d</data_count>\n'
           % (len(related), (len(related) + size - 1) // size, len(items)),
           '<type>video</type>\n']
    for v in items:
        when = unix_time(v.get("first_retrieve", "2007-03-06T00:33:00+09:00"))
        xml.append('<video><url>http://www.nicovideo.jp/watch/%s</url><thumbnail>%s</thumbnail>'
                   '<title>%s</title><view>%d</view><comment>%d</comment><mylist>%d</mylist>'
                   '<length>%d</length><time>%d</time></video>\n' % (
                       e(v["id"]), e(thumbnail_url(v)), e(v.get("title", "")),
                       v.get("view_counter", 0), site.last_comment(v)[0], v.get("mylist_counter", 0),
                       v.get("length", 0), when))
    xml.append('</related_video>\n')
    return Response(200, "".join(xml), "text/xml; charset=utf-8")


#############################################################################
# Thumbnail images: a small PNG made here, its colour taken from the id.


def png(width, height, rgb):
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data) & 0xffffffff)
    rows = b"".join(b"\x00" + bytes(rgb) * width for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


@route(THUMB_HOST, "GET", r"/smile$")
def thumbnail(req):
    n = sum(req.query.get("i", "0").encode())
    return file_response(req, png(96, 72, ((n * 37) % 256, (n * 91) % 256, (n * 53) % 256)), "image/png")
