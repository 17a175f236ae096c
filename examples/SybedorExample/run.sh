#!/bin/bash
# Builds the Sybedor example and the stand-in pinpad with its bank host, starts the stand-in on a pty
# and runs the example against it (Mono's SerialPort reaches the pty through the ioctl shim; the
# library's transaction timer is a Windows Forms timer, so the example runs under Xvfb).
set -e
cd "$(dirname "$0")/../.."
[ -f stubs/ptyshim/libptyshim.so ] || gcc -shared -fPIC -o stubs/ptyshim/libptyshim.so stubs/ptyshim/ptyshim.c -ldl
dotnet build examples/SybedorExample/SybedorExample.csproj -nologo -v q -clp:ErrorsOnly
OUT=examples/SybedorExample/bin/Debug/net48
LINK=/tmp/sybedor-pinpad.$$
mono $OUT/PinpadStub.exe $LINK --limit 100000 | sed -u 's/^/[pinpad] /' &
trap 'kill $(jobs -p) 2>/dev/null; rm -f $LINK' EXIT
for i in $(seq 50); do [ -e $LINK ] && break; sleep 0.2; done
timeout 120 env LD_PRELOAD=$PWD/stubs/ptyshim/libptyshim.so xvfb-run -a mono $OUT/SybedorExample.exe $LINK
