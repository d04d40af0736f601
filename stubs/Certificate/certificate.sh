#!/bin/bash
# Makes the sample Azure management certificate (serial 4BE1DA01, named in the sample account data)
# once, and puts it with its private key into Mono's LocalMachine\My store.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
work="$here/../../.hosts/certificate"
mkdir -p "$work"
if [ ! -f "$work/certificate.pfx" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 -set_serial 0x4BE1DA01 \
        -subj "/CN=BeldaRia Management Certificate" -keyout "$work/key.pem" -out "$work/certificate.pem" 2>"$work/openssl.log" \
        || { cat "$work/openssl.log" >&2; exit 1; }
    openssl pkcs12 -export -inkey "$work/key.pem" -in "$work/certificate.pem" -out "$work/certificate.pfx" -passout pass:beldaria \
        -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
fi
mcs -nologo -r:Mono.Security -out:"$work/InstallCertificate.exe" "$here/InstallCertificate.cs"
mono "$work/InstallCertificate.exe" "$work/certificate.pfx" beldaria
