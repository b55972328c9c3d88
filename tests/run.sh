#!/bin/bash
# Builds the solution, starts the site's stand-in and the FTP server on 127.0.0.1, runs the tests
# under Mono and prints "N passed, N failed". Extra arguments go to xunit.console (e.g. -class X).
# SITE_PORT, FTP_TEST_PORT and FTP_TEST_DIR (with FTP_TEST_URL) move the servers, so runs can overlap.
set -u
cd "$(dirname "$0")/.."
fail() { echo "$1" >&2; echo "0 passed, 1 failed"; exit 1; }
dotnet build WebServiceClient.slnx -nologo -v q || fail "build failed"
port="${SITE_PORT:-8888}"
trap 'bash stubs/start-site.sh stop "$port" >/dev/null; bash tests/ftp-server.sh stop >/dev/null' EXIT
bash stubs/start-site.sh start "$port" || fail "the site's stand-in did not start"
bash tests/ftp-server.sh start || fail "the FTP server did not start"
bash stubs/browser/build.sh tests/WebServiceClient.Tests/bin/Debug/net48 >/dev/null || fail "the browser's stand-in did not build"
# A request run without a synchronization context holds its pool thread until its completion,
# posted to the same pool, has run (AsyncWebRequest.BeginThread); tests run many such requests,
# so the pool starts with more threads than Mono's one per CPU.
export MONO_THREADS_PER_CPU=16
# The site is in Japan: dates are read in its time zone, where local and UTC differ.
export http_proxy=http://127.0.0.1:$port no_proxy=127.0.0.1,localhost MONO_IOMAP=all TZ=Asia/Tokyo
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
result=$(mktemp)
errors=$(mktemp)
xvfb-run -a mono "$runner" tests/WebServiceClient.Tests/bin/Debug/net48/WebServiceClient.Tests.dll -noshadow -xml "$result" "$@" 2>"$errors"
code=$?
# The form beeps through ALSA, which has no sound card here: its complaints are left out.
grep -v 'ALSA lib' "$errors" >&2
passed=$(grep -o '<assembly [^>]*' "$result" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*' | head -1)
failed=$(grep -o '<assembly [^>]*' "$result" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*' | head -1)
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$code" = 0 ] && [ "${failed:-1}" = 0 ]
