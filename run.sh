#!/usr/bin/env bash
# Starts the built game here (./run.sh), or builds and runs the tests (./run.sh test): on an Xvfb
# display (started when none is set), with a multisampled GLX visual for PreferMultiSampling, the
# game pad stand-in (stubs/GamePad) and the sound device stand-in (stubs/OpenAL).
# Build the game first with: dotnet build MasterOfTheSevenTeas.sln
set -euo pipefail
root="$(cd "$(dirname "$0")" && pwd)"
if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:99
    if ! xdpyinfo >/dev/null 2>&1; then
        Xvfb "$DISPLAY" -screen 0 1920x1080x24 >/dev/null 2>&1 &
        for i in $(seq 50); do xdpyinfo >/dev/null 2>&1 && break; sleep 0.1; done
    fi
    # With no window manager to honour full screen, the game's window is moved over the whole display.
    [ "${1:-}" = test ] || ( for i in $(seq 60); do xdotool search --name '^MasterOfTheSevenTeas$' windowmove %@ 0 0 >/dev/null 2>&1 || true; sleep 0.5; done ) &
fi
# the first double-buffered visual with 4 samples, a 24-bit depth and an 8-bit stencil buffer
visual=$(glxinfo -v 2>/dev/null | awk '/^Visual ID:/ { id = $3 } /doubleBuffer=1/ { db = 1 } /depthSize=24 stencilSize=8/ { ds = 1 } /multiSample=4 / && db && ds { print "0x" id; exit } /^Visual ID:/ { db = 0; ds = 0 }') || true
[ -n "$visual" ] && export SDL_VIDEO_X11_VISUALID="$visual"
export ALSOFT_CONF="$root/stubs/OpenAL/alsoft.conf"
export MOTST_PAD_STANDIN=1
# .NET's default GC reserves one ~48 GB range, and llvmpipe's JIT code was seen mapped on both
# sides of it: more than the 4 GB that LLVM 15's aarch64 relocations span, and the
# process dies with a SIGSEGV in shader code. The segment GC shipped with .NET reserves as it grows.
export DOTNET_GCName=libclrgc.so
if [ "${1:-}" = test ]; then
    cd "$root"
    [ $# -gt 1 ] && exec dotnet test MasterOfTheSevenTeas.sln "${@:2}"
    # Should a test host still crash, the tests run in four groups, each with its own game in its
    # own process, and when a group's test host crashed, the tests of it that had not passed run
    # again, up to four more times. A test that failed counts as failed even if its host then
    # crashed.
    dotnet build MasterOfTheSevenTeas.sln
    status=0
    : > /tmp/motst-failed.log
    for group in "LoaderTests|ContentTests|EffectTests|HazardTests|MenuSlideTests|StartTests|MenuTests" MatchTests CampaignTests ModeTests; do
        filter="(FullyQualifiedName~${group//|/|FullyQualifiedName~})"
        for try in 1 2 3 4 5; do
            rc=0
            dotnet test MasterOfTheSevenTeas.sln --no-build --logger "console;verbosity=normal" --filter "$filter" 2>&1 | tee /tmp/motst-tests.log || rc=$?
            grep -E -A4 "^ *Failed MotST|Test host process crashed" /tmp/motst-tests.log >> /tmp/motst-failed.log || true
            grep -q "Test host process crashed" /tmp/motst-tests.log || break
            ! grep -q "^ *Failed MotST" /tmp/motst-tests.log || status=1
            for passed in $(sed -n 's/^ *Passed \(MotST[^ (]*\) \[.*/\1/p' /tmp/motst-tests.log); do
                filter="$filter&FullyQualifiedName!=$passed"
            done
        done
        [ "$rc" = 0 ] || status=1
    done
    # what failed or crashed, last, where a log's tail shows it
    cat /tmp/motst-failed.log
    exit $status
fi
cd "$root/001_MasterOfTheSevenTeas/bin/Debug/net10.0"
exec ./MasterOfTheSevenTeas "$@"
