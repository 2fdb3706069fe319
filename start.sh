#!/usr/bin/env bash
# The README's start command: starts the local web host (stubs/webhost.sh), builds the program
# and starts it under Mono from its build output folder (TeamServers/ and CheckedOut/ are
# looked up there).
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/webhost.sh
dotnet build src/TeamServManager.csproj
cd src/bin/Debug/net48
MONO_IOMAP=all exec mono TeamServManager.exe
