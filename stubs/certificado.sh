#!/usr/bin/env bash
# Stand-in for the user's A1 certificate in Windows' certificate store: makes a self-signed
# signing certificate with openssl and puts it, with its key, into Mono's CurrentUser My store.
# Run again, it leaves one such certificate. Prints the subject as X509Certificate2.Subject gives it.
set -euo pipefail

sujeito="/C=BR/O=SINCRONIZADOR TESTE/CN=EMPRESA TESTE LTDA:00000000000191"
senha="teste"
pasta=$(mktemp -d)
trap 'rm -rf "$pasta"' EXIT
loja="$HOME/.config/.mono/certs/My"

# The earlier certificate with this subject leaves the store.
if [ -d "$loja" ]; then
    for arquivo in "$loja"/*.cer; do
        [ -e "$arquivo" ] || continue
        if openssl x509 -inform DER -in "$arquivo" -noout -subject -nameopt compat 2>/dev/null | grep -qF "subject=$sujeito"; then
            rm -f "$arquivo"
        fi
    done
fi

openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "$sujeito" \
    -addext "keyUsage=critical,digitalSignature" \
    -keyout "$pasta/chave.pem" -out "$pasta/certificado.pem" 2>/dev/null
openssl x509 -in "$pasta/certificado.pem" -outform DER -out "$pasta/certificado.cer"
openssl pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 \
    -inkey "$pasta/chave.pem" -in "$pasta/certificado.pem" -out "$pasta/certificado.pfx" -passout "pass:$senha"

certmgr -add -c My "$pasta/certificado.cer" >/dev/null
certmgr -importKey -c -p "$senha" My "$pasta/certificado.pfx" >/dev/null

# The settings form opens the store as "MY": Windows ignores the case, Linux does not.
ln -sfn My "$HOME/.config/.mono/certs/MY"

openssl x509 -in "$pasta/certificado.pem" -noout -subject -nameopt RFC2253,sep_comma_plus_space | sed 's/^subject=//'
