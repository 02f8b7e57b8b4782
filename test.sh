#!/bin/bash
# Builds AuditaNETCore and runs its tests against the stand-ins (see README).
cd "$(dirname "$0")"
source stubs/start.sh || exit 1
trap 'bash stubs/stop.sh' EXIT
MONO_IOMAP=all xvfb-run -a dotnet test tests/AuditaNETCore.Tests.csproj
