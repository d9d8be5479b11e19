#!/usr/bin/env bash
# Builds the solution and runs all tests under Mono; installs Debian's Mono when it is missing.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null; then
    if [ "$(id -u)" -eq 0 ]; then SUDO=""; else SUDO="sudo"; fi
    $SUDO apt-get update -q
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -q mono-devel
fi
dotnet build Benchmark.slnx -c Debug -nologo -v quiet
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow -noappdomain "$@"
