#!/usr/bin/env bash
# STAND-IN for a PVC spectrophotometer on a USB serial line: this machine has neither. It makes a
# pair of linked pseudo terminals with socat, the program's end linked as PORT (e.g. COM7) in the
# current folder (Mono opens a port name as a path there), registers PORT in Mono's registry as a
# USB serial port, and answers on the instrument's end the commands of ClassPVCConnection, logging
# each one it receives.
#
#   instrument.sh start PORT CODE SERIAL [VERSION] [PVC?-REPLY]   e.g. start COM7 7121 12345
#   instrument.sh send PORT FILE     send a .pvc report down the line, as the instrument does when
#                                    its user prints a report
#   instrument.sh stop PORT          stop it and take PORT out of the registry
#   instrument.sh lib                build the modem-line library and print its path, for
#                                    LD_PRELOAD of the program that opens the port
#
# State, the instrument's end and its log (PORT.log) are in $PVC_INSTRUMENT_DIR (/tmp/pvc-instrument).
set -u
here=$(cd "$(dirname "$0")" && pwd)
state=${PVC_INSTRUMENT_DIR:-/tmp/pvc-instrument}
registry=/etc/mono/registry/LocalMachine
serialcomm="$registry/hardware/devicemap/serialcomm/values.xml"
ports="$registry/software/microsoft/windows nt/currentversion/ports/values.xml"
mkdir -p "$state"

# registry FILE NAME DATA: add or (DATA "-") remove one string value of a Mono registry key
registry() {
  mkdir -p "$(dirname "$1")"
  [ -f "$1" ] || printf '<values>\n</values>\n' > "$1"
  local name=${2//\\/\\\\}
  grep -vF "<value name=\"$2\"" "$1" > "$1.new"
  [ "$3" = - ] || sed -i "s#^</values>#<value name=\"$name\" type=\"string\">$3</value>\n</values>#" "$1.new"
  mv "$1.new" "$1"
}

lib() {
  [ -f "$state/libmodemlines.so" ] || gcc -shared -fPIC -O2 -o "$state/libmodemlines.so" "$here/modemlines.c" -ldl
  echo "$state/libmodemlines.so"
}

respond() {
  local dev=$1 log=$2 code=$3 serial=$4 version=$5 pvc=$6 line reply
  # Holding the program's end open too keeps socat forwarding while the program closes and
  # reopens the port.
  exec 3<>"$dev" 4<>"$link"
  while IFS= read -r line <&3; do
    line=${line%$'\r'}
    echo "$line" >> "$log"
    case $line in
      'serial?') reply="E00 $serial" ;;
      'ID?') reply="E00 $code $version" ;;
      'PVC?') reply="E00 $pvc" ;;
      CONTROL | 'DATE '* | 'TIME '* | RELEASE) reply=E00 ;;
      *) reply=E01 ;;
    esac
    printf '%s\r\n' "$reply" >&3
  done
}

cmd=${1:-}; port=${2:-}
case $cmd in
  start)
    [ $# -ge 4 ] || { echo "usage: $0 start PORT CODE SERIAL [VERSION] [PVC?-REPLY]"; exit 2; }
    "$0" stop "$port" 2>/dev/null
    link="$PWD/$port"
    rm -f "$link" "$state/$port.dev" "$state/$port.log"
    socat pty,link="$link",raw,echo=0 pty,link="$state/$port.dev",raw,echo=0 </dev/null >/dev/null 2>&1 &
    echo $! > "$state/$port.pids"
    for _ in $(seq 50); do [ -e "$link" ] && [ -e "$state/$port.dev" ] && break; sleep 0.1; done
    respond "$state/$port.dev" "$state/$port.log" "$3" "$4" "${5:-1.0}" "${6:-1 2 0}" </dev/null >/dev/null 2>&1 &
    echo $! >> "$state/$port.pids"
    registry "$serialcomm" "\\Device\\VCP${port#COM}" "$port"
    registry "$ports" "$port:" ""
    echo "instrument $3 serial $4 on $link (log $state/$port.log)"
    ;;
  send)
    [ -f "${3:-}" ] || { echo "usage: $0 send PORT FILE"; exit 2; }
    sed 's/\r*$/\r/' "$3" > "$state/$port.dev"
    ;;
  stop)
    [ -f "$state/$port.pids" ] && kill $(cat "$state/$port.pids") 2>/dev/null
    rm -f "$state/$port.pids"
    registry "$serialcomm" "\\Device\\VCP${port#COM}" -
    registry "$ports" "$port:" -
    ;;
  lib) lib ;;
  *) sed -n '2,17p' "$0"; exit 2 ;;
esac
