#!/usr/bin/env bash
# Builds the library, the manager, the stand-ins and the tests.
#   ./build.sh        build everything
#   ./build.sh test   build everything, then run every test under Mono (xvfb-run gives WinForms a display)
set -euo pipefail
cd "$(dirname "$0")"

make -s -C stubs/winapi
dotnet build DioVISTAMgr.sln -c Release -nologo -v q

if [ "${1:-}" = "test" ]; then
    # -noshadow: the tests run from their own folder, where Mono finds the stand-ins (lib*.so) beside the dlls
    packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
    xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
        tests/*/bin/Release/net48/*.Tests.dll -parallel none -noshadow
fi
