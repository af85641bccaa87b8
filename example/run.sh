#!/usr/bin/env bash
# Starts the launcher: builds it, lays out example/data, serves the profiles on 127.0.0.1 and plays the scene.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
dotnet build -v q "$here" >&2
port=${PORT:-8765}
bash "$here/prepare.sh" "$here/data" "$here/served" "http://127.0.0.1:$port"
python3 -m http.server "$port" --bind 127.0.0.1 --directory "$here/served" >/dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
sleep 1
mono "$here/bin/Debug/net48/example.exe" "$here/data" "http://127.0.0.1:$port/profiles.json"
