#!/usr/bin/env bash
# Installs MariaDB from Debian's packages when it is missing, starts it when it is not running,
# and creates the vmgold database from db/schema.sql when it does not exist.
set -e
if ! dpkg -s mariadb-server >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
mysqladmin -uroot status >/dev/null 2>&1 || service mariadb start
if ! mysql -uroot -e "USE vmgold" 2>/dev/null; then
  mysql -uroot -e "CREATE DATABASE vmgold"
  mysql -uroot vmgold < "$(dirname "$0")/schema.sql"
fi
