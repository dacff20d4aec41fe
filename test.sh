#!/usr/bin/env bash
# Builds everything, starts the stand-ins and the site on a fresh database, runs the tests, stops what it started.
# Prints "N passed, N failed" last.
cd "$(dirname "$0")"
rm -rf "${RUN_DIR:-run}/db" web/BAK/*.bak
bash start.sh || { bash start.sh stop; echo "0 passed, 1 failed"; exit 1; }
dotnet test tests/SiteTests.csproj --nologo --logger "console;verbosity=normal" 2>&1 | tee "${RUN_DIR:-run}/test.log"
rc=${PIPESTATUS[0]}
bash start.sh stop
passed=$(grep -c '^\s*Passed ' "${RUN_DIR:-run}/test.log"); failed=$(grep -c '^\s*Failed ' "${RUN_DIR:-run}/test.log")
echo "$passed passed, $failed failed"
exit $rc
