#!/usr/bin/env bash
# Starts the program under Mono: builds it, starts the SQL Server stand-in and the licence-server stand-in
# on this machine, points the program's settings at them, then runs BellaVan.exe (on $DISPLAY, else under xvfb-run).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
sqlport=${BELLAVAN_SQL_PORT:-14330}
licport=${BELLAVAN_LICENSE_PORT:-5180}
data=${BELLAVAN_DATA:-$PWD/.data}
mkdir -p "$data/sql"

dotnet build 004_BellaVan/src/BellaVan.csproj -c Release -v q -nologo
dotnet build stubs/SqlServer/SqlServer.csproj -c Release -v q -nologo
dotnet build stubs/LicenseServer/LicenseServer.csproj -c Release -v q -nologo

dotnet stubs/SqlServer/bin/Release/net10.0/SqlServerStandIn.dll "$sqlport" "$data/sql" > "$data/sql-server.log" 2>&1 &
sql=$!
dotnet stubs/LicenseServer/bin/Release/net10.0/LicenseServerStandIn.dll "$licport" > "$data/license-server.log" 2>&1 &
lic=$!
trap 'kill $sql $lic 2>/dev/null' EXIT
source stubs/services.sh
null_sound_device "$data"
# The printer's stand-in: CUPS with a PDF queue (printer-driver-cups-pdf); a print lands as a PDF under ~/PDF.
if command -v cupsd > /dev/null; then
  pgrep -x cupsd > /dev/null || cupsd || true
  [ -n "$(lpstat -e 2>/dev/null)" ] || { lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd && lpadmin -d PDF; } || true
fi
# The mail, SMS, messenger-bot and AI stand-ins (see README); the program reaches them through its own settings.
smtpport=${BELLAVAN_SMTP_PORT:-2525}; imapport=${BELLAVAN_IMAP_PORT:-9993}; smsport=${BELLAVAN_SMS_PORT:-5181}
botport=${BELLAVAN_BOT_PORT:-5182}; aiport=${BELLAVAN_AI_PORT:-11434}; sttport=${BELLAVAN_STT_PORT:-8008}
for p in Mail Sms Bots Ai; do dotnet build stubs/$p/$p.csproj -c Release -v q -nologo; done
start_services "$data" "$smtpport" "$imapport" "$smsport" "$botport" "$aiport" "$sttport"
# The default SMS centre's address (BellaVan.exe.config) and the stand-in's connector template beside the program.
bin=004_BellaVan/src/bin/Release/net48
mkdir -p "$bin/Connectors"
sed "s#http://127.0.0.1:5181#http://127.0.0.1:$smsport#" stubs/Sms/connector.json > "$bin/Connectors/sms-standin.json"
python3 - "$bin/BellaVan.exe.config" "http://127.0.0.1:$smsport/SMSWebServerService.asmx" <<'PY'
import re, sys
path, url = sys.argv[1:]
text = open(path, encoding="utf-8").read()
name = "BellaVan_tc_iran_webservice_SMSWebServerService"
if name not in text:
    system = "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"
    text = re.sub(r"(<configuration>)", r'\1\n  <configSections>\n    <sectionGroup name="applicationSettings" type="System.Configuration.ApplicationSettingsGroup, '
        + system + '">\n      <section name="BellaVan.Properties.Settings" type="System.Configuration.ClientSettingsSection, ' + system
        + '" />\n    </sectionGroup>\n  </configSections>', text, count=1)
    text = text.replace("</configuration>", '  <applicationSettings>\n    <BellaVan.Properties.Settings>\n      <setting name="' + name
        + '" serializeAs="String">\n        <value></value>\n      </setting>\n    </BellaVan.Properties.Settings>\n  </applicationSettings>\n</configuration>')
text = re.sub(r'(name="' + name + r'" serializeAs="String">\s*<value>)[^<]*', lambda m: m.group(1) + url, text)
open(path, "w", encoding="utf-8").write(text)
PY
trap 'kill $sql $lic $services 2>/dev/null' EXIT
for i in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$sqlport") 2>/dev/null && break; sleep 0.2; done

# The program's server setting (what frmServerSetting saves) and the licence server's address, in Mono's
# registry; other values under those keys stay as they are.
setreg() {
  python3 - "$HOME/.mono/registry/CurrentUser/software/norrorasetting/$1/values.xml" "$2" "$3" <<'PY'
import os, sys, xml.etree.ElementTree as ET
path, name, value = sys.argv[1:]
os.makedirs(os.path.dirname(path), exist_ok=True)
root = ET.parse(path).getroot() if os.path.exists(path) else ET.Element("values")
for v in root.findall("value"):
    if v.get("name") == name:
        root.remove(v)
v = ET.SubElement(root, "value", name=name, type="string")
v.text = value
ET.ElementTree(root).write(path, encoding="utf-8")
PY
}
setreg database ServerName "127.0.0.1,$sqlport"
setreg database ServerUserID sa
setreg softlock ServerUrl "http://127.0.0.1:$licport"

exe=004_BellaVan/src/bin/Release/net48/BellaVan.exe
# On its own Xvfb a small window manager (openbox) activates the windows, as a desktop does.
if [ -n "${DISPLAY:-}" ]; then mono "$exe" "$@"
else xvfb-run -a -s "-screen 0 1920x1080x24" bash -c '(command -v openbox > /dev/null && openbox &); exec mono "$@"' - "$exe" "$@"; fi
# The program restarts itself after a new book, a restore or a server setting: the stand-ins stay up for the new
# process (not for its background /usb-guard, which runs on).
while pgrep -f "$exe\$" > /dev/null; do sleep 1; done
