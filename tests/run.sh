#!/bin/bash
# Builds everything, then runs all tests with the xunit console runner under Mono. Forms are
# opened, so run it where there is a display (xvfb-run -a bash tests/run.sh).
set -e
cd "$(dirname "$0")/.."
dotnet build Security.slnx -nologo -v q
export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/out" MONO_REGISTRY_PATH="$(mktemp -d)" PATH="$PWD/stubs/bin:$PATH"
set +e
mono tests/bin/xunit.console.exe tests/bin/Security.Tests.dll -noappdomain -noshadow | tee /tmp/xunit.out
rc=${PIPESTATUS[0]}
# The plain closing line: passed and failed counts.
awk '/Total: [0-9]+, Errors/ { gsub(",", ""); printf "%d passed, %d failed\n", $3 - $5 - $7 - $9, $5 + $7 }' /tmp/xunit.out
exit $rc
