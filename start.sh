#!/usr/bin/env bash
# Starts the manager as a user would on this machine: builds, starts the licence-server stand-in
# (stubs/LicenseServer, it refuses every key) on 127.0.0.1 at the port of App.config's authUri, then
# DioVISTAMgr.exe --token NAME under Xvfb; the stand-in is stopped when the manager exits.
#   ./start.sh [NAME]     NAME defaults to demo; exits with the manager's exit code
set -euo pipefail
cd "$(dirname "$0")"
token="${1:-demo}"

./build.sh
port=$(sed -n 's#.*authUri="http://127\.0\.0\.1:\([0-9]*\)".*#\1#p' DioVISTAMgr/App.config)
mono stubs/LicenseServer/bin/Release/net48/LicenseServer.exe "$port" &
server=$!
trap 'kill "$server"' EXIT

rc=0
xvfb-run -a mono DioVISTAMgr/bin/Release/net48/DioVISTAMgr.exe --token "$token" || rc=$?
echo "DioVISTAMgr exited with $rc (log: DioVISTAMgr/bin/Release/net48/logs/)"
exit $rc
