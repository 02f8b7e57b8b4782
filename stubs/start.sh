#!/bin/bash
# Starts the stand-ins AuditaNETCore's tests and example run against (source it, or run it with bash, from the repo root):
#  - a private PostgreSQL 15 cluster (127.0.0.1:$AUDITANET_PG_PORT, data in /tmp/auditanet-pg),
#  - the SQL Server stand-in (stubs/SqlServer) on 127.0.0.1:$AUDITANET_SQL_PORT,
#  - the web-services stand-in (stubs/Services) at $AUDITANET_WS_URL (http://127.0.0.1:$AUDITANET_WS_PORT).
# stubs/stop.sh stops them. Pids and logs are written to /tmp/auditanet-*-<port>.pid/.log, so runs on other ports can go side by side.
AUDITANET_PG_PORT=${AUDITANET_PG_PORT:-54329}
AUDITANET_SQL_PORT=${AUDITANET_SQL_PORT:-14330}
AUDITANET_WS_PORT=${AUDITANET_WS_PORT:-14380}
AUDITANET_WS_URL=http://127.0.0.1:$AUDITANET_WS_PORT
AUDITANET_PG_DIR=${AUDITANET_PG_DIR:-/tmp/auditanet-pg}
export AUDITANET_PG_PORT AUDITANET_SQL_PORT AUDITANET_PG_DIR AUDITANET_WS_PORT AUDITANET_WS_URL
_stubs_dir="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"

_auditanet_start() {
  local pgbin=/usr/lib/postgresql/15/bin
  local as_pg=()
  if [ "$(id -u)" = 0 ]; then as_pg=(runuser -u postgres --); fi

  # PostgreSQL: one private cluster, trust authentication, local TCP only.
  if [ ! -f "$AUDITANET_PG_DIR/PG_VERSION" ]; then
    mkdir -p "$AUDITANET_PG_DIR"
    [ "$(id -u)" = 0 ] && chown postgres:postgres "$AUDITANET_PG_DIR"
    "${as_pg[@]}" "$pgbin/initdb" -D "$AUDITANET_PG_DIR" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >/tmp/auditanet-pg-init.log 2>&1 \
      || { echo "initdb failed, see /tmp/auditanet-pg-init.log" >&2; return 1; }
  fi
  if ! "${as_pg[@]}" "$pgbin/pg_ctl" -D "$AUDITANET_PG_DIR" status >/dev/null 2>&1; then
    "${as_pg[@]}" "$pgbin/pg_ctl" -D "$AUDITANET_PG_DIR" -w -l "$AUDITANET_PG_DIR/server.log" \
      -o "-h 127.0.0.1 -p $AUDITANET_PG_PORT -k /tmp" start >/dev/null \
      || { echo "PostgreSQL did not start, see $AUDITANET_PG_DIR/server.log" >&2; return 1; }
  fi
  head -1 "$AUDITANET_PG_DIR/postmaster.pid" > /tmp/auditanet-pg-$AUDITANET_PG_PORT.pid

  # SQL Server stand-in (a previous one started by this script is stopped first, so the fresh build is what runs).
  if [ -f /tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.pid ]; then kill "$(cat /tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.pid)" 2>/dev/null; sleep 0.5; fi
  dotnet build -c Release -v q -nologo "$_stubs_dir/SqlServer/SqlServer.csproj" >/tmp/auditanet-sqlserver-build-$AUDITANET_SQL_PORT.log 2>&1 \
    || { echo "stubs/SqlServer did not build, see /tmp/auditanet-sqlserver-build-$AUDITANET_SQL_PORT.log" >&2; return 1; }
  nohup dotnet "$_stubs_dir/SqlServer/bin/Release/net10.0/SqlServerStandIn.dll" "$AUDITANET_SQL_PORT" \
    "Host=127.0.0.1;Port=$AUDITANET_PG_PORT;Username=postgres;Database=postgres" \
    >/tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.log 2>&1 &
  echo $! > /tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.pid

  # Web-services stand-in (SAT bulk download, request server, Article 69, licence service); its data comes
  # from AUDITANET_WS_CFDI / AUDITANET_WS_ARTICULO69 / AUDITANET_WS_CLIENTES when set, else stubs/Services/data.
  if [ -f /tmp/auditanet-services-$AUDITANET_WS_PORT.pid ]; then kill "$(cat /tmp/auditanet-services-$AUDITANET_WS_PORT.pid)" 2>/dev/null; sleep 0.5; fi
  dotnet build -c Release -v q -nologo "$_stubs_dir/Services/Services.csproj" >/tmp/auditanet-services-build-$AUDITANET_WS_PORT.log 2>&1 \
    || { echo "stubs/Services did not build, see /tmp/auditanet-services-build-$AUDITANET_WS_PORT.log" >&2; return 1; }
  nohup dotnet "$_stubs_dir/Services/bin/Release/net10.0/ServicesStandIn.dll" "$AUDITANET_WS_PORT" \
    >/tmp/auditanet-services-$AUDITANET_WS_PORT.log 2>&1 &
  echo $! > /tmp/auditanet-services-$AUDITANET_WS_PORT.pid
  local i
  for i in $(seq 1 100); do
    if (exec 3<>/dev/tcp/127.0.0.1/$AUDITANET_SQL_PORT) 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/$AUDITANET_WS_PORT) 2>/dev/null; then
      echo "stand-ins up: SQL Server on 127.0.0.1,$AUDITANET_SQL_PORT (PostgreSQL on $AUDITANET_PG_PORT), web services on $AUDITANET_WS_URL"
      return 0
    fi
    sleep 0.2
  done
  echo "a stand-in did not start, see /tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.log and /tmp/auditanet-services-$AUDITANET_WS_PORT.log" >&2
  return 1
}

_auditanet_start
_rc=$?
(return 0 2>/dev/null) && return $_rc || exit $_rc
