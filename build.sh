#!/bin/sh
# builds both parts and the stand-ins of stubs/ beside ZaldeNia.exe, then runs the tests
set -e
cd "$(dirname "$0")"
OUT=002_ZaldeNia/bin/Debug/net48
dotnet build 002_ZaldeNia/ZaldeNia.csproj
dotnet build stubs/DialerEngine/DialerEngine.csproj
cp stubs/DialerEngine/bin/Debug/net48/DialerEngine.dll $OUT/
gcc -shared -fPIC -Wall -o $OUT/libole32.so stubs/ole32.c
gcc -shared -fPIC -Wall -o $OUT/libende.so stubs/ende.c
# Mono names another process by its executable: a copy of mono named ZaldeNia lets the program find a second start
cp "$(readlink -f "$(command -v mono)")" $OUT/ZaldeNia
