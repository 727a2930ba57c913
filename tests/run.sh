#!/usr/bin/env bash
# Builds everything, starts the web stand-in on loopback and runs the tests through it
# (the game's URLs reach it by the http_proxy setting).
set -euo pipefail
cd "$(dirname "$0")/.."
PORT="${PORT:-8765}"
dotnet build Game.sln -c Release -nologo -v q
dotnet stubs/GameServer/bin/Release/net10.0/GameServer.dll "$PORT" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT
for i in $(seq 50); do
  curl -s -o /dev/null "http://127.0.0.1:$PORT/" && break
  sleep 0.2
done
http_proxy="http://127.0.0.1:$PORT" dotnet test tests/Tests.csproj -c Release --no-build -nologo "$@"
