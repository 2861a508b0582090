#!/usr/bin/env bash
# Builds everything, starts the PlayFab stand-in on this machine and runs every test against it.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/PlayFab/PlayFab.csproj -v q -nologo
port=5055
dotnet stubs/PlayFab/bin/Debug/net10.0/PlayFab.dll $port > /tmp/playfab.log 2>&1 &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do grep -q listening /tmp/playfab.log && break; sleep 0.2; done
export GAME_SERVER_URL=http://127.0.0.1:$port
dotnet test tests/Tests.csproj -nologo "$@"
