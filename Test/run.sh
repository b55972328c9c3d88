#!/bin/bash
# Starts Test.exe under Mono against the stand-ins in stubs/: the site (through http_proxy) and the
# browser's cookie store (BROWSER_COOKIE_DIR, default: a folder holding a live session cookie).
# Uses Xvfb when there is no display.
set -e
cd "$(dirname "$0")/.."
dotnet build WebServiceClient.slnx -nologo -v q
# Port 8889, so a test run's stand-in on 8888 is left alone.
bash stubs/start-site.sh start 8889
bash stubs/browser/build.sh Test/bin/Debug/net48 >/dev/null
if [ -z "${BROWSER_COOKIE_DIR:-}" ]; then
	bash stubs/browser/make-cookies.sh /tmp/browser-cookies >/dev/null
	export BROWSER_COOKIE_DIR=/tmp/browser-cookies/live
fi
export http_proxy=http://127.0.0.1:8889 MONO_IOMAP=all
# The stand-in is stopped when Test.exe ends.
trap 'bash stubs/start-site.sh stop 8889' EXIT
if [ -n "${DISPLAY:-}" ]; then
	mono Test/bin/Debug/net48/Test.exe
else
	xvfb-run -a mono Test/bin/Debug/net48/Test.exe
fi
