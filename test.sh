#!/bin/bash
# Installs what is missing (Mono, Xvfb, the Node packages of the hosts), builds everything, starts
# the hosts on loopback, runs the tests under Mono and ends with one line "N passed, N failed".
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
# The "net" command of the service control manager stand-in, which the tray agent runs.
export PATH="$PWD/stubs/ServiceControl:$PATH"

if ! command -v mono-service >/dev/null || ! command -v mcs >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || ! command -v openssl >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth openssl >/dev/null
fi
(cd stubs && npm ci --no-audit --no-fund >/dev/null)

dotnet build BeldaRia.sln -nologo -v q -clp:ErrorsOnly
stubs/hosts.sh start
trap 'stubs/hosts.sh stop' EXIT

# The runner sits beside the tests, so the control panel finds its Instructions folder there.
cp "$HOME"/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.{console.exe,console.exe.config,runner.*.dll} tests/bin/
set +e
xvfb-run -a mono tests/bin/xunit.console.exe tests/bin/BeldaRia.Tests.dll -noshadow | tee tests/bin/results.txt
status=${PIPESTATUS[0]}
set -e
summary=$(grep -E 'Total: [0-9]+' tests/bin/results.txt | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
if [ -z "$total" ] || [ "$total" = 0 ]; then exit 1; fi
exit $status
