#!/bin/bash
# Installs what the site needs (Debian packages, jQuery from npm), builds it, starts MariaDB on
# 127.0.0.1 when it is not running, and loads the database from db/. Sourced by start.sh.
set -e
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN="$ROOT/.run"
mkdir -p "$RUN"
if ! command -v mono >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null \
    || ! command -v mysqld_safe >/dev/null || ! command -v pdftotext >/dev/null; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete mono-fastcgi-server4 nginx-light mariadb-server poppler-utils
fi
if [ ! -f "$ROOT/node_modules/jquery/dist/jquery.min.js" ]; then
  (cd "$ROOT" && npm install --no-audit --no-fund)
fi
mkdir -p "$ROOT/src/PRISM/Scripts" "$ROOT/src/PRISM/TempPhotos" "$ROOT/src/PRISM/default/DataControls"
cp "$ROOT/node_modules/jquery/dist/jquery.min.js" "$ROOT/src/PRISM/Scripts/jquery.min.js"
cp "$ROOT/stubs/calendarDateInput/calendarDateInput.js" "$ROOT/src/PRISM/default/DataControls/calendarDateInput.js"
dotnet build "$ROOT/src/PRISM.csproj" -nologo -v q

if ! mysqladmin --protocol=socket ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  nohup mysqld_safe --bind-address=127.0.0.1 >"$RUN/mysqld.log" 2>&1 &
  echo $! >"$RUN/mysqld.pid"
  for i in $(seq 60); do mysqladmin --protocol=socket ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot -e "CREATE DATABASE IF NOT EXISTS ECAP; CREATE USER IF NOT EXISTS 'ecap'@'127.0.0.1' IDENTIFIED BY 'ecap'; GRANT ALL ON ECAP.* TO 'ecap'@'127.0.0.1';"
for f in "$ROOT"/db/[0-9]*.sql; do mysql -uroot ECAP <"$f"; done
