#!/bin/bash
# Stops the stand-ins started by stubs/start.sh.
AUDITANET_PG_DIR=${AUDITANET_PG_DIR:-/tmp/auditanet-pg}
if [ -f /tmp/auditanet-sqlserver.pid ]; then
  kill "$(cat /tmp/auditanet-sqlserver.pid)" 2>/dev/null
  rm -f /tmp/auditanet-sqlserver.pid
fi
if [ -f /tmp/auditanet-services.pid ]; then
  kill "$(cat /tmp/auditanet-services.pid)" 2>/dev/null
  rm -f /tmp/auditanet-services.pid
fi
if [ -f "$AUDITANET_PG_DIR/PG_VERSION" ]; then
  if [ "$(id -u)" = 0 ]; then
    runuser -u postgres -- /usr/lib/postgresql/15/bin/pg_ctl -D "$AUDITANET_PG_DIR" -m fast stop >/dev/null 2>&1
  else
    /usr/lib/postgresql/15/bin/pg_ctl -D "$AUDITANET_PG_DIR" -m fast stop >/dev/null 2>&1
  fi
fi
rm -f /tmp/auditanet-pg.pid
true
