#!/usr/bin/env bash
# The one test command: starts the NTP server (chrony), builds everything and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
command -v chronyd >/dev/null || (apt-get update && apt-get install -y chrony)
# Started unless something serves 127.0.0.1:123 already. Not pgrep: a killed chronyd can linger as a zombie that pgrep
# finds, and whose pid in the old pidfile stops a new chronyd.
grep -q '0100007F:007B ' /proc/net/udp || { rm -f /tmp/chronyd-play.pid; chronyd -x -f "$PWD/stubs/chrony.conf"; }
for i in 1 2 3 4 5; do grep -q '0100007F:007B ' /proc/net/udp && break; sleep 1; done
dotnet build play -nologo -v q
dotnet build stubs/RankingServer -nologo -v q
dotnet test tests -nologo -v q --logger "console;verbosity=normal"
