#!/bin/sh
# Builds and starts FLDIGI_UDP with the settings given, e.g.
#   ./start.sh AUTO UDP_Broadcast=127.0.0.1:12020 XMLRPC=7362
# stubs/ goes first on PATH, for the programs that the code launches by name. With no display
# set, it runs under Xvfb with a window manager (openbox), which minimizing needs.
ROOT=$(cd "$(dirname "$0")" && pwd)
dotnet build "$ROOT/src/FLDIGI_UDP/FLDIGI_UDP.csproj" -nologo -v q >/dev/null || exit 1
export PATH="$ROOT/stubs:$PATH" MONO_IOMAP=all
EXE="$ROOT/src/FLDIGI_UDP/bin/Debug/net48/FLDIGI_UDP.exe"
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1024x768x24" sh -c 'openbox >/dev/null 2>&1 & exec mono "$@"' sh "$EXE" "$@"
fi
exec mono "$EXE" "$@"
