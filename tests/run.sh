#!/usr/bin/env bash
# Builds everything in BellaVan.sln, starts the SQL Server and licence-server stand-ins, runs the xunit tests under Mono and Xvfb,
# and ends with one line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build BellaVan.sln -c Release -v q -nologo || { echo "0 passed, 1 failed"; exit 1; }

data=$(mktemp -d)
freeport() { python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
port=${BELLAVAN_SQL_PORT:-$(freeport)}
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServerStandIn.dll "$port" "$data" > "$data/server.log" 2>&1 &
server=$!
export BELLAVAN_SQL_SERVER="127.0.0.1,$port"
licport=$(freeport)
dotnet stubs/LicenseServer/bin/Release/net10.0/LicenseServerStandIn.dll "$licport" > "$data/license.log" 2>&1 &
licence=$!
export BELLAVAN_LICENSE_URL="http://127.0.0.1:$licport"
# The mail, SMS, messenger-bot and AI stand-ins (stubs/Mail, Sms, Bots, Ai); the tests read their addresses from
# BELLAVAN_MAIL_PORTS (SMTP,IMAP), BELLAVAN_SMS_URL, BELLAVAN_BOT_URL and BELLAVAN_AI_URL.
smtp=$(freeport); imap=$(freeport); sms=$(freeport); bot=$(freeport); ai=$(freeport)
source stubs/services.sh
start_services "$data" "$smtp" "$imap" "$sms" "$bot" "$ai"
export BELLAVAN_MAIL_PORTS="$smtp,$imap" BELLAVAN_SMS_URL="http://127.0.0.1:$sms" BELLAVAN_BOT_URL="http://127.0.0.1:$bot" BELLAVAN_AI_URL="http://127.0.0.1:$ai/v1"
trap 'kill $server $licence $services 2>/dev/null; rm -rf "$data"' EXIT
for i in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
null_sound_device "$data"

runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/*/tools/net472/xunit.console.exe | tail -1)
out=$(mktemp)
xvfb-run -a -s "-screen 0 1920x1080x24" mono "$runner" tests/BellaVan.Tests/bin/Release/net48/BellaVan.Tests.dll -parallel none -noshadow 2>&1 | tee "$out"
line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" "$out" | tail -1)
if [ -z "$line" ]; then echo "0 passed, 1 failed"; exit 1; fi
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
