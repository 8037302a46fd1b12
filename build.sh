#!/bin/sh
# builds both parts and the stand-ins of stubs/ beside ZaldeNia.exe, then runs the tests
set -e
cd "$(dirname "$0")"
OUT=ZaldeNia/bin/Debug/net48
TESTS=tests/ZaldeNia.Tests/bin/Debug/net48
dotnet build tests/ZaldeNia.Tests/ZaldeNia.Tests.csproj
dotnet build stubs/DialerEngine/DialerEngine.csproj
for dir in $OUT $TESTS; do
    cp stubs/DialerEngine/bin/Debug/net48/DialerEngine.dll $dir/
    gcc -shared -fPIC -Wall -o $dir/libole32.so stubs/ole32.c
    gcc -shared -fPIC -Wall -o $dir/libende.so stubs/ende.c
done
# Mono names another process by its executable: a copy of mono named ZaldeNia lets the program find a second start
cp "$(readlink -f "$(command -v mono)")" $OUT/ZaldeNia
# the runner sits beside the tests, so that the program's folder (Application.StartupPath) is theirs
cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/* $TESTS/
MONO_IOMAP=all LD_LIBRARY_PATH=$PWD/$TESTS xvfb-run -a mono $TESTS/xunit.console.exe $TESTS/ZaldeNia.Tests.dll -noappdomain \
    | tee $TESTS/results.txt
awk -F'[:,] *' '/Total:/ { found = 1; failed = $6 + $4; print $2 - $6 - $8 " passed, " failed " failed" }
    END { exit (!found || failed > 0) }' $TESTS/results.txt
