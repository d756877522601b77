#!/usr/bin/env bash
# Installs and starts MariaDB when it is missing, loads example/people.sql, then runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
if [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS lorrevel;
    CREATE USER IF NOT EXISTS 'lorrevel'@'localhost' IDENTIFIED BY 'lorrevel';
    GRANT ALL ON lorrevel.* TO 'lorrevel'@'localhost';"
mariadb lorrevel < example/people.sql
dotnet test tests
