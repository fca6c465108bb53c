#!/usr/bin/env bash
# Stops what server/start.sh started.
run=${GAME_SERVER_DATA:-/tmp/game-server}
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
[ -f "$run/parse.pid" ] && kill "$(cat "$run/parse.pid")" 2>/dev/null; rm -f "$run/parse.pid"
if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$pgbin/pg_ctl" -D "$run/pg" stop -m fast; else "$pgbin/pg_ctl" -D "$run/pg" stop -m fast; fi
