#!/bin/bash
# Installs and starts the servers that the tests and the example use: MariaDB with database and user demo.
set -e
if ! command -v mariadbd >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS demo; CREATE USER IF NOT EXISTS 'demo'@'%' IDENTIFIED BY 'demo'; GRANT ALL ON demo.* TO 'demo'@'%';"
