#!/usr/bin/env bash
# Installs Debian's PostgreSQL when it is missing, starts its cluster and gives the user postgres
# the password that GOODHABBS_PG's default names. Safe to run again.
set -e
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
version=$(ls /usr/lib/postgresql | sort -V | tail -n 1)
pg_lsclusters -h | grep -q "^$version main" || pg_createcluster "$version" main >/dev/null
# A killed server leaves its pid and lock files, whose pid a new process may have taken: go by pg_isready.
if ! pg_isready -q; then
  rm -f "/var/lib/postgresql/$version/main/postmaster.pid" /var/run/postgresql/.s.PGSQL.5432.lock
  pg_ctlcluster "$version" main start
fi
runuser -u postgres -- psql -qc "ALTER USER postgres PASSWORD 'postgres'"
