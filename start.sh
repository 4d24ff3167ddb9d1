#!/usr/bin/env bash
# Starts the game: serves the news stand-in (stubs/news) on a free port of 127.0.0.1, points the
# game's news address at it through WWW_ADDRESS_MAP, runs the example with the options given and
# stops the server when the game ends. Commands are read from standard input.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/example" -nologo -v q >&2
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
python3 -m http.server "$port" --bind 127.0.0.1 --directory "$here/stubs/news" >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do
  python3 -c "import socket; socket.create_connection(('127.0.0.1', $port))" 2>/dev/null && break
  sleep 0.1
done
export WWW_ADDRESS_MAP="https://api.nanoo.so=http://127.0.0.1:$port"
dotnet "$here/example/bin/Debug/net10.0/Example.dll" "$@"
