#!/usr/bin/env bash
# Starts the stand-in GameServer and the Player together, with the client's web hosts reached
# through GameServer's web part (http_proxy) and the lobby address pointed at this machine
# (LOBBY_SERVER_IP). Typed commands go to the Player; GameServer stops when the Player does. A
# GameServer that is running already (started on its own) is used instead, with its accounts.
set -e
cd "$(dirname "$0")"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q </dev/null >/dev/null   # the builds leave the typed commands to the Player
dotnet build stubs/Player/Player.csproj -nologo -v q </dev/null >/dev/null
WEB_PORT=${WEB_PORT:-18080}
if ! (exec 3<>/dev/tcp/127.0.0.1/$WEB_PORT) 2>/dev/null; then
    WEB_PORT=$WEB_PORT dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
    server=$!
    trap 'kill $server 2>/dev/null' EXIT
    sleep 1
fi
http_proxy=http://127.0.0.1:$WEB_PORT LOBBY_SERVER_IP=127.0.0.1 dotnet stubs/Player/bin/Debug/net10.0/Player.dll
