#!/bin/bash
# Builds and starts the site on http://127.0.0.1:${PORT:-8080}/ (nginx in front of
# fastcgi-mono-server4, MariaDB behind), loading db/ and the sample data in db/sample.sql.
set -e
source "$(dirname "${BASH_SOURCE[0]}")/setup.sh"
PORT="${PORT:-8080}"
FCGI_PORT=$((PORT + 1000))
mysql -uroot ECAP <"$ROOT/db/sample.sql"
"$ROOT/scripts/stop.sh" site
export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:"$ROOT/src/PRISM" /socket=tcp:127.0.0.1:$FCGI_PORT /printlog=false \
  >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
cat >"$RUN/nginx.conf" <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi_temp;
  proxy_temp_path $RUN/proxy; uwsgi_temp_path $RUN/uwsgi; scgi_temp_path $RUN/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT/src/PRISM;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_read_timeout 300;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
nginx -c "$RUN/nginx.conf" -p "$RUN"
for i in $(seq 120); do
  curl -sf -o /dev/null "http://127.0.0.1:$PORT/Examinations/ExamsIssuedCheques.aspx" && break
  sleep 1
done
echo "Site: http://127.0.0.1:$PORT/Examinations/ExamCellFinReport.aspx"
