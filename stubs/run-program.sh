#!/bin/sh
# Runs a program of this project with its stand-ins, from the program's folder (where Config.xml's
# relative settings point): the gateway stand-in serving a data file at the far end of a socat pty
# pair (near end: Config.xml's PortName), an FTP server as Config.xml's Ftp* keys describe it
# (files land in $FTP_ROOT, default /tmp/fennovik-ftp), and the program under Mono, under Xvfb when
# there is no display. The stand-ins stop when the program ends; their output goes to gateway.log
# and ftp.log in the program's folder. Build first: dotnet build stubs/Gateway && dotnet build <program's project>
#
# usage: stubs/run-program.sh <program .exe> [gateway data file, default stubs/Gateway/loggers.txt]
set -e
stubs=$(cd "$(dirname "$0")" && pwd)
exe=$(cd "$(dirname "$1")" && pwd)/$(basename "$1")
data=$(cd "$(dirname "${2:-$stubs/Gateway/loggers.txt}")" && pwd)/$(basename "${2:-$stubs/Gateway/loggers.txt}")
ftproot=${FTP_ROOT:-/tmp/fennovik-ftp}
cd "$(dirname "$exe")"

setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" Config.xml; }
port=$(setting PortName)

pids=
trap 'for pid in $pids; do kill $pid 2>/dev/null || true; done' EXIT INT TERM

socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="${port}Far" &
pids="$pids $!"
while [ ! -e "${port}Far" ]; do sleep 0.1; done
mono "$stubs/Gateway/bin/Debug/net48/Gateway.exe" "$data" "${port}Far" > gateway.log 2>&1 &
pids="$pids $!"

mkdir -p "$ftproot"
/usr/bin/python3 -m pyftpdlib -i "$(setting FtpHostName)" -p "$(setting FtpPortNumber)" -u "$(setting FtpUserName)" \
    -P "$(setting FtpPassword)" -d "$ftproot" -w > ftp.log 2>&1 &
pids="$pids $!"

if [ -n "$DISPLAY" ]; then
    MONO_IOMAP=all mono "$exe"
else
    MONO_IOMAP=all xvfb-run -a mono "$exe"
fi
