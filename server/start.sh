#!/usr/bin/env bash
# Starts the game's server on loopback: PostgreSQL (as its own user, postgres) and parse-server.
# Safe to run again: what already runs is left running. Stop with server/stop.sh.
set -e
here=$(cd "$(dirname "$0")" && pwd)
export PGPORT=${PGPORT:-54329} PARSE_PORT=${PARSE_PORT:-1337}
run=${GAME_SERVER_DATA:-/tmp/game-server}
export PARSE_SERVER_LOGS_FOLDER=${PARSE_SERVER_LOGS_FOLDER:-$run/logs}
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

mkdir -p "$run"
if [ ! -f "$run/pg/PG_VERSION" ]; then
  mkdir -p "$run/pg"
  [ "$(id -u)" = 0 ] && chown postgres "$run" "$run/pg"
  as_pg "$pgbin/initdb" -D "$run/pg" -A trust -U postgres >/dev/null
fi
if ! as_pg "$pgbin/pg_ctl" -D "$run/pg" status >/dev/null 2>&1; then
  as_pg "$pgbin/pg_ctl" -D "$run/pg" -l "$run/pg.log" -w \
    -o "-p $PGPORT -k $run -c listen_addresses=127.0.0.1" start >/dev/null
fi
as_pg "$pgbin/psql" -h 127.0.0.1 -p "$PGPORT" -U postgres -tAc "SELECT 1 FROM pg_database WHERE datname='parse'" | grep -q 1 \
  || as_pg "$pgbin/createdb" -h 127.0.0.1 -p "$PGPORT" -U postgres parse

[ -d "$here/node_modules" ] || (cd "$here" && npm ci --no-audit --no-fund >/dev/null)
if ! curl -s "http://127.0.0.1:$PARSE_PORT/parse/health" | grep -q ok; then
  (cd "$here"; nohup node index.js > "$run/parse.log" 2>&1 & echo $! > "$run/parse.pid")
  for _ in $(seq 1 60); do
    curl -s "http://127.0.0.1:$PARSE_PORT/parse/health" | grep -q ok && break
    sleep 1
  done
fi
curl -s "http://127.0.0.1:$PARSE_PORT/parse/health" | grep -q ok || { cat "$run/parse.log"; exit 1; }
echo "server: http://127.0.0.1:$PARSE_PORT/parse/ (PostgreSQL on 127.0.0.1:$PGPORT, logs in $run)"
