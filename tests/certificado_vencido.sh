#!/usr/bin/env bash
# Test data: puts into Mono's CurrentUser My store a signing certificate that expired on
# 2024-01-01 (no key), in place of the one an earlier run left. Prints its subject.
set -euo pipefail

sujeito="CERTIFICADO VENCIDO TESTE"
pasta=$(mktemp -d)
trap 'rm -rf "$pasta"' EXIT
cd "$pasta"

grep -lF "$sujeito" "$HOME/.config/.mono/certs/My/"*.cer 2>/dev/null | xargs -r rm -f || true

printf '%s\n' '[ ca ]' 'default_ca = padrao' '[ padrao ]' 'database = index.txt' 'serial = serial' 'new_certs_dir = .' \
    'default_md = sha256' 'policy = politica' 'x509_extensions = extensoes' '[ politica ]' 'commonName = supplied' \
    '[ extensoes ]' 'keyUsage = critical, digitalSignature' > ca.cnf
touch index.txt
echo 01 > serial
openssl req -new -newkey rsa:2048 -nodes -subj "/CN=$sujeito" -keyout chave.pem -out pedido.csr 2>/dev/null
openssl ca -batch -config ca.cnf -selfsign -keyfile chave.pem -in pedido.csr \
    -startdate 20230101000000Z -enddate 20240101000000Z -out certificado.pem 2>/dev/null
openssl x509 -in certificado.pem -outform DER -out certificado.cer
certmgr -add -c My certificado.cer >/dev/null
echo "CN=$sujeito"
