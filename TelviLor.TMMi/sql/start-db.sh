#!/usr/bin/env bash
# Installs Debian's mariadb-server when missing, starts it in the background, loads the schema
# telvilor.tmmi and creates the login that appsettings.json connects with.
set -e
cd "$(dirname "$0")"
if ! command -v mariadbd >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    nohup mariadbd-safe --user=mysql >/dev/null 2>&1 &
    for i in $(seq 1 60); do
        mariadb-admin ping >/dev/null 2>&1 && break
        sleep 1
    done
fi
mariadb < telvilor.tmmi.sql
mariadb -e "CREATE USER IF NOT EXISTS 'tmmi'@'%' IDENTIFIED BY 'tmmi'; GRANT ALL ON \`telvilor.tmmi\`.* TO 'tmmi'@'%';"
