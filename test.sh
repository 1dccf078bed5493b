#!/usr/bin/env bash
# Builds everything and runs the tests under Xvfb from the repository root.
set -euo pipefail
cd "$(dirname "$(readlink -f "$0")")"
dotnet build FenviRa.slnx
export MONO_IOMAP=all
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/FenviRa.Tests/bin/Debug/net48/FenviRa.Tests.dll -parallel none
