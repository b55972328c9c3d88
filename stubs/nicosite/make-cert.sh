#!/bin/bash
# Stand-in for the video site (*.nicovideo.jp), for tests and local runs only.
# Makes the certificates the stand-in server uses for CONNECT (TLS) and makes this machine trust them:
#   cert/ca.crt, cert/ca.key          a local test CA
#   cert/server.crt, cert/server.key  *.nicovideo.jp + nicovideo.jp (SAN), signed by the CA
# The CA goes to /usr/local/share/ca-certificates/ (update-ca-certificates) and to Mono's store
# (cert-sync, package ca-certificates-mono). Idempotent: existing valid files are kept.
#   stubs/nicosite/make-cert.sh [cert-dir]
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
DIR="${1:-$HERE/cert}"
SYS_CA=/usr/local/share/ca-certificates/nicosite-standin-ca.crt
mkdir -p "$DIR"
# Keep the folder out of git whatever its files are called.
[ -f "$DIR/.gitignore" ] || echo '*' > "$DIR/.gitignore"

SUDO=
if [ "$(id -u)" != 0 ]; then
  command -v sudo >/dev/null && SUDO=sudo
fi

# CA: made once, kept while it is valid for 30 more days. Each CA gets its own subject: Mono's store
# names a certificate by its subject hash and keeps an older one of the same name.
if ! openssl x509 -in "$DIR/ca.crt" -noout -checkend 2592000 >/dev/null 2>&1 || [ ! -f "$DIR/ca.key" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 \
    -keyout "$DIR/ca.key" -out "$DIR/ca.crt" -subj "/CN=Video site stand-in test CA $(openssl rand -hex 4)" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
  rm -f "$DIR/server.crt"
  echo "make-cert: made CA $DIR/ca.crt"
fi

# Server certificate: remade when missing, expiring or not signed by the CA above.
if ! openssl x509 -in "$DIR/server.crt" -noout -checkend 2592000 >/dev/null 2>&1 \
   || ! openssl verify -CAfile "$DIR/ca.crt" "$DIR/server.crt" >/dev/null 2>&1 || [ ! -f "$DIR/server.key" ]; then
  EXT="$(mktemp)"
  cat > "$EXT" <<'EOF'
basicConstraints=critical,CA:FALSE
keyUsage=critical,digitalSignature,keyEncipherment
extendedKeyUsage=serverAuth
subjectAltName=DNS:*.nicovideo.jp,DNS:nicovideo.jp
subjectKeyIdentifier=hash
authorityKeyIdentifier=keyid
EOF
  openssl req -newkey rsa:2048 -nodes -sha256 -keyout "$DIR/server.key" -out "$DIR/server.csr" \
    -subj "/CN=*.nicovideo.jp" 2>/dev/null
  openssl x509 -req -in "$DIR/server.csr" -CA "$DIR/ca.crt" -CAkey "$DIR/ca.key" \
    -set_serial "0x$(openssl rand -hex 16)" -days 825 -sha256 -extfile "$EXT" -out "$DIR/server.crt" 2>/dev/null
  rm -f "$EXT" "$DIR/server.csr"
  echo "make-cert: made server certificate $DIR/server.crt"
fi

# Trust: the system store when the installed CA differs, Mono's store whenever it lacks this CA.
if ! cmp -s "$DIR/ca.crt" "$SYS_CA"; then
  $SUDO cp "$DIR/ca.crt" "$SYS_CA"
  $SUDO update-ca-certificates >/dev/null
  echo "make-cert: CA installed in $SYS_CA"
fi
fingerprint() { openssl x509 -in "$1" -noout -fingerprint -sha256 2>/dev/null; }
MONO_CA="/usr/share/.mono/new-certs/Trust/$(openssl x509 -in "$DIR/ca.crt" -noout -hash).0"
if [ "$(fingerprint "$MONO_CA")" != "$(fingerprint "$DIR/ca.crt")" ]; then
  if command -v cert-sync >/dev/null; then
    $SUDO cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
    echo "make-cert: CA synced to Mono"
  else
    echo "make-cert: cert-sync not found (install ca-certificates-mono); Mono will not trust the CA" >&2
  fi
fi
