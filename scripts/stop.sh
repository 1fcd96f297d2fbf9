#!/bin/bash
# Stops what start.sh started, by pid; "site" stops nginx and Mono and leaves MariaDB running.
RUN="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)/.run"
names="nginx fastcgi"
[ "$1" = site ] || names="$names mysqld"
for n in $names; do
  if [ -f "$RUN/$n.pid" ]; then
    pid=$(cat "$RUN/$n.pid")
    if [ $n = mysqld ]; then mysqladmin -uroot shutdown 2>/dev/null; fi
    kill "$pid" 2>/dev/null
    pkill -P "$pid" 2>/dev/null
    rm -f "$RUN/$n.pid"
  fi
done
exit 0
