#!/usr/bin/env bash
# The test command: installs what the tests need, starts the local PostgreSQL cluster, runs dotnet test.
set -euo pipefail
cd "$(dirname "$0")/.."

missing=""
dpkg -s libgdiplus >/dev/null 2>&1 || missing="$missing libgdiplus"
command -v pg_lsclusters >/dev/null 2>&1 || missing="$missing postgresql"
if [ -n "$missing" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

cluster=$(pg_lsclusters --no-header | head -n 1)
read -r pg_version pg_name pg_port _ <<<"$cluster"
pg_lsclusters --no-header | grep -q online || pg_ctlcluster "$pg_version" "$pg_name" start
su postgres -c "psql -q -c \"alter role postgres password 'postgres'\""

export CMDP_PG_CONN="Host=127.0.0.1;Port=$pg_port;Username=postgres;Password=postgres"
dotnet test cmd_parser.slnx
