#!/usr/bin/env bash
# Builds everything, starts PostgreSQL and the SQL Server stand-in, runs the tests, stops what it started.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build RENRILIO.slnx -c Debug || exit 1
stubs/SqlServer/db.sh start || exit 1
dotnet test RENRILIO.slnx --no-build -c Debug
rc=$?
stubs/SqlServer/db.sh stop
exit $rc
