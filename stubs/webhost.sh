#!/usr/bin/env bash
# Local web host: a stand-in for the web host a user rents for the Team Server, made of real
# Debian packages, each on loopback. Starts what is not running yet (safe to run again):
#   MariaDB   database "teamserv", user "teamserv" / password "teamserv" (host "localhost"),
#             sql_mode '' as the installer's schema expects
#   FTP       pyftpdlib on 127.0.0.1:21, user "teamserv" / password "teamserv",
#             root $TEAMSERV_HOST (default /tmp/teamserv-host) holding wwwroot/Files/
#   Web       php -S 127.0.0.1:8080 serving $TEAMSERV_HOST/wwwroot (home page http://127.0.0.1:8080)
set -euo pipefail
root="${TEAMSERV_HOST:-/tmp/teamserv-host}"
mkdir -p "$root/wwwroot/Files"

listening() { (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

wait_for() {
  for _ in $(seq 1 50); do listening "$1" && return 0; sleep 0.2; done
  echo "nothing answers on port $1" >&2; return 1
}

mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS teamserv;
  CREATE USER IF NOT EXISTS 'teamserv'@'localhost' IDENTIFIED BY 'teamserv';
  GRANT ALL ON teamserv.* TO 'teamserv'@'localhost';
  SET GLOBAL sql_mode='';"

if ! listening 21; then
  nohup /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 21 -w -u teamserv -P teamserv -d "$root" \
    > "$root/ftp.log" 2>&1 &
  wait_for 21
fi

if ! listening 8080; then
  nohup php -S 127.0.0.1:8080 -t "$root/wwwroot" > "$root/web.log" 2>&1 &
  wait_for 8080
fi
echo "Local web host: FTP 127.0.0.1:21, web http://127.0.0.1:8080, root $root"
