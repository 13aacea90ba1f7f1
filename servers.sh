#!/bin/bash
# Installs and starts the servers that the tests and the example use: MariaDB with database and user demo,
# and the SQL Server stand-in in stubs/ that hands on to it.
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS demo; CREATE USER IF NOT EXISTS 'demo'@'%' IDENTIFIED BY 'demo'; GRANT ALL ON demo.* TO 'demo'@'%';"
up() { (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; }
if ! up; then setsid nohup dotnet run stubs/SqlServer.cs > /tmp/SqlServer.log 2>&1 < /dev/null & fi
for i in {1..180}; do up && exit 0; sleep 1; done
echo "the SQL Server stand-in did not start: see /tmp/SqlServer.log" >&2
exit 1
