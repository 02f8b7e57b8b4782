#!/bin/bash
# Builds AuditaNETCore and runs its tests (see README).
cd "$(dirname "$0")"
MONO_IOMAP=all xvfb-run -a dotnet test tests/AuditaNETCore.Tests.csproj
