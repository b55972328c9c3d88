#!/usr/bin/env python3
# Stand-in for the video site (*.nicovideo.jp), for tests and local runs only.
# An HTTP proxy on 127.0.0.1 that answers requests for the site's hosts itself (it never forwards
# anything): absolute-form "GET http://www.nicovideo.jp/... HTTP/1.1" and "CONNECT host:443"
# (TLS ended here with the certificate made by make-cert.sh). Also serves the login and the top page.
#   python3 stubs/nicosite/server.py --port 8888 [--data stubs/nicosite/data.json]
# Python 3 standard library only.

import argparse
import html
import importlib
import os
import secrets
import socketserver
import ssl
import sys
import time
import traceback
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

sys.dont_write_bytecode = True    # no __pycache__ in the repo
sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
from core import site, route, Request, Response, find_route, host_known  # noqa: E402

HERE = os.path.dirname(os.path.abspath(__file__))
SESSION_COOKIE = "user_session=%s; Domain=.nicovideo.jp; Path=/"
EXPIRED_COOKIE = "user_session=deleted; Domain=.nicovideo.jp; Path=/; Expires=Thu, 01 Jan 1970 00:00:01 GMT"
TOP_PAGE = "http://www.nicovideo.jp/"
LOGIN_FAILED = "https://secure.nicovideo.jp/secure/login_form?message=cant_login"

#############################################################################
# Login and top page


@route(r"secure\.nicovideo\.jp", "POST", r"/secure/login$")
def login(req):
    mail, password = req.form.get("mail", ""), req.form.get("password", "")
    with site.lock:
        user = next((u for u in site.data.get("users", [])
                     if u.get("mail") == mail and u.get("password") == password), None)
        if user is None:
            # Failed: back to the login form, and the session cookie the client had is dropped.
            req.user = None
            return Response(302, "", headers=[("Location", LOGIN_FAILED), ("Set-Cookie", EXPIRED_COOKIE)])
        value = "user_session_%s_%s" % (user["id"], secrets.token_hex(16))
        site.sessions[value] = user
    req.user = user
    return Response(302, "", headers=[("Location", TOP_PAGE), ("Set-Cookie", SESSION_COOKIE % value)])


@route(r"secure\.nicovideo\.jp", "GET", r"/secure/login_form$")
def login_form(req):
    message = "<p>ログインできませんでした。</p>" if req.query.get("message") == "cant_login" else ""
    return Response(200, "<html><head><title>ログイン</title></head><body>%s"
                         '<form method="post" action="https://secure.nicovideo.jp/secure/login?site=niconico">'
                         '<input name="mail"><input name="password" type="password"></form></body></html>' % message)


@route(r"(www|tw|es|de)\.nicovideo\.jp", "GET", r"/$")
def top_page(req):
    if req.user:
        who = "ようこそ %s さん" % html.escape(req.user.get("nickname", ""))
    else:
        who = '<a href="https://secure.nicovideo.jp/secure/login_form">ログイン</a>'
    return Response(200, "<html><head><title>トップページ</title></head><body><p>%s</p></body></html>" % who)

#############################################################################
# Proxy server


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    timeout = 120                  # idle keep-alive connections are closed after this
    tls_context = None             # set in main() when the certificate exists
    tunnel_host = None             # host of the CONNECT target once the socket is TLS

    def log_request(self, code="-", size="-"):
        pass

    def log_message(self, format, *args):
        sys.stderr.write("nicosite: %s\n" % (format % args))

    def do_CONNECT(self):
        host, _, port = self.path.rpartition(":")
        host = host.strip("[]").lower()
        if not host_known(host) or self.tls_context is None or self.tunnel_host:
            self.send_plain(502, "Bad Gateway: %s" % self.path)
            self.close_connection = True
            return
        self.send_response(200, "Connection established")
        self.end_headers()
        self.wfile.flush()
        try:
            tls = self.tls_context.wrap_socket(self.connection, server_side=True)
        except (ssl.SSLError, OSError) as e:
            self.log_message("TLS handshake for %s failed: %s", self.path, e)
            self.close_connection = True
            return
        self.connection = tls
        self.rfile = tls.makefile("rb", self.rbufsize)
        self.wfile = socketserver._SocketWriter(tls)
        self.tunnel_host = host
        self.close_connection = False   # go on reading the requests inside the tunnel

    def finish(self):
        try:
            super().finish()
        finally:
            if self.tunnel_host:
                try:
                    self.connection.close()
                except OSError:
                    pass

    def do_GET(self):
        self.dispatch()

    do_POST = do_HEAD = do_PUT = do_DELETE = do_OPTIONS = do_GET

    def read_body(self):
        if "chunked" in self.headers.get("Transfer-Encoding", "").lower():
            body = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if size == 0:
                    while self.rfile.readline() not in (b"\r\n", b"\n", b""):
                        pass
                    return body
                body += self.rfile.read(size)
                self.rfile.readline()
        length = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(length) if length > 0 else b""

    def dispatch(self):
        body = self.read_body()
        headers = {k.lower(): v for k, v in self.headers.items()}
        target = self.path
        if target.lower().startswith(("http://", "https://")):
            url = urllib.parse.urlsplit(target)
            scheme, host = url.scheme.lower(), url.hostname or ""
            target = urllib.parse.urlunsplit(("", "", url.path or "/", url.query, ""))
        else:
            scheme = "https" if self.tunnel_host else "http"
            host = urllib.parse.urlsplit("//" + headers.get("host", "")).hostname or self.tunnel_host or ""
        req = Request(self.command, scheme, host, target, headers, body)
        if not host_known(req.host):
            res = Response(502, "Bad Gateway: unknown host %s" % req.host, "text/plain; charset=utf-8")
        else:
            func, match = find_route(req.host, req.method, req.path)
            if func is None and req.method == "HEAD":
                func, match = find_route(req.host, "GET", req.path)
            if func is None:
                res = Response(404, "Not Found: %s" % req.url, "text/plain; charset=utf-8")
            else:
                req.match = match
                try:
                    res = func(req)
                except Exception:
                    traceback.print_exc()
                    res = Response(500, "Internal Server Error", "text/plain; charset=utf-8")
        self.send(req, res)
        self.log_message("%s %s -> %d (%d bytes)", req.method, req.url, res.status, len(res.body))

    def send(self, req, res):
        self.send_response(res.status)
        if res.content_type:
            self.send_header("Content-Type", res.content_type)
        for name, value in res.headers:
            if name.lower() != "content-length":
                self.send_header(name, value)
        self.send_header("Content-Length", str(len(res.body)))
        if self.close_connection:
            self.send_header("Connection", "close")
        self.send_header("x-niconico-authflag", "1" if req.user else "0")
        if req.user:
            self.send_header("x-niconico-id", str(req.user.get("id")))
        self.end_headers()
        if req.method != "HEAD" and res.status not in (204, 304):
            step = 16384 if res.pace else max(len(res.body), 1)
            for i in range(0, len(res.body), step):
                if i:
                    time.sleep(res.pace)
                self.wfile.write(res.body[i:i + step])
        self.wfile.flush()

    def send_plain(self, status, text):
        body = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.send_header("x-niconico-authflag", "0")
        self.end_headers()
        self.wfile.write(body)
        self.wfile.flush()


class Server(ThreadingHTTPServer):
    daemon_threads = True
    allow_reuse_address = True

    def handle_error(self, request, client_address):
        # A client that goes away (e.g. a cancelled download) is no error of the stand-in.
        if isinstance(sys.exc_info()[1], (ConnectionError, ssl.SSLError, TimeoutError)):
            sys.stderr.write("nicosite: client %s:%d went away: %s\n" % (client_address + (sys.exc_info()[1],)))
        else:
            super().handle_error(request, client_address)


def load_modules():
    for name in ("video", "info", "search"):
        try:
            importlib.import_module(name)
        except ImportError as e:
            if e.name != name:
                raise
            sys.stderr.write("nicosite: module %s.py not found, skipped\n" % name)


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the video site (an HTTP proxy on 127.0.0.1).")
    parser.add_argument("--port", type=int, default=8888)
    parser.add_argument("--data", default=os.path.join(HERE, "data.json"))
    parser.add_argument("--cert-dir", default=os.path.join(HERE, "cert"))
    args = parser.parse_args()

    site.load(os.path.abspath(args.data))
    load_modules()

    crt, key = os.path.join(args.cert_dir, "server.crt"), os.path.join(args.cert_dir, "server.key")
    if os.path.exists(crt) and os.path.exists(key):
        ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        ctx.load_cert_chain(crt, key)
        Handler.tls_context = ctx
    else:
        sys.stderr.write("nicosite: no certificate in %s (run make-cert.sh); CONNECT gets 502\n" % args.cert_dir)

    server = Server(("127.0.0.1", args.port), Handler)
    sys.stderr.write("nicosite: listening on 127.0.0.1:%d\n" % args.port)
    sys.stderr.flush()
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        server.server_close()


if __name__ == "__main__":
    main()
