#!/bin/bash
# Builds, starts the site and runs the tests against it; stops what it started.
set -e
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
trap '"$ROOT/scripts/stop.sh"' EXIT
"$ROOT/scripts/start.sh"
export SITE_URL="http://127.0.0.1:${PORT:-8080}"
dotnet test "$ROOT/tests/SiteTests/SiteTests.csproj" -nologo | tee "$ROOT/.run/test.log"
status=${PIPESTATUS[0]}
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+), Skipped: +([0-9]+).*/\2 passed, \1 failed, \3 skipped/p' "$ROOT/.run/test.log" | tail -1
exit $status
