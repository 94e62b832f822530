#!/usr/bin/env bash
# Runs CMD under xvfb-run with the stand-in printer on a serial port: socat makes a pty pair, the
# port at /tmp/velvivio-vento and the printer's end at /tmp/velvivio-vento.printer, where
# NovitusPrinter (stubs/NovitusPrinter) answers. pty-modem.so, the stand-in for the cable, is
# preloaded so that Mono's SerialPort opens a pty. The stand-in's pid is in VELVIVIO_PRINTER_PID and
# the file where it writes each frame it takes, one line a frame, in VELVIVIO_PRINTER_LOG.
# Usage: stubs/with-printer.sh CMD...
set -u
tu=$(cd "$(dirname "$0")" && pwd)
port=/tmp/velvivio-vento

[ "$tu/pty-modem.so" -nt "$tu/pty-modem.c" ] || gcc -shared -fPIC -O2 -o "$tu/pty-modem.so" "$tu/pty-modem.c" -ldl || exit 1
dotnet build "$tu/NovitusPrinter/NovitusPrinter.csproj" -nologo -v q >/dev/null || exit 1

rm -f $port $port.printer $port.log
socat PTY,link=$port,raw,echo=0 PTY,link=$port.printer,raw,echo=0 &
socat_pid=$!
export LD_PRELOAD=$tu/pty-modem.so MONO_IOMAP=all
for i in $(seq 50); do [ -e $port ] && [ -e $port.printer ] && break; sleep 0.1; done
mono "$tu/NovitusPrinter/bin/Debug/net48/NovitusPrinter.exe" $port.printer $port.log &
export VELVIVIO_PRINTER_PID=$! VELVIVIO_PRINTER_LOG=$port.log
stop() { kill $VELVIVIO_PRINTER_PID $socat_pid 2>/dev/null; wait $VELVIVIO_PRINTER_PID $socat_pid 2>/dev/null; }
trap 'stop; exit 130' INT TERM
# The stand-in is ready once it holds its end of the pair open.
for i in $(seq 100); do ls -l /proc/$VELVIVIO_PRINTER_PID/fd 2>/dev/null | grep -q "$(readlink $port.printer)" && break; sleep 0.1; done

xvfb-run -a "$@"
kod=$?
stop
exit $kod
