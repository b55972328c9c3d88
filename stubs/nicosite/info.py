# Stand-in for the video site (*.nicovideo.jp), for tests and local runs only.
# Video information routes, built from data.json in the shapes the library's parsers read:
#   GET http://<locale>.nicovideo.jp/watch/<id>            watch page; the video data is one JSON
#       object after "var Video = " in a script element (WatchInfoRequest)
#   GET http://<locale>.nicovideo.jp/api/getthumbinfo/<id> getthumbinfo XML (ThumbnailInfoRequest)
#   GET http://<locale>.nicovideo.jp/thumb/<id>            thumb page HTML (ThumbnailHtmlContents)
#   GET http://uad-api.nicovideo.jp/sub/1.0/UadVideoService/findAdsInfoJsonp?callback=..&idvideos=a,b
#       ads JSONP, one entry per requested known id and no others (GetAdvertisementRequest)
#   GET http://uad-api.nicovideo.jp/sub/1.0/UadVideoService/findSponsor?option=1&limit=N&idvideo=id
#       {"total":N,"sponsors":[{"name","point","catchphrase","count","timestamp"}]} (GetSponsorRequest)
# Python 3 standard library only.

import html
import json
from xml.sax.saxutils import escape as xml_escape

from core import route, Response, site, LOCALE_HOST, thumbnail_url as _thumbnail_url, length_text as _length_text

UAD_HOST = r"uad-api\.nicovideo\.jp"
DOMAINS = {"www": "jp", "tw": "tw", "es": "es", "de": "de"}


def _json(value):
    # Compact, non-ASCII kept as is (the library's JSON reader wants plain ints and no spaces
    # to rely on); "</" is escaped so the text can sit inside a script element.
    return json.dumps(value, ensure_ascii=False, separators=(",", ":")).replace("</", "<\\/")


def _watch_url(req, v):
    return "http://%s/watch/%s" % (req.host, v["id"])


def _not_found_page(req):
    return Response(404, "<html><head><title>見つかりません</title></head><body>"
                         "<p>お探しの動画は見つかりません。</p></body></html>")


@route(LOCALE_HOST, "GET", r"/watch/([^/]+)$")
def watch(req):
    v = site.find_video(req.match.group(1))
    if v is None:
        return _not_found_page(req)
    member = req.user is not None and str(req.user.get("id")) in v.get("members", [])
    video = {
        "id": v["id"], "thread_id": str(v["thread_id"]), "deleted": int(v.get("deleted", 0)),
        "nicowari_id": v.get("nicowari_id", ""), "community_id": v.get("community_id", ""),
        "community_global_id": v.get("community_global_id", ""),
        "title": v["title"], "description": v["description"], "movie_type": v["type"],
        "length": int(v["length"]), "posted_at": v["first_retrieve"], "category": v.get("category", ""),
        "is_owner_thread": False, "is_mymemory": False, "is_monetized": False, "is_messenger": False,
        "is_r18": False, "is_community_video": bool(v.get("community")),
        "is_community_thread": bool(v.get("community")), "is_community_member": member,
        "thread_public": True, "is_channel": False, "is_related_video": False,
        "thumbnail": _thumbnail_url(v), "view_counter": int(v["view_counter"]),
        "mylist_counter": int(v["mylist_counter"]),
        "tags": [{"name": t["name"], "lock": bool(t.get("lock"))} for t in v.get("tags", [])],
    }
    return Response(200, '<html><head><title>%s</title></head><body>\n'
                         '<script type="text/javascript">\nvar Video = %s;\n</script>\n'
                         '<div id="flvplayer_container"></div>\n</body></html>\n'
                    % (html.escape(v["title"]), _json(video)))


@route(LOCALE_HOST, "GET", r"/api/getthumbinfo/([^/]+)$")
def getthumbinfo(req):
    v = site.find_video(req.match.group(1))
    head = '<?xml version="1.0" encoding="UTF-8"?>\n'
    if v is None or v.get("deleted") or v.get("community"):
        code, text = (("NOT_FOUND", "not found or invalid") if v is None else
                      ("DELETED", "deleted") if v.get("deleted") else ("COMMUNITY", "community"))
        return Response(200, head + '<nicovideo_thumb_response status="fail">\n<error>\n'
                                    '<code>%s</code>\n<description>%s</description>\n</error>\n'
                                    '</nicovideo_thumb_response>\n' % (code, text),
                        "text/xml; charset=utf-8")
    domain = DOMAINS.get(req.host.split(".")[0], "jp")
    count, last_res = site.last_comment(v)
    tags = "".join('<tag%s>%s</tag>\n' % (' lock="1"' if t.get("lock") else "", xml_escape(t["name"]))
                   for t in v.get("tags", []))
    fields = [
        ("video_id", v["id"]), ("title", v["title"]), ("description", v["description"]),
        ("thumbnail_url", _thumbnail_url(v)), ("first_retrieve", v["first_retrieve"]),
        ("length", _length_text(int(v["length"]), True)), ("movie_type", v["type"]),
        ("size_high", str(v.get("size", 0))), ("size_low", str(v.get("size", 0))),
        ("view_counter", str(v["view_counter"])), ("comment_num", str(count)),
        ("mylist_counter", str(v["mylist_counter"])),
        # The reply carries the last comment HTML-encoded inside the XML.
        ("last_res_body", html.escape(last_res)), ("watch_url", _watch_url(req, v)),
        ("thumb_type", "video"), ("embeddable", "1"), ("no_live_play", "0"),
    ]
    body = "".join("<%s>%s</%s>\n" % (n, xml_escape(val), n) for n, val in fields)
    return Response(200, head + '<nicovideo_thumb_response status="ok">\n<thumb>\n%s'
                                '<tags domain="%s">\n%s</tags>\n</thumb>\n</nicovideo_thumb_response>\n'
                    % (body, domain, tags), "text/xml; charset=utf-8")


@route(LOCALE_HOST, "GET", r"/thumb/([^/]+)$")
def thumb(req):
    # Also served for deleted videos: it is where their details are still shown.
    v = site.find_video(req.match.group(1))
    if v is None:
        return _not_found_page(req)
    e = html.escape
    count, last_res = site.last_comment(v)
    page = (
        '<html><head><title>%(title)s</title></head>\n<body>\n<div class="thumb_frm">\n'
        '<p><a href="%(watch)s" target="_blank"><img class="video_img" src="%(thumb)s" alt=""></a></p>\n'
        '<p><a href="%(watch)s" class="video" target="_blank">%(title)s</a></p>\n'
        '<p class="TXT10">再生：<strong>%(view)s</strong> コメント：<strong>%(res)s</strong>'
        ' マイリスト：<strong>%(mylist)s</strong></p>\n'
        '<p class="TXT10">再生時間：<strong>%(length)s</strong> 投稿日時：<strong>%(posted)s</strong></p>\n'
        '<p class="TXT10">%(description)s</p>\n'
        '<p class="video_res">%(res_body)s</p>\n'
        '</div>\n</body></html>\n') % {
        "title": e(v["title"]), "watch": e(_watch_url(req, v)), "thumb": e(_thumbnail_url(v)),
        "view": "{:,}".format(int(v["view_counter"])), "res": "{:,}".format(count),
        "mylist": "{:,}".format(int(v["mylist_counter"])), "length": _length_text(int(v["length"]), False),
        "posted": e(v["first_retrieve"]), "description": e(v["description"]), "res_body": e(last_res)}
    return Response(200, page)


@route(UAD_HOST, "GET", r"/sub/1\.0/UadVideoService/findAdsInfoJsonp$")
def find_ads(req):
    items = []
    for vid in [i for i in req.query.get("idvideos", "").split(",") if i]:
        v = site.find_video(vid)
        if v is None or any(item["idvideo"] == v["id"] for item in items):
            continue
        ads = v.get("ads", [])
        # One entry per video: the points of its ads added up, the first ad's catchphrase and
        # the highest level; adflg 0 when it has none.
        items.append({"idvideo": v["id"], "adflg": 1 if ads else 0,
                      "total": sum(int(a.get("point", 0)) for a in ads),
                      "comments": ads[0].get("catchphrase", "") if ads else "",
                      "level": max([int(a.get("level", 0)) for a in ads] or [0])})
    callback = req.query.get("callback", "callback")
    return Response(200, "%s(%s);" % (callback, _json(items)), "text/javascript; charset=utf-8")


@route(UAD_HOST, "GET", r"/sub/1\.0/UadVideoService/findSponsor$")
def find_sponsor(req):
    v = site.find_video(req.query.get("idvideo", ""))
    sponsors = list(v.get("sponsors", [])) if v else []
    try:
        limit = int(req.query.get("limit", "0"))
    except ValueError:
        limit = 0
    listed = [{"name": s.get("name", ""), "point": int(s.get("point", 0)),
               "catchphrase": s.get("catchphrase", ""), "count": int(s.get("count", 1)),
               "timestamp": int(s.get("timestamp", 0))} for s in sponsors[:max(limit, 0)]]
    return Response(200, _json({"total": len(sponsors), "sponsors": listed}),
                    "application/json; charset=utf-8")
