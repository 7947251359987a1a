#!/usr/bin/env bash
# One entry point for the README's commands:
#   ./run.sh test     install what is missing, build everything, run the tests
#   ./run.sh app [function …] [model[=version] …]   start the instrument stand-in (the four-channel
#                     unit's channel functions, default pH&ISE Cond RTD Bio, and any single-channel
#                     models), then the program; the stand-in stops when the program ends
#   ./run.sh example  start the graph library's example
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
RUNNER="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# The program and the stand-in share one Mono registry (each test run has its own, so a running
# program never finds the tests' stand-in); Mono's SerialPort opens the stand-in's pty only with
# the shim preloaded.
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-/tmp/us2b-registry}"
SHIM="$ROOT/stubs/ptyshim/bin/ptyshim.so"

install() {
    local missing=()
    command -v mono >/dev/null || missing+=(mono-complete)
    command -v xvfb-run >/dev/null || missing+=(xvfb xauth)
    command -v socat >/dev/null || missing+=(socat)
    command -v gcc >/dev/null || missing+=(gcc libc6-dev)
    if [ ${#missing[@]} -gt 0 ]; then
        local sudo=""; [ "$(id -u)" -ne 0 ] && sudo=sudo
        $sudo apt-get update -q
        DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q "${missing[@]}"
    fi
}

build() {
    dotnet build US2B.sln -nologo -v q
    mkdir -p stubs/ptyshim/bin
    gcc -shared -fPIC -O2 -o "$SHIM" stubs/ptyshim/ptyshim.c -ldl
}

case "${1:-test}" in
    test)
        install
        build
        MONO_REGISTRY_PATH=$(mktemp -d /tmp/us2b-registry-test.XXXXXX)
        trap 'rm -rf "$MONO_REGISTRY_PATH"' EXIT
        # No app domain: Mono's unload of one waits without end for a thread or finalizer that
        # does not stop, and once hung after every test had passed.
        xvfb-run -a env LD_PRELOAD="$SHIM" mono "$RUNNER" tests/bin/Debug/net48/US2B.Tests.dll -appdomains denied
        ;;
    app)
        install
        build
        # The stand-in runs while its input is open, which this script holds until the program
        # ends (or this script dies); it prints its port once it is registered.
        coproc INSTRUMENT { exec mono stubs/instrument/bin/Debug/net48/Instrument.exe "${@:2}"; }
        instrument_pid=$INSTRUMENT_PID
        read -r ready <&"${INSTRUMENT[0]}" || { echo "The stand-in did not start." >&2; exit 1; }
        echo "$ready"
        program=(env LD_PRELOAD="$SHIM" mono 002_ralviVo/bin/Debug/net48/US2BApplication.exe)
        [ -n "${DISPLAY:-}" ] || program=(xvfb-run -a "${program[@]}")
        status=0
        "${program[@]}" || status=$?
        [ -z "${INSTRUMENT[1]:-}" ] || exec {INSTRUMENT[1]}>&-
        wait "$instrument_pid" || true
        exit $status
        ;;
    example)
        install
        dotnet build 001_comixnerelrtgraphnet/example/RTGraphExample.csproj -nologo -v q
        program=(mono 001_comixnerelrtgraphnet/example/bin/Debug/net48/RTGraphExample.exe)
        [ -n "${DISPLAY:-}" ] || program=(xvfb-run -a -s "-screen 0 1700x1050x24" "${program[@]}")
        exec "${program[@]}"
        ;;
    *)
        echo "usage: $0 [test|app|example]" >&2
        exit 2
        ;;
esac
