#!/usr/bin/env bash
# Builds and starts the stand-ins (SQL Server, SMTP, SMS gateway) and the site (fastcgi-mono-server4 + nginx) on 127.0.0.1.
# `bash start.sh stop` stops what it started. RUN_DIR (run/) holds the database, logs and pids. Ports: SITE_PORT (8080), FCGI_PORT (9001), SMTP_PORT (2525), SMS_PORT (8098).
set -e
cd "$(dirname "$0")"
top=$PWD run=${RUN_DIR:-$PWD/run}
SITE_PORT=${SITE_PORT:-8080} FCGI_PORT=${FCGI_PORT:-9001} SMTP_PORT=${SMTP_PORT:-2525} SMS_PORT=${SMS_PORT:-8098}
stop() {
  [ -f "$run/nginx/nginx.pid" ] && nginx -p "$run/nginx" -c "$run/nginx/nginx.conf" -s stop 2>/dev/null || true
  for p in "$run"/*.pid; do [ -f "$p" ] && { kill "$(cat "$p")" 2>/dev/null || true; rm -f "$p"; }; done
  return 0
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop
mkdir -p "$run/nginx/tmp" "$run/db" web/BAK web/upfile
dotnet build site.csproj -v q -nologo
dotnet build stubs/SqlServer -v q -nologo -o "$run/bin/SqlServer"
dotnet build stubs/SmsGateway -v q -nologo -o "$run/bin/SmsGateway"
bg() { local name=$1; shift; nohup "$@" >"$run/$name.log" 2>&1 & echo $! >"$run/$name.pid"; }
bg sqlserver dotnet "$run/bin/SqlServer/SqlServer.dll" --port 14330 --data "$run/db" --schema "$top/db/schema.sql"
bg smtp /usr/bin/python3 -u -m aiosmtpd -n -l "127.0.0.1:$SMTP_PORT"
bg sms dotnet "$run/bin/SmsGateway/SmsGateway.dll" --port "$SMS_PORT" --account test --password test
bg fastcgi fastcgi-mono-server4 "/applications=/galdevio:$top/web" "/socket=tcp:127.0.0.1:$FCGI_PORT"
sed -e "s|SITE_PORT|$SITE_PORT|; s|FCGI_PORT|$FCGI_PORT|; s|WEB_PARENT|$top|" host/nginx.conf >"$run/nginx/nginx.conf"
nginx -p "$run/nginx" -c "$run/nginx/nginx.conf"
url="http://127.0.0.1:$SITE_PORT/galdevio/default.aspx"
for i in $(seq 1 120); do curl -sf -o /dev/null "$url" && { echo "Open $url"; exit 0; }; sleep 1; done
echo "The sign-in page did not answer: see $run/*.log" >&2; exit 1
