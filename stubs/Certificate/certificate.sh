#!/bin/bash
# Makes the sample Azure management certificate (serial 4BE1DA01, named in the sample account data)
# once, and puts it with its private key into Mono's LocalMachine\My store.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
work="$here/../../.hosts/certificate"
mkdir -p "$work"
mcs -nologo -r:Mono.Security -out:"$work/InstallCertificate.exe" "$here/InstallCertificate.cs"
# Mono's store hands out no private key with a part that starts with a zero byte: a certificate
# whose key it refuses is made again.
for attempt in 1 2 3 4 5; do
    if [ ! -f "$work/certificate.pfx" ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 -set_serial 0x4BE1DA01 \
            -subj "/CN=BeldaRia Management Certificate" -keyout "$work/key.pem" -out "$work/certificate.pem" 2>"$work/openssl.log" \
            || { cat "$work/openssl.log" >&2; exit 1; }
        openssl pkcs12 -export -inkey "$work/key.pem" -in "$work/certificate.pem" -out "$work/certificate.pfx" -passout pass:beldaria \
            -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
    fi
    mono "$work/InstallCertificate.exe" "$work/certificate.pfx" beldaria && exit 0
    rm -f "$work/certificate.pfx"
done
exit 1
