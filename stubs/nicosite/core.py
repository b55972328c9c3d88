# Stand-in for the video site (*.nicovideo.jp), for tests and local runs only.
# Core of the stand-in: shared site state (with the comment threads), the route table, the
# Request/Response types and small helpers that the route modules (video.py, info.py, search.py,
# server.py's login) use.
# Python 3 standard library only.

import datetime
import json
import os
import re
import threading
import time
import urllib.parse

DEFAULT_DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json")
LOCALE_HOST = r"(www|tw|es|de)\.nicovideo\.jp"
COMMENT_SPACING = 3600


class Site:
    """Site state shared by all request threads; take `lock` before changing it."""

    def __init__(self):
        self.lock = threading.RLock()
        self.data = {}
        self.sessions = {}      # cookie value -> user dict (preset ones + login-created ones)
        self.threads = {}       # thread id -> list of chat dicts, in number order
        self.path = None

    def load(self, path=DEFAULT_DATA):
        with open(path, encoding="utf-8") as f:
            data = json.load(f)
        with self.lock:
            self.path = path
            self.data = data
            self.sessions = {}
            self.threads = {}
            now = time.time()
            for s in data.get("sessions", []):
                # A preset session marked expired (or past its "expires" unix time) is left out,
                # so its cookie means "not logged in".
                if s.get("expired") or s.get("expires", now + 1) <= now:
                    continue
                user = self.find_user(s["user"])
                if user is not None:
                    self.sessions[s["value"]] = user

    def find_video(self, video_id):
        """The video dict whose "id" or "thread_id" is video_id, or None."""
        video_id = str(video_id)
        with self.lock:
            for v in self.data.get("videos", []):
                if v.get("id") == video_id or str(v.get("thread_id")) == video_id:
                    return v
        return None

    def find_user(self, user_id):
        user_id = str(user_id)
        with self.lock:
            for u in self.data.get("users", []):
                if str(u.get("id")) == user_id:
                    return u
        return None

    def comments(self, v):
        """The comment list of video v, in number order; change it only with `lock` held.
        Made on first use: "comments" of them, no 1..N, posted every COMMENT_SPACING s from
        first_retrieve, text "テストコメント <no>"; posted comments are appended."""
        tid = str(v["thread_id"])
        with self.lock:
            if tid not in self.threads:
                first = unix_time(v["first_retrieve"])
                length = max(int(v.get("length", 1)), 1)
                self.threads[tid] = [
                    {"no": n, "vpos": (n * 737) % (length * 100), "date": first + n * COMMENT_SPACING,
                     "mail": "184" if n % 3 == 0 else "", "user_id": "user%03d" % (n % 37),
                     "premium": n % 5 == 0, "text": "テストコメント %d" % n}
                    for n in range(1, int(v.get("comments", 0)) + 1)]
            return self.threads[tid]

    def last_comment(self, v):
        """(number of comments, text of the newest or "") of video v."""
        with self.lock:
            chats = self.comments(v)
            return len(chats), chats[-1]["text"] if chats else ""

    def session_user(self, value):
        """The user of a user_session cookie value, or None when unknown/expired."""
        if not value:
            return None
        with self.lock:
            return self.sessions.get(value)


def unix_time(iso):
    """Unix time of an ISO 8601 date with offset, e.g. "2007-03-06T00:33:00+09:00"."""
    return int(datetime.datetime.fromisoformat(iso).timestamp())


def number_id(video_id):
    """The number of a video id ("sm9" -> "9"), or the id when it has no digits."""
    return "".join(c for c in video_id if c.isdigit()) or video_id


def thumbnail_url(v):
    return "http://tn-skr.smilevideo.jp/smile?i=%s" % number_id(v["id"])


def length_text(seconds, hours=False):
    """m:ss, or h:mm:ss from an hour on when hours is set (getthumbinfo)."""
    if hours and seconds >= 3600:
        return "%d:%02d:%02d" % (seconds // 3600, seconds // 60 % 60, seconds % 60)
    return "%d:%02d" % (seconds // 60, seconds % 60)


site = Site()
site.load()

# (host regex, method, path regex, handler), in registration order; the first match wins.
ROUTES = []


def route(host_regex, method, path_regex):
    """Decorator: handler(req) -> Response for requests to host (full match, case-insensitive),
    method ("GET", "POST", ...) and path (re.match against the path without the query string)."""
    host_re = re.compile(host_regex, re.IGNORECASE)
    path_re = re.compile(path_regex)

    def register(func):
        ROUTES.append((host_re, method.upper(), path_re, func))
        return func
    return register


def find_route(host, method, path):
    """(handler, match) for a request, (None, None) when nothing matches."""
    for host_re, m, path_re, func in ROUTES:
        if m == method and host_re.fullmatch(host):
            match = path_re.match(path)
            if match:
                return func, match
    return None, None


def host_known(host):
    return host == "nicovideo.jp" or host.endswith(".nicovideo.jp") or \
        any(host_re.fullmatch(host) for host_re, _, _, _ in ROUTES)


def parse_cookies(header):
    cookies = {}
    for part in (header or "").split(";"):
        if "=" in part:
            name, value = part.split("=", 1)
            cookies.setdefault(name.strip(), value.strip())
    return cookies


class Request:
    """One HTTP request. A handler may set `user` (e.g. on login); the x-niconico-* headers
    of the response follow the value it has after the handler returns."""

    def __init__(self, method, scheme, host, target, headers, body):
        url = urllib.parse.urlsplit(target)
        self.method = method
        self.scheme = scheme                   # "http", or "https" inside a CONNECT tunnel
        self.host = host.lower()
        self.path = url.path or "/"
        self.query_string = url.query
        self.query = {k: v[0] for k, v in
                      urllib.parse.parse_qs(url.query, keep_blank_values=True).items()}
        self.headers = headers                 # lower-case names
        self.cookies = parse_cookies(headers.get("cookie"))
        self.body = body
        self.form = {}
        ctype = headers.get("content-type", "")
        if body and (not ctype or ctype.lower().startswith("application/x-www-form-urlencoded")):
            try:
                self.form = {k: v[0] for k, v in urllib.parse.parse_qs(
                    body.decode("utf-8"), keep_blank_values=True).items()}
            except UnicodeDecodeError:
                pass
        self.match = None
        self.user = site.session_user(self.cookies.get("user_session"))

    @property
    def url(self):
        return "%s://%s%s%s" % (self.scheme, self.host, self.path,
                                "?" + self.query_string if self.query_string else "")


class Response:
    def __init__(self, status=200, body=b"", content_type="text/html; charset=utf-8", headers=None):
        self.status = status
        self.body = body.encode("utf-8") if isinstance(body, str) else bytes(body)
        self.content_type = content_type
        self.headers = list(headers or [])
        self.pace = 0.0     # seconds between 16 KB pieces of the body, like a slow line (0: at once)


def text_response(body):
    """200 with a text/plain body."""
    return Response(200, body, "text/plain; charset=utf-8")


_RANGE_RE = re.compile(r"bytes=(\d+)-(\d*)$")


def file_response(req, data, content_type):
    """200 with the whole data, or 206 for a Range "bytes=N-" (or N-M), 416 past the end."""
    size = len(data)
    m = _RANGE_RE.match(req.headers.get("range", "").strip())
    if not m:
        return Response(200, data, content_type, [("Accept-Ranges", "bytes")])
    start = int(m.group(1))
    end = int(m.group(2)) if m.group(2) else size - 1
    if start >= size:
        return Response(416, b"", content_type, [("Content-Range", "bytes */%d" % size)])
    end = min(end, size - 1)
    if end < start:
        return Response(416, b"", content_type, [("Content-Range", "bytes */%d" % size)])
    return Response(206, data[start:end + 1], content_type,
                    [("Accept-Ranges", "bytes"), ("Content-Range", "bytes %d-%d/%d" % (start, end, size))])
