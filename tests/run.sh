#!/bin/sh
# Builds the program and runs all the tests; they start fldigi themselves. With no display set,
# it runs them under Xvfb with a window manager (openbox), which the AUTO test needs to minimize
# and close the program's window.
cd "$(dirname "$0")/.." || exit 1
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1024x768x24" sh -c 'openbox >/dev/null 2>&1 & exec dotnet test tests/FLDIGI_UDP.Tests.csproj'
fi
exec dotnet test tests/FLDIGI_UDP.Tests.csproj
