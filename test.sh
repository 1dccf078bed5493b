#!/usr/bin/env bash
# Builds everything and runs the tests under Xvfb from the repository root.
set -euo pipefail
cd "$(dirname "$(readlink -f "$0")")"
dotnet build FenviRa.slnx
export MONO_IOMAP=all
# The settings of the test run live in fresh folders.
export XDG_DATA_HOME=$(mktemp -d) XDG_CONFIG_HOME=$(mktemp -d)
xvfb-run -a mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/FenviRa.Tests/bin/Debug/net48/FenviRa.Tests.dll -parallel none -noshadow -noappdomain
