#!/usr/bin/env bash
# Crea la base de datos de reemplazo (PostgreSQL) "enterprise" y carga, en orden, los scripts de esta carpeta.
# Uso: bash db/postgresql/crear.sh   (con el servidor PostgreSQL iniciado en localhost:5432)
set -euo pipefail
cd "$(dirname "$0")"
como_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else sudo -u postgres "$@"; fi; }
como_postgres psql -q -v ON_ERROR_STOP=1 <<'SQL'
DROP DATABASE IF EXISTS enterprise WITH (FORCE);
DROP ROLE IF EXISTS enterprise;
CREATE ROLE enterprise LOGIN PASSWORD 'enterprise';
CREATE DATABASE enterprise OWNER enterprise;
SQL
for script in [0-9]*.sql; do
    PGPASSWORD=enterprise psql -q -h localhost -U enterprise -d enterprise -v ON_ERROR_STOP=1 -f "$script"
done
echo "Base de datos enterprise creada"
