#!/bin/bash
# Stand-in for the browser (not part of the program): builds libbrowsercookie.so, the native
# library that answers the library's WinINet URL-cache calls from cookie files, next to this
# script. Extra arguments are folders to copy it into (e.g. a bin folder beside
# WebServiceClient.dll, where Mono also looks). Use: export LD_LIBRARY_PATH=<this folder> and
# BROWSER_COOKIE_DIR=<cookie folder> (see make-cookies.sh) before running under Mono.
set -eu
here="$(cd "$(dirname "$0")" && pwd)"
cc -shared -fPIC -O2 -Wall -o "$here/libbrowsercookie.so" "$here/browsercookie.c"
for dir in "$@"; do
	cp "$here/libbrowsercookie.so" "$dir/"
done
echo "$here/libbrowsercookie.so"
