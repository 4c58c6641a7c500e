#!/usr/bin/env bash
# The start command: the game server stand-in on a free loopback port, the game pointed at it, then the game.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$here/Start.csproj" -v q -nologo >&2
dotnet build "$here/../stubs/GameServer/GameServer.csproj" -v q -nologo >&2
log="${GAME_SERVER_LOG:-$(mktemp -t gameserver.XXXX.log)}"
echo "server log: $log" >&2
# the players' records, kept across runs: the same device logs in the same player again
export GAME_SERVER_RECORDS="${GAME_SERVER_RECORDS:-${XDG_STATE_HOME:-$HOME/.local/state}/gameserver/records.json}"
dotnet "$here/../stubs/GameServer/bin/Debug/net10.0/GameServer.dll" 0 >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do grep -q "^listening " "$log" && break; sleep 0.1; done
url="$(sed -n 's/^listening \(.*\)$/\1/p' "$log" | head -1)"
[ -n "$url" ] || { cat "$log" >&2; exit 1; }
export GAME_SERVER_URL="$url" GAME_FG_URL="$url"
dotnet "$here/bin/Debug/net10.0/Start.dll"
