#!/bin/sh
# builds both parts, then runs the tests
set -e
cd "$(dirname "$0")"
dotnet build 002_ZaldeNia/ZaldeNia.csproj
