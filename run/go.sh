#!/bin/bash
# GameServer once, then Player A and, 15 s later, Player B, in this network namespace
cd /work/wt-pk
dotnet build stubs/Player/Player.csproj -nologo -v q >/dev/null; dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >/dev/null
ip link set lo up
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll > run/srv.txt 2>&1 &
SRV=$!
sleep 2
(PLAYER_DATA=$(mktemp -d) ./start.sh < run/A.cmds > run/A.txt 2>&1) &
APID=$!
sleep 15
PLAYER_DATA=$(mktemp -d) ./start.sh < run/B.cmds > run/B.txt 2>&1
wait $APID
kill $SRV
