#!/usr/bin/env bash
# Starts the backend's stand-in (stubs/Server) on this machine, then the app through the host program
# (stubs/AndroidHost), which reads its commands from standard input. Arguments go to the host: the
# link the app is opened with, e.g. ./start.sh ncpparkpass://reset/<id>
set -euo pipefail
cd "$(dirname "$0")"
port="${NORROVIO_SERVER_PORT:-5080}"
export NORROVIO_SERVER_PORT="$port"
export NORROVIO_API_URL="http://127.0.0.1:$port/"
export NORROVIO_SERVER_DATA="${NORROVIO_SERVER_DATA:-$HOME/.norrovio/server}"
export NORROVIO_DATA_DIR="${NORROVIO_DATA_DIR:-$HOME/.norrovio/phone}"
dotnet build stubs/Server/Server.csproj -nologo -v q >/dev/null
dotnet build stubs/AndroidHost/AndroidHost.csproj -nologo -v q >/dev/null
dotnet run --no-build --project stubs/Server >"$NORROVIO_DATA_DIR.server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.2
done
mkdir -p "$NORROVIO_DATA_DIR"
root="$PWD"
cd "$NORROVIO_DATA_DIR"
dotnet run --no-build --project "$root/stubs/AndroidHost" -- "$@"
