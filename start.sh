#!/usr/bin/env bash
# Starts the program with the device stand-in on a loopback port and the Bluetooth stand-in
# pointed at it. Run from anywhere; build first (see README).
set -u
cd "$(dirname "$(readlink -f "$0")")"
port=${DEVICE_PORT:-47011}
mono stubs/Device/bin/Debug/net48/Device.exe "$port" stubs/Device/2201_Budic.par &
device=$!
trap 'kill $device 2>/dev/null' EXIT
export BLE_DEVICE=127.0.0.1:$port MONO_IOMAP=all
mono src/bin/Debug/net48/FenviRa.exe
