#!/bin/bash
# Builds the MelvaTia example and the stand-in payment terminal, starts the stand-in on a pty and
# runs the example against it (Mono's SerialPort reaches the pty through the ioctl shim).
set -e
cd "$(dirname "$0")/../.."
[ -f stubs/ptyshim/libptyshim.so ] || gcc -shared -fPIC -o stubs/ptyshim/libptyshim.so stubs/ptyshim/ptyshim.c -ldl
dotnet build examples/MelvaTiaExample/MelvaTiaExample.csproj -nologo -v q -clp:ErrorsOnly
OUT=examples/MelvaTiaExample/bin/Debug/net48
LINK=/tmp/melvatia-terminal.$$
mono $OUT/PaymentTerminal.exe $LINK --limit 100000 --work 500 --noise 6 | sed -u 's/^/[terminal] /' &
trap 'kill $(jobs -p) 2>/dev/null; rm -f $LINK' EXIT
for i in $(seq 50); do [ -e $LINK ] && break; sleep 0.2; done
timeout 120 env LD_PRELOAD=$PWD/stubs/ptyshim/libptyshim.so mono $OUT/MelvaTiaExample.exe $LINK
