#!/bin/sh
# Starts the game: builds the tables for the CDN stand-in and the table samples, starts the game server stand-in,
# then runs the player from the first scene on the commands typed (or on the file given as argument), and stops the
# server at the end.
# The server's log goes to the file named by SERVER_LOG (default: a temporary file).
cd "$(dirname "$0")" || exit 1
quiet() { OUT=$("$@" 2>&1) || { echo "$OUT"; exit 1; }; }
quiet dotnet build stubs/Player/Player.csproj
quiet dotnet build stubs/GameServer/GameServer.csproj
quiet dotnet run --project stubs/TableTool -- build Data/Tables Data/CDN/Dev/GameTable/PlayStore/KOR KOR
# The table samples read the same tables from the CDN's DevDirectory/DataTables and from Resources/Propertys.
for DIR in Data/CDN/DevDirectory/DataTables Resources/Propertys; do
	mkdir -p $DIR && cp Data/CDN/Dev/GameTable/PlayStore/KOR/* $DIR || exit 1
done
LOG=${SERVER_LOG:-$(mktemp)}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >"$LOG" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT INT TERM
until grep -q "game server on" "$LOG" 2>/dev/null; do
	kill -0 $SERVER 2>/dev/null || { cat "$LOG"; exit 1; }
	sleep 0.2
done
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@"
