#!/bin/bash
# Stand-in for a GPS receiver on a serial port (NMEA 0183, as the terminal's receiver sends it).
# Makes a pseudo-terminal with socat at PATH and writes the recorded track beside this script
# (track.nmea, $GPRMC sentences) into it, one fix a second, over and over, until stopped (Ctrl+C).
# Usage: gps-receiver.sh PATH   (e.g. /tmp/gps0; put PATH into the "Порт GPS" setting)
set -e
if [ "$1" = "--play" ]; then
    # run by socat: the track goes to stdout, i.e. into the pseudo-terminal
    while :; do
        while IFS= read -r line; do
            printf '%s\n' "$line"
            sleep 1
        done < "$(dirname "$0")/track.nmea"
    done
fi
if [ -z "$1" ]; then
    echo "usage: $0 PATH" >&2
    exit 2
fi
export GPS_RECEIVER="$0"
# -u: data only goes into the terminal, so socat keeps running while no program holds it open.
exec socat -u SYSTEM:'exec "$GPS_RECEIVER" --play' PTY,link="$1",raw,echo=0
