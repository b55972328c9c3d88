#!/bin/bash
# Stand-in for the browser (not part of the program): makes example cookie folders in the IE
# cookie text format that libbrowsercookie.so serves (records of name, value, host/path, flags,
# expiry low, expiry high, creation low, creation high, "*").
#   make-cookies.sh DIR   ->  DIR/live     the site's session cookie, valid for a year
#                             DIR/expired  the same cookie, expired a day ago
# The session value is the first of data.json's "sessions" (browser_session_1001).
set -eu
here="$(cd "$(dirname "$0")" && pwd)"
out="${1:?usage: make-cookies.sh DIR}"
data="$here/../nicosite/data.json"
value=browser_session_1001
if [ -f "$data" ]; then
	value=$(python3 -c 'import json,sys; print(json.load(open(sys.argv[1]))["sessions"][0]["value"])' "$data")
fi

# FILETIME (100 ns since 1601-01-01 UTC) of a unix time, as "low high".
filetime() {
	local v=$(( ($1 + 11644473600) * 10000000 ))
	echo "$(( v & 0xFFFFFFFF )) $(( (v >> 32) & 0xFFFFFFFF ))"
}

# cookie_file FILE EXPIRY_UNIXTIME
cookie_file() {
	local now expiry creation
	now=$(date +%s)
	read -r -a expiry <<< "$(filetime "$2")"
	read -r -a creation <<< "$(filetime "$now")"
	printf '%s\n' user_session "$value" "nicovideo.jp/" 9216 \
		"${expiry[0]}" "${expiry[1]}" "${creation[0]}" "${creation[1]}" '*' > "$1"
}

mkdir -p "$out/live" "$out/expired"
rm -f "$out"/live/*.txt "$out"/expired/*.txt
cookie_file "$out/live/user@nicovideo[1].txt" $(( $(date +%s) + 365 * 86400 ))
cookie_file "$out/expired/user@nicovideo[1].txt" $(( $(date +%s) - 86400 ))
echo "$out/live $out/expired"
