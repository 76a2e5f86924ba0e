#!/usr/bin/env bash
# Starts the cash-register stand-in (stubs/Register) on a virtual serial port pair made by socat:
# Aclas.exe opens <dir>/ttyAclas, the stand-in <dir>/ttyRegister. Further arguments go to the
# stand-in (--fiscal <code> <number>, --password <password>). Build first with `dotnet build`.
# Usage: stubs/register.sh <dir> [options]
here=$(cd "$(dirname "$0")" && pwd)
dir=$1
shift
mkdir -p "$dir"
rm -f "$dir/ttyAclas" "$dir/ttyRegister"
socat pty,raw,echo=0,link="$dir/ttyAclas" pty,raw,echo=0,link="$dir/ttyRegister" &
trap 'kill $!' EXIT
while [ ! -e "$dir/ttyRegister" ] || [ ! -e "$dir/ttyAclas" ]; do sleep 0.1; done
dotnet "$here/Register/bin/Debug/net10.0/Register.dll" "$dir/ttyRegister" "$@"
