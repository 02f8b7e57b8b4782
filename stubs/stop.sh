#!/bin/bash
# Stops the stand-ins started by stubs/start.sh.
AUDITANET_PG_DIR=${AUDITANET_PG_DIR:-/tmp/auditanet-pg}
AUDITANET_PG_PORT=${AUDITANET_PG_PORT:-54329}
AUDITANET_SQL_PORT=${AUDITANET_SQL_PORT:-14330}
AUDITANET_WS_PORT=${AUDITANET_WS_PORT:-14380}
if [ -f /tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.pid ]; then
  kill "$(cat /tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.pid)" 2>/dev/null
  rm -f /tmp/auditanet-sqlserver-$AUDITANET_SQL_PORT.pid
fi
if [ -f /tmp/auditanet-services-$AUDITANET_WS_PORT.pid ]; then
  kill "$(cat /tmp/auditanet-services-$AUDITANET_WS_PORT.pid)" 2>/dev/null
  rm -f /tmp/auditanet-services-$AUDITANET_WS_PORT.pid
fi
if [ -f "$AUDITANET_PG_DIR/PG_VERSION" ]; then
  if [ "$(id -u)" = 0 ]; then
    runuser -u postgres -- /usr/lib/postgresql/15/bin/pg_ctl -D "$AUDITANET_PG_DIR" -m fast stop >/dev/null 2>&1
  else
    /usr/lib/postgresql/15/bin/pg_ctl -D "$AUDITANET_PG_DIR" -m fast stop >/dev/null 2>&1
  fi
fi
rm -f /tmp/auditanet-pg-$AUDITANET_PG_PORT.pid
true
