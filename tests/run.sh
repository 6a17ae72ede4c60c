#!/usr/bin/env bash
# Builds the site, starts it on its own port from a copy of the web folder with its own
# database, checks each job with curl, stops what it started and prints "N passed, N failed".
cd "$(dirname "$0")/.."
PORT=8091
B=http://127.0.0.1:$PORT
T=$(mktemp -d)
pass=0
fail=0
check() { if "${@:2}"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi; }
has() { [[ $1 == *"$2"* ]]; }

dotnet build src/Mvc_Quiz_System -nologo -v q > "$T/build.log" || { cat "$T/build.log"; echo "0 passed, 1 failed"; exit 1; }
cp -r src/Mvc_Quiz_System "$T/web"
rm -f "$T/web/App_Data/Database1.sqlite"
./start.sh $PORT "$T/web" > "$T/site.log" 2>&1 &
SITE=$!
trap 'kill $SITE; wait $SITE; rm -rf "$T"' EXIT
for i in $(seq 120); do curl -sf -o /dev/null $B/ && break; sleep 1; done

# The home page is the login form: HomeController was built by the kernel.
check "home page shows the login form" has "$(curl -s $B/)" '<form action="/Home/Redirect" method="post"><input name="__RequestVerificationToken"'

echo "$pass passed, $fail failed"
[ $fail -eq 0 ]
