#!/bin/bash
# Builds the solution, starts the site's stand-in and the FTP server on 127.0.0.1, runs the tests
# under Mono and prints "N passed, N failed". Extra arguments go to xunit.console (e.g. -class X).
set -u
cd "$(dirname "$0")/.."
dotnet build WebServiceClient.slnx -nologo -v q || exit 1
bash stubs/start-site.sh start 8888 || exit 1
bash tests/ftp-server.sh start || exit 1
bash stubs/browser/build.sh tests/WebServiceClient.Tests/bin/Debug/net48 >/dev/null || exit 1
trap 'bash stubs/start-site.sh stop; bash tests/ftp-server.sh stop' EXIT
export http_proxy=http://127.0.0.1:8888 no_proxy=127.0.0.1,localhost MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
result=$(mktemp)
# The form beeps through ALSA, which has no card here: its complaints are left out.
xvfb-run -a mono "$runner" tests/WebServiceClient.Tests/bin/Debug/net48/WebServiceClient.Tests.dll -noshadow -xml "$result" "$@" 2> >(grep -v '^ALSA lib' >&2)
code=$?
passed=$(grep -o '<assembly [^>]*' "$result" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*' | head -1)
failed=$(grep -o '<assembly [^>]*' "$result" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*' | head -1)
echo "${passed:-0} passed, ${failed:-0} failed"
[ "$code" = 0 ] && [ "${failed:-1}" = 0 ]
