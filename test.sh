#!/usr/bin/env bash
# Installs what is missing (as root), starts MariaDB with the tests' database and user, builds,
# and runs the tests under Mono with a virtual display.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null || ! command -v mariadbd >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth mariadb-server
fi
service mariadb start
mysql -e "CREATE DATABASE IF NOT EXISTS leg_test; CREATE USER IF NOT EXISTS 'leg_test'@'localhost' IDENTIFIED BY 'leg_test'; GRANT ALL ON leg_test.* TO 'leg_test'@'localhost';"
dotnet build examples/ToolsetHost
dotnet build tests
sPackages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a mono "$sPackages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Legends_Info_Plugin.Tests.dll -parallel none
