#!/usr/bin/env bash
# Starts the school's web service stand-in with its sample data, then the phone pointed at it (extra arguments, such as
# --boot, go to the phone); the service stops when the phone quits.
set -e
cd "$(dirname "$0")/../.."
dotnet build stubs/SchoolService/SchoolService.csproj -v q -nologo >/dev/null
dotnet build stubs/Device/Device.csproj -v q -nologo >/dev/null
dotnet run --no-build --project stubs/SchoolService -- stubs/SchoolService/sample-data.json --port 5443 >/dev/null &
service=$!
trap 'kill $service' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/5443) 2>/dev/null; do sleep 0.2; done
dotnet run --no-build --project stubs/Device -- --pref DirectoryUrl_Key=localhost:5443 \
    --pref PaymentGatewayUrl_Key=https://localhost:5443/api/v1/tokens/jsonp "$@"
