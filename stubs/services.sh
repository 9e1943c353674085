# Sourced by start.sh and tests/run.sh: pieces both start the program's stand-ins with.

# No sound card: Mono's player would spin a CPU for each message box's sound, so it gets ALSA's null device (a card
# keeps its sound). $1: a folder for the setting's file.
null_sound_device() {
  if ! ls /dev/snd/pcm* > /dev/null 2>&1; then
    echo 'pcm.!default { type null }' > "$1/alsa-null.conf"
    export ALSA_CONFIG_PATH="$1/alsa-null.conf"
  fi
}

# The mail, SMS, messenger-bot and AI stand-ins (stubs/Mail, Sms, Bots, Ai; see README), built beforehand.
# Arguments: DATA SMTP IMAP SMS BOT AI [STT]; their process ids are left in $services.
start_services() {
  local data=$1 smtp=$2 imap=$3 sms=$4 bot=$5
  shift 5
  OPENSSL_CONF=$PWD/stubs/Mail/openssl.cnf dotnet stubs/Mail/bin/Release/net10.0/MailStandIn.dll "$smtp" "$imap" "$data/mail" > "$data/mail.log" 2>&1 &
  services=$!
  dotnet stubs/Sms/bin/Release/net10.0/SmsStandIn.dll "$sms" "$data/sms" > "$data/sms.log" 2>&1 &
  services="$services $!"
  dotnet stubs/Bots/bin/Release/net10.0/BotApiStandIn.dll "$bot" > "$data/bots.log" 2>&1 &
  services="$services $!"
  dotnet stubs/Ai/bin/Release/net10.0/AiStandIn.dll "$@" > "$data/ai.log" 2>&1 &
  services="$services $!"
  local i
  for i in $(seq 50); do (echo > "/dev/tcp/127.0.0.1/$imap") 2>/dev/null && break; sleep 0.2; done
  # Mono trusts the mail stand-in's certificate for localhost (its TLS store: one PEM per subject hash).
  mkdir -p "$HOME/.config/.mono/new-certs/Trust"
  cp "$data/mail/cert.pem" "$HOME/.config/.mono/new-certs/Trust/$(openssl x509 -in "$data/mail/cert.pem" -noout -subject_hash).0"
}
