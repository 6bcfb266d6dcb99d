#!/usr/bin/env bash
# Starts the game server stand-in (stubs/Server) and the player (player/) together, the player
# pointed at the server through the standard proxy setting; stops the server when the player ends.
# Arguments go to the player, e.g. ./start.sh --seconds 10. PORT sets the server's port (18080).
# The player keeps its files in ~/.local/share/quiz-player; the server keeps its tables there too
# (server-state.json), so a second start finds the saved account.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-18080}
dotnet build player/Player.csproj -v q -nologo > /dev/null
dotnet build stubs/Server/Server.csproj -v q -nologo > /dev/null
DATA="${XDG_DATA_HOME:-$HOME/.local/share}/quiz-player"
mkdir -p "$DATA"
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$PORT" "" "$DATA/server-state.json" &
SERVER=$!
trap 'kill $SERVER 2> /dev/null' EXIT
until (exec 3<> "/dev/tcp/127.0.0.1/$PORT") 2> /dev/null; do sleep 0.2; done
http_proxy="http://127.0.0.1:$PORT" dotnet player/bin/Debug/net10.0/Player.dll "$@"
