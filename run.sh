#!/usr/bin/env bash
# Starts the trivia server stand-in (static files on loopback) and the game; the server stops
# when the game ends. Options go to the game: --seed N, --data DIR, --playtesting, --webgl URL.
set -e
here=$(cd "$(dirname "$0")" && pwd)
port=${TRIVIA_PORT:-8765}
python3 -m http.server "$port" --bind 127.0.0.1 --directory "$here/stubs/trivia-server" >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 0.5
dotnet run --project "$here/host/Host.csproj" -- --server "http://127.0.0.1:$port/questions.json" "$@"
