#!/bin/bash
# Stand-in for the browser (not part of the program): builds libbrowsercookie.so, the native
# library that answers the library's WinINet URL-cache calls from cookie files, next to this
# script. Extra arguments are folders to copy it into (e.g. a bin folder beside
# WebServiceClient.dll, where Mono also looks). Use: export LD_LIBRARY_PATH=<this folder> and
# BROWSER_COOKIE_DIR=<cookie folder> (see make-cookies.sh) before running under Mono.
set -eu
here="$(cd "$(dirname "$0")" && pwd)"
# install SOURCE DIR: replaces DIR/libbrowsercookie.so by a rename, never in place, so a process
# that has the old one loaded keeps running.
install() {
	if ! cmp -s "$1" "$2/libbrowsercookie.so"; then
		cp "$1" "$2/.libbrowsercookie.so.$$"
		mv -f "$2/.libbrowsercookie.so.$$" "$2/libbrowsercookie.so"
	fi
}
tmp="$(mktemp "${TMPDIR:-/tmp}/libbrowsercookie.XXXXXX")"
trap 'rm -f "$tmp"' EXIT
cc -shared -fPIC -O2 -Wall -o "$tmp" "$here/browsercookie.c"
install "$tmp" "$here"
for dir in "$@"; do
	install "$tmp" "$dir"
done
echo "$here/libbrowsercookie.so"
