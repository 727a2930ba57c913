#!/usr/bin/env bash
# Builds and starts the game: the web stand-in on loopback, then the example host reading
# commands from standard input (see example/Program.cs).
set -euo pipefail
cd "$(dirname "$0")/.."
PORT="${PORT:-8765}"
dotnet build example/Example.csproj -nologo -v q > /dev/null
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" > /dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT
for i in $(seq 50); do
  curl -s -o /dev/null "http://127.0.0.1:$PORT/" && break
  sleep 0.2
done
http_proxy="http://127.0.0.1:$PORT" dotnet example/bin/Debug/net10.0/Example.dll
