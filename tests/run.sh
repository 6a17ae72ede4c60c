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
ends() { [[ $1 == *"$2" ]]; }
db() { sqlite3 "$T/web/App_Data/Database1.sqlite" "$1"; }
# GET or POST with the session of cookie jar $1; prints the page, then the redirect's URL if any.
go() { curl -s -b "$T/$1" -c "$T/$1" -w '%{redirect_url}' "${@:2}"; }
login() {
    local token=$(go "$1" $B/ | sed -n 's/.*name="__RequestVerificationToken" type="hidden" value="\([^"]*\)".*/\1/p')
    go "$1" --data-urlencode "__RequestVerificationToken=$token" -d "Username=$2&Password=$3" $B/Home/Redirect
}

dotnet build src/Mvc_Quiz_System -nologo -v q > "$T/build.log" || { cat "$T/build.log"; echo "0 passed, 1 failed"; exit 1; }
cp -r src/Mvc_Quiz_System "$T/web"
rm -f "$T/web/App_Data/Database1.sqlite"
./start.sh $PORT "$T/web" > "$T/site.log" 2>&1 &
SITE=$!
trap 'kill $SITE; wait $SITE; rm -rf "$T"' EXIT
for i in $(seq 120); do curl -sf -o /dev/null $B/ && break; sleep 1; done

# The home page is the login form: HomeController was built by the kernel.
check "home page shows the login form" has "$(curl -s $B/)" '<form action="/Home/Redirect" method="post"><input name="__RequestVerificationToken"'

# Register stores the user and goes back to the login page.
check "register stores the user" ends "$(go ann -d 'FirstName=Ann&LastName=Lee&Username=ann&Password=pw&r1=user' $B/Home/Register1)" "$B/"
check "registered user's row" [ "$(db "SELECT FirstName, LastName, Password, Status FROM UserInfo WHERE Username = 'ann'")" = "Ann|Lee|pw|user" ]
go adm -d 'FirstName=Al&LastName=Ma&Username=al&Password=secret&r1=admin' $B/Home/Register1 > /dev/null

# Log in: a user lands on User/Index, an admin on Admin/Index, a wrong password on Home/Index.
check "a user logs in to User/Index" ends "$(login ann ann pw)" "$B/User"
check "an admin logs in to Admin/Index" ends "$(login adm al secret)" "$B/Admin"
check "a wrong password goes back to Home/Index" ends "$(login other al wrong)" "$B/"
check "an empty user name is refused" has "$(login other '' pw)" "<li>User Name is Required</li>"

# Check a user name: free or taken.
check "a free user name" [ "$(go other "$B/Home/CheckUserName?un=bob")" = true ]
check "a taken user name" [ "$(go other "$B/Home/CheckUserName?un=ann")" = false ]

echo "$pass passed, $fail failed"
[ $fail -eq 0 ]
