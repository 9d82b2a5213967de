#!/bin/bash
# Builds DrillDownHighchart and serves it at http://127.0.0.1:8080 until stopped.
cd "$(dirname "$0")"
web=$PWD/src/DrillDownHighchart
dotnet build -nologo -v q "$web" && npm ci --silent --prefix "$web" || exit 1
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 stubs/sqlserver.py &
fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD" -c nginx.conf -g 'daemon off;' &
wait
