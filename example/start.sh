#!/usr/bin/env bash
# Builds the libraries, then serves the example site on 127.0.0.1:8080: the SQL Server
# stand-in (stubs/), fastcgi-mono-server4 and nginx, all on loopback. Ctrl-C, or a TERM
# from a test, stops all three.
#   bash example/start.sh [folder of extra pages to serve beside the example's]
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
run="${WELDAZO_RUN:-/tmp/weldazo-example}"
port="${WELDAZO_PORT:-8080}"
fastcgi_port=9000
db_port=14331

dotnet build "$root/WELDAZO.ServerControl/WELDAZO.ServerControl.csproj" -nologo -v q
dotnet build "$root/stubs/SqlServerStandIn/SqlServerStandIn.csproj" -nologo -v q

rm -rf "$run"
mkdir -p "$run"/{client_body,fastcgi,proxy,uwsgi,scgi}
cp -r "$root/example" "$run/site"
mkdir -p "$run/site/bin"
cp "$root"/WELDAZO.ServerControl/bin/Debug/net48/WELDAZO.*.dll "$run/site/bin/"
if [ $# -gt 0 ]; then
    cp -r "$1"/. "$run/site/"
fi
sed -e "s|@RUN@|$run|g" -e "s|@SITE@|$run/site|g" -e "s|@PORT@|$port|g" -e "s|@FASTCGI@|$fastcgi_port|g" \
    "$root/example/nginx.conf" > "$run/nginx.conf"

pids=()
stop()
{
    trap - INT TERM EXIT
    kill "${pids[@]}" 2>/dev/null || true
    wait 2>/dev/null || true
}
trap stop INT TERM EXIT

export MONO_IOMAP=all
mono "$root/stubs/SqlServerStandIn/bin/Debug/net48/SqlServerStandIn.exe" "$db_port" "$run/example.db" \
    "$root/WELDAZO.Controller/sql/sysMenuBase.sql" "$root/example/App_Data/example.sql" &
pids+=($!)
fastcgi-mono-server4 /applications=/:"$run/site/" /socket=tcp:127.0.0.1:$fastcgi_port /printlog=false &
pids+=($!)
nginx -p "$run" -c "$run/nginx.conf" &
pids+=($!)
echo "Serving the example on http://127.0.0.1:$port/ (Ctrl-C stops it)"
wait -n "${pids[@]}"
