#!/usr/bin/env bash
# Builds the site and serves it on 127.0.0.1:PORT (default 8080) from WEBFOLDER (default
# src/Mvc_Quiz_System): fastcgi-mono-server4 behind nginx. Creates App_Data/Database1.sqlite
# from App_Data/Database1.sql when there is none. Ctrl-C or TERM stops both.
set -e
cd "$(dirname "$0")"
PORT=${1:-8080}
WEB=$(realpath "${2:-src/Mvc_Quiz_System}")
FCGI=$((PORT + 1000))
dotnet build src/Mvc_Quiz_System -nologo -v q
[ -f "$WEB/App_Data/Database1.sqlite" ] || sqlite3 "$WEB/App_Data/Database1.sqlite" < src/Mvc_Quiz_System/App_Data/Database1.sql
RUN=$(mktemp -d)
sed "s|@PORT@|$PORT|; s|@ROOT@|$WEB|; s|@FCGI@|$FCGI|" nginx.conf > "$RUN/nginx.conf"
trap 'kill $SERVERS 2>/dev/null; wait; rm -rf "$RUN"' EXIT
trap 'exit' INT TERM
fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:$FCGI &
SERVERS=$!
nginx -p "$RUN" -c "$RUN/nginx.conf" -e stderr &
SERVERS="$SERVERS $!"
wait
