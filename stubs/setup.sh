#!/usr/bin/env bash
# Installs what the build and the runs need (Debian's aapt for the Android resources, MariaDB and PHP for
# the server stand-in), starts MariaDB, loads stubs/server's schema and seed anew, and serves the api
# stand-in on 127.0.0.1:8080. What is already installed or running is left as it is.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
packages="curl aapt android-framework-res mariadb-server php-cli php-mysql"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $packages >/dev/null
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    service mariadb start >/dev/null
fi
mariadb < "$here/server/schema.sql"
mariadb < "$here/server/seed.sql"
if ! curl -s -o /dev/null http://127.0.0.1:8080/api/api.php; then
    nohup php -d post_max_size=256M -S 127.0.0.1:8080 -t "$here/server" >/tmp/api-stand-in.log 2>&1 &
    for _ in $(seq 50); do curl -s -o /dev/null http://127.0.0.1:8080/api/api.php && break; sleep 0.1; done
fi
