#!/bin/bash
# Local FTP server for the tests: vsftpd (Debian package) on 127.0.0.1:2121, anonymous login,
# files hello.txt and data.bin in the root (read-only: vsftpd refuses a writable anonymous root)
# and a directory pub/ with upload and append rights; passive ports 40000-40100 on loopback. The tests read the URL from FTP_TEST_URL (default ftp://127.0.0.1:2121/).
#   bash tests/ftp-server.sh start   # (re)creates the root dir and starts vsftpd in the background
#   bash tests/ftp-server.sh stop
# Needs root (vsftpd switches to the "ftp" user for anonymous sessions).
set -e
PORT="${FTP_TEST_PORT:-2121}"
BASE="${FTP_TEST_DIR:-/tmp/ftp-test}"
ROOT="$BASE/root"
CONF="$BASE/vsftpd.conf"
PIDFILE="$BASE/vsftpd.pid"

stop() {
	if [ -f "$PIDFILE" ]; then
		PID="$(cat "$PIDFILE")"
		kill "$PID" 2>/dev/null || true
		# Wait until it has left the port, so a restart does not race it.
		for _ in $(seq 50); do kill -0 "$PID" 2>/dev/null || break; sleep 0.1; done
		rm -f "$PIDFILE"
	fi
}

start() {
	stop
	rm -rf "$ROOT"
	mkdir -p "$ROOT" /var/run/vsftpd/empty
	# Fixed contents the listing and download tests expect.
	printf 'hello ftp\n' > "$ROOT/hello.txt"
	head -c 100000 /dev/urandom > "$ROOT/data.bin"
	mkdir -p "$ROOT/pub"
	chown root:root "$ROOT"
	chown ftp:ftp "$ROOT/pub"
	chmod 755 "$ROOT" "$ROOT/pub"
	chmod 644 "$ROOT/hello.txt" "$ROOT/data.bin"
	cat > "$CONF" <<CONF
listen=YES
listen_ipv6=NO
listen_address=127.0.0.1
listen_port=$PORT
background=NO
anonymous_enable=YES
local_enable=NO
no_anon_password=YES
anon_root=$ROOT
write_enable=YES
anon_upload_enable=YES
anon_mkdir_write_enable=YES
anon_other_write_enable=YES
anon_umask=022
pasv_enable=YES
pasv_address=127.0.0.1
pasv_min_port=40000
pasv_max_port=40100
port_enable=YES
connect_from_port_20=NO
seccomp_sandbox=NO
secure_chroot_dir=/var/run/vsftpd/empty
xferlog_enable=NO
dirmessage_enable=NO
use_localtime=NO
max_per_ip=0
CONF
	/usr/sbin/vsftpd "$CONF" > "$BASE/vsftpd.log" 2>&1 &
	echo $! > "$PIDFILE"
	# Wait until the port answers.
	for i in $(seq 1 50); do
		if (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; then
			echo "vsftpd listening on ftp://127.0.0.1:$PORT/ (root $ROOT, pid $(cat "$PIDFILE"))"
			return 0
		fi
		sleep 0.1
	done
	echo "vsftpd did not start; see $BASE/vsftpd.log" >&2
	cat "$BASE/vsftpd.log" >&2 || true
	return 1
}

case "$1" in
	start) start ;;
	stop) stop ;;
	*) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
