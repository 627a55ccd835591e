#!/usr/bin/env bash
# Builds, starts PostgreSQL and the SQL Server stand-in with the database from db/, then runs the
# host in the foreground (net.tcp://localhost:65535); Ctrl+C stops the host and the database.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build host/RENRILIO.Service.BAPI.Host.csproj -c Debug || exit 1
stubs/SqlServer/db.sh start || exit 1
trap "$PWD/stubs/SqlServer/db.sh stop" EXIT INT TERM
cd host/bin/Debug/net48 && mono RENRILIO.Service.BAPI.Host.exe
