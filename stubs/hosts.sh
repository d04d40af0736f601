#!/bin/bash
# Starts (or stops) the hosts the programs talk to, all on loopback, with the sample data (copied
# into .hosts/ on each start): Azurite for Azure Storage, the Service Management stand-in on
# port 10010 and the control panel service stand-in on port 10020. It also puts the sample
# management certificate into Mono's store and registers the monitor service with the service
# control manager stand-in. The stand-ins must be built first (dotnet build BeldaRia.sln).
# Usage: stubs/hosts.sh start|stop
set -e
trap 'echo "hosts: \"$BASH_COMMAND\" failed (line $LINENO); logs in .hosts/" >&2' ERR
here="$(cd "$(dirname "$0")" && pwd)"
state="$here/../.hosts"
# The storage accounts: the sample customer's (its name and key as the Service Management stand-in
# hands them out) and the control panel service's own.
export AZURITE_ACCOUNTS="beldariastore:QmVsZGFSaWEgc2FtcGxlIHN0b3JhZ2UgYWNjb3VudCBrZXksIHNlcnZlZCBieSBBenVyaXRlIG9uIGxvb3BiYWNrLg==;beldariaservice:QmVsZGFSaWEgc2VydmljZSBzdG9yYWdlIGtleSwgc2VydmVkIGJ5IEF6dXJpdGUu"

wait_port() {
    for i in $(seq 1 120); do
        if (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; then return 0; fi
        sleep 0.5
    done
    echo "hosts: nothing answers on port $1" >&2
    return 1
}

stop() {
    if [ -d "$state" ]; then
        for file in "$state"/*.pid; do
            [ -f "$file" ] || continue
            pid=$(cat "$file")
            kill "$pid" 2>/dev/null || true
            # Azurite sometimes lets a first TERM pass; it is asked again, then made to stop.
            for i in $(seq 1 20); do
                kill -0 "$pid" 2>/dev/null || break
                [ "$i" = 10 ] && kill "$pid" 2>/dev/null
                sleep 0.5
            done
            kill -9 "$pid" 2>/dev/null || true
            rm -f "$file"
        done
    fi
}

case "$1" in
    start)
        stop
        rm -rf "$state/azurite" && mkdir -p "$state/azurite"
        [ -x "$here/node_modules/.bin/azurite" ] || (cd "$here" && npm ci --no-audit --no-fund >/dev/null)
        "$here/node_modules/.bin/azurite" --silent --skipApiVersionCheck --loose --location "$state/azurite" \
            --blobHost 127.0.0.1 --queueHost 127.0.0.1 --tableHost 127.0.0.1 > "$state/azurite.log" 2>&1 &
        echo $! > "$state/azurite.pid"
        wait_port 10000; wait_port 10001; wait_port 10002
        "$here/Certificate/certificate.sh"
        # The monitor service in the service control manager stand-in's list, as MonitorServiceInstaller
        # registers it (automatic), run by mono-service from bin/.
        bin="$(cd "$here/../bin" && pwd)"
        IMAGE_PATH="mono-service -d:$bin -l:/tmp/beldaria-monitor.lock $bin/BeldaRia.Monitor.exe" csharp -e '
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\BeldaRia Monitor Service")) {
                key.SetValue("ImagePath", Environment.GetEnvironmentVariable("IMAGE_PATH")); key.SetValue("Start", 2); }'
        cp "$here/data/ServiceManagement.xml" "$state/ServiceManagement.xml"
        mono "$here/../bin/ServiceManagementStandIn.exe" http://127.0.0.1:10010/ "$state/ServiceManagement.xml" > "$state/servicemanagement.log" 2>&1 &
        echo $! > "$state/servicemanagement.pid"
        wait_port 10010
        rm -rf "$state/ControlPanel" && cp -r "$here/data/ControlPanel" "$state/ControlPanel"
        mono "$here/../bin/ControlPanelServiceStandIn.exe" http://127.0.0.1:10020/ControlPanelRepository "$state/ControlPanel" > "$state/controlpanel.log" 2>&1 &
        echo $! > "$state/controlpanel.pid"
        wait_port 10020
        ;;
    stop)
        stop
        ;;
    *)
        echo "usage: $0 start|stop" >&2
        exit 2
        ;;
esac
