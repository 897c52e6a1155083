#!/usr/bin/env bash
# STAND-IN for a real printer: CUPS with cups-pdf's printer "PDF". Installs them when missing,
# starts cupsd and adds the printer; a report printed to "PDF" lands as a PDF file in $HOME/PDF,
# which pdftotext reads.
set -eu
if ! command -v cupsd >/dev/null || [ ! -e /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q cups printer-driver-cups-pdf poppler-utils
fi
pgrep -x cupsd >/dev/null || cupsd
for _ in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
echo "printer PDF ready; printed reports go to $HOME/PDF"
