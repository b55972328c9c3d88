#!/bin/bash
# Starts/stops the stand-in for the video site (stubs/nicosite/server.py), for tests and local runs only.
#   stubs/start-site.sh [PORT] [PIDFILE]       (re)start in the background (default 8888, /tmp/nicosite-PORT.pid),
#                                              log in /tmp/nicosite-PORT.log; waits until it answers
#   stubs/start-site.sh stop [PORT] [PIDFILE]  stop it
# Environment: NICOSITE_DATA (data.json to use), NICOSITE_LOG (log file).
# Clients then use http_proxy=http://127.0.0.1:PORT (Mono uses it for https too).
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
ACTION=start
if [ "$1" = stop ] || [ "$1" = start ]; then ACTION="$1"; shift; fi
PORT="${1:-8888}"
PIDFILE="${2:-/tmp/nicosite-$PORT.pid}"
LOG="${NICOSITE_LOG:-/tmp/nicosite-$PORT.log}"
DATA="${NICOSITE_DATA:-$HERE/nicosite/data.json}"

running() { [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; }

# 0 when the server answers a proxied GET of the top page.
answers() {
  python3 - "$PORT" <<'EOF'
import sys, urllib.request, urllib.error
opener = urllib.request.build_opener(urllib.request.ProxyHandler({"http": "http://127.0.0.1:%s" % sys.argv[1]}))
try:
    opener.open("http://www.nicovideo.jp/", timeout=2).read()
except urllib.error.HTTPError:
    pass
except Exception:
    sys.exit(1)
EOF
}

if [ "$ACTION" = stop ]; then
  if running; then
    PID="$(cat "$PIDFILE")"
    kill "$PID"
    for _ in $(seq 50); do kill -0 "$PID" 2>/dev/null || break; sleep 0.1; done
    echo "start-site: stopped $PID"
  fi
  rm -f "$PIDFILE"
  exit 0
fi

# A server left running from before is restarted, so the site state (sessions, posted comments) is fresh.
if running; then "$0" stop "$PORT" "$PIDFILE"; fi

bash "$HERE/nicosite/make-cert.sh"
python3 "$HERE/nicosite/server.py" --port "$PORT" --data "$DATA" >"$LOG" 2>&1 &
PID=$!
echo "$PID" > "$PIDFILE"
for _ in $(seq 100); do
  if grep -q "listening on" "$LOG" && answers; then
    echo "start-site: running (pid $PID, port $PORT, log $LOG)"
    exit 0
  fi
  if ! kill -0 "$PID" 2>/dev/null; then break; fi
  sleep 0.1
done
echo "start-site: server did not start; see $LOG" >&2
tail -n 20 "$LOG" >&2
kill "$PID" 2>/dev/null || true
rm -f "$PIDFILE"
exit 1
