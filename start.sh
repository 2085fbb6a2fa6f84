#!/bin/sh
# Starts Secure Folder under Mono: ./start.sh [arguments]  (see README.md).
# Builds if needed, puts the stand-ins of stubs/ in reach, starts the web-service stand-in and
# runs the program in run/, where drivers/etc/hosts stands in for the Windows system folder.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
OUT="$ROOT/bin/Debug/net48"
if [ ! -f "$OUT/SecureFolder.exe" ] || [ -n "$(find "$ROOT/src" "$ROOT/stubs" "$ROOT/SecureFolder.csproj" "$ROOT/App.config" -newer "$OUT/SecureFolder.exe" | head -n 1)" ]; then
	dotnet build "$ROOT/SecureFolder.csproj" -nologo -v q
fi
export MONO_IOMAP=all
export PATH="$ROOT/stubs/bin:$PATH"
export BROWSER="$ROOT/stubs/bin/browser"
export STUB_LOG="${STUB_LOG:-$ROOT/run/stubs.log}"
mkdir -p "$ROOT/run/drivers/etc"
touch "$ROOT/run/drivers/etc/hosts"
SERVICE_PID=
if ! python3 -c 'import socket,sys; socket.create_connection(("127.0.0.1", 8731), 1)' 2>/dev/null; then
	python3 "$ROOT/stubs/caltalix_service.py" 8731 2>>"$ROOT/run/service.log" &
	SERVICE_PID=$!
	sleep 0.5
fi
cd "$ROOT/run"
status=0
mono "$OUT/SecureFolder.exe" "$@" || status=$?
[ -n "$SERVICE_PID" ] && kill "$SERVICE_PID" 2>/dev/null
exit $status
