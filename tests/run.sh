#!/usr/bin/env bash
# Builds everything in BellaVan.sln, starts the SQL Server and licence-server stand-ins, runs the xunit tests under Mono and Xvfb,
# and ends with one line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build BellaVan.sln -c Release -v q -nologo || { echo "0 passed, 1 failed"; exit 1; }

data=$(mktemp -d)
port=${BELLAVAN_SQL_PORT:-$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')}
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServerStandIn.dll "$port" "$data" > "$data/server.log" 2>&1 &
server=$!
export BELLAVAN_SQL_SERVER="127.0.0.1,$port"
licport=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/LicenseServer/bin/Release/net10.0/LicenseServerStandIn.dll "$licport" > "$data/license.log" 2>&1 &
licence=$!
export BELLAVAN_LICENSE_URL="http://127.0.0.1:$licport"
# The mail, SMS, messenger-bot and AI stand-ins (stubs/Mail, Sms, Bots, Ai); the tests read their addresses from
# BELLAVAN_MAIL_PORTS (SMTP,IMAP), BELLAVAN_SMS_URL, BELLAVAN_BOT_URL and BELLAVAN_AI_URL.
freeport() { python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
smtp=$(freeport); imap=$(freeport); sms=$(freeport); bot=$(freeport); ai=$(freeport)
OPENSSL_CONF=$PWD/stubs/Mail/openssl.cnf dotnet stubs/Mail/bin/Release/net10.0/MailStandIn.dll "$smtp" "$imap" "$data/mail" > "$data/mail.log" 2>&1 &
services=$!
dotnet stubs/Sms/bin/Release/net10.0/SmsStandIn.dll "$sms" "$data/sms" > "$data/sms.log" 2>&1 &
services="$services $!"
dotnet stubs/Bots/bin/Release/net10.0/BotApiStandIn.dll "$bot" > "$data/bots.log" 2>&1 &
services="$services $!"
dotnet stubs/Ai/bin/Release/net10.0/AiStandIn.dll "$ai" > "$data/ai.log" 2>&1 &
services="$services $!"
export BELLAVAN_MAIL_PORTS="$smtp,$imap" BELLAVAN_SMS_URL="http://127.0.0.1:$sms" BELLAVAN_BOT_URL="http://127.0.0.1:$bot" BELLAVAN_AI_URL="http://127.0.0.1:$ai/v1"
for i in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$imap") 2>/dev/null && break; sleep 0.2; done
# Mono trusts the mail stand-in's certificate for localhost (its TLS store: one PEM per subject hash).
mkdir -p "$HOME/.config/.mono/new-certs/Trust"
cp "$data/mail/cert.pem" "$HOME/.config/.mono/new-certs/Trust/$(openssl x509 -in "$data/mail/cert.pem" -noout -subject_hash).0"
trap 'kill $server $licence $services 2>/dev/null; rm -rf "$data"' EXIT
for i in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
# No sound card: Mono's player would spin a CPU for each message box's sound, so it gets ALSA's null device.
if ! ls /dev/snd/pcm* > /dev/null 2>&1; then
  echo 'pcm.!default { type null }' > "$data/alsa-null.conf"
  export ALSA_CONFIG_PATH="$data/alsa-null.conf"
fi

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
