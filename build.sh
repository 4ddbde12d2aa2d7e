#!/usr/bin/env bash
# Builds every required project (.ci/required) and the tests, then runs the tests under Mono.
# The last line it prints is the tests' result: "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
status=0
while read -r project; do
  [ -n "$project" ] || continue
  dotnet build "projects/$project/$project.csproj" -nologo -clp:ErrorsOnly || status=1
done < .ci/required
# The online services' stand-in the OnlineGateway test starts (an ASP.NET Core program, not in Pellarex.sln).
dotnet build stubs/ServiziOnline/ServiziOnline.csproj -nologo -clp:ErrorsOnly || status=1
dotnet build tests/Pellarex.Tests/Pellarex.Tests.csproj -nologo -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
mono "$runner" tests/Pellarex.Tests/bin/Debug/Pellarex.Tests.dll -noappdomain -parallel none | tee /tmp/pellarex-tests.log
summary=$(grep -E 'Total: [0-9]+' /tmp/pellarex-tests.log | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$summary" ] || { total=0; failed=1; errors=0; skipped=0; }
failed=$((failed + errors))
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ] || status=1
echo "$((total - failed - skipped)) passed, $failed failed"
exit $status
