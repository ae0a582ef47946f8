#!/usr/bin/env bash
# Starts the game: the studio server stand-in on loopback, the game's web requests pointed at it through the standard
# http_proxy setting, then the host reading typed commands from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build host/Host.csproj -nologo -v q >&2
dotnet build stubs/StudioServer/StudioServer.csproj -nologo -v q >&2
dotnet stubs/StudioServer/bin/Debug/net10.0/StudioServer.dll --urls http://127.0.0.1:5080 >&2 &
server=$!
trap 'kill $server' EXIT
sleep 2
http_proxy=http://127.0.0.1:5080 dotnet host/bin/Debug/net10.0/Host.dll
