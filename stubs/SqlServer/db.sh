#!/bin/bash
# Part of the SQL Server stand-in: SQL Server cannot run here, so a fresh PostgreSQL cluster and the
# stand-in in front of it (TDS on 127.0.0.1:1433) take its place.
#   db.sh start   builds a new cluster in $STANDIN_DIR, loads db/*.sql through the stand-in's
#                 translator and starts the stand-in in the background
#   db.sh stop    stops both, by the pids written at start
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(cd "$HERE/../.." && pwd)
RUN=${STANDIN_DIR:-/tmp/renrilio-sqlserver}
PGPORT=${STANDIN_PGPORT:-54329}
PORT=${STANDIN_PORT:-1433}
PGBIN=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1)
PGCONN="Host=127.0.0.1;Port=$PGPORT;Username=postgres;Database=renrilio;Search Path=dbo,public;Timeout=30;Command Timeout=0"
if [ "$(id -u)" = 0 ]; then AS_PG="runuser -u postgres --"; else AS_PG=""; fi

stop() {
    if [ -f "$RUN/standin.pid" ]; then
        kill "$(cat "$RUN/standin.pid")" 2>/dev/null || true
        rm -f "$RUN/standin.pid"
    fi
    if [ -f "$RUN/data/postmaster.pid" ]; then
        $AS_PG "$PGBIN/pg_ctl" -D "$RUN/data" -m fast -w stop >/dev/null 2>&1 || kill "$(head -1 "$RUN/data/postmaster.pid")" 2>/dev/null || true
    fi
}

start() {
    stop
    rm -rf "$RUN"
    mkdir -p "$RUN"
    [ -z "$AS_PG" ] || chown postgres "$RUN"
    $AS_PG "$PGBIN/initdb" -D "$RUN/data" -U postgres --auth=trust -E UTF8 --locale=C.UTF-8 >"$RUN/initdb.log" 2>&1
    # date literals are read day-first, as by a German SQL Server login
    $AS_PG "$PGBIN/pg_ctl" -D "$RUN/data" -l "$RUN/postgres.log" -w \
        -o "-c listen_addresses=127.0.0.1 -p $PGPORT -k $RUN -c fsync=off -c datestyle=iso,dmy" start >/dev/null
    $AS_PG "$PGBIN/createdb" -h 127.0.0.1 -p "$PGPORT" -U postgres renrilio

    dotnet build "$HERE/SqlServerStandIn.csproj" -c Release -nologo -v q -o "$RUN/bin" >"$RUN/build.log" 2>&1 \
        || { cat "$RUN/build.log"; exit 1; }
    dotnet "$RUN/bin/SqlServerStandIn.dll" load --pg "$PGCONN" $(ls "$ROOT"/db/*.sql 2>/dev/null | sort)

    nohup dotnet "$RUN/bin/SqlServerStandIn.dll" serve --pg "$PGCONN" --port "$PORT" >"$RUN/standin.log" 2>&1 &
    echo $! >"$RUN/standin.pid"
    for _ in $(seq 1 100); do
        if (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; then
            echo "SQL Server stand-in on 127.0.0.1:$PORT (PostgreSQL on $PGPORT, files in $RUN)"
            return 0
        fi
        sleep 0.2
    done
    cat "$RUN/standin.log"
    exit 1
}

case "$1" in
    start) start ;;
    stop) stop ;;
    *) echo "usage: $0 start|stop"; exit 2 ;;
esac
