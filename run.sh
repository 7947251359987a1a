#!/usr/bin/env bash
# One entry point for the README's commands:
#   ./run.sh test     install what is missing, build everything, run the tests
#   ./run.sh app      start the program (completed by a later issue)
#   ./run.sh example  start the graph library's example (completed by a later issue)
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
RUNNER="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"

install() {
    local missing=()
    command -v mono >/dev/null || missing+=(mono-complete)
    command -v xvfb-run >/dev/null || missing+=(xvfb xauth)
    if [ ${#missing[@]} -gt 0 ]; then
        local sudo=""; [ "$(id -u)" -ne 0 ] && sudo=sudo
        $sudo apt-get update -q
        DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q "${missing[@]}"
    fi
}

build() {
    dotnet build US2B.sln -nologo -v q
}

case "${1:-test}" in
    test)
        install
        build
        xvfb-run -a mono "$RUNNER" tests/bin/Debug/net48/US2B.Tests.dll
        ;;
    app)
        echo "The program does not start yet: its start and main window are still missing." >&2
        exit 1
        ;;
    example)
        echo "The graph library's example is not written yet." >&2
        exit 1
        ;;
    *)
        echo "usage: $0 [test|app|example]" >&2
        exit 2
        ;;
esac
