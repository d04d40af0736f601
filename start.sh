#!/bin/bash
# Builds everything, starts the hosts, then runs the launcher, which looks for an update of the
# control panel and starts the tray agent and the control panel. Without a display it starts Xvfb
# on :99. Run ./test.sh once first: it installs Mono, Xvfb and the Node packages.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
# The "net" command of the service control manager stand-in, which the tray agent runs.
export PATH="$PWD/stubs/ServiceControl:$PATH"
dotnet build BeldaRia.sln -nologo -v q -clp:ErrorsOnly
stubs/hosts.sh start
if [ -z "$DISPLAY" ]; then
    (Xvfb :99 -screen 0 1400x900x24 >/dev/null 2>&1 &)
    export DISPLAY=:99
    sleep 1
fi
cd bin && mono BeldaRia.ControlPanel.Win.Launcher.exe
