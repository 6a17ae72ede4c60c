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

# Register stores the user, its password hashed, and goes back to the login page.
check "register stores the user" ends "$(go ann -d 'FirstName=Ann&LastName=Lee&Username=ann&Password=pw&r1=user' $B/Home/Register1)" "$B/"
check "registered user's row, password hashed" [ "$(db "SELECT FirstName, LastName, Password <> 'pw', Status FROM UserInfo WHERE Username = 'ann'")" = "Ann|Lee|1|user" ]
go adm -d 'FirstName=Al&LastName=Ma&Username=al&Password=secret&r1=admin' $B/Home/Register1 > /dev/null
go other -d 'FirstName=Eve&LastName=X&Username=eve&Password=pw&r1=admin' $B/Home/Register1 > /dev/null
check "once there is an admin, only an admin registers another" [ "$(db "SELECT count(*) FROM UserInfo WHERE Username = 'eve'")" = 0 ]
check "a taken user name is not registered again" has "$(go other -d 'Username=ann&Password=x&r1=user' $B/Home/Register1)" "<h2>Register</h2>"

# Log in: a user lands on User/Index, an admin on Admin/Index, a wrong password on Home/Index.
# Admin pages are for an admin, User pages for anyone logged in.
check "a user logs in to User/Index" ends "$(login ann ann pw)" "$B/User"
check "an admin logs in to Admin/Index" ends "$(login adm al secret)" "$B/Admin"
check "a wrong password goes back to Home/Index" ends "$(login other al wrong)" "$B/"
check "an unknown user name goes back to Home/Index" ends "$(login other nobody pw)" "$B/"
check "only an admin reaches Admin pages" ends "$(go ann $B/Admin/ViewUsers)" "$B/"
check "only a logged-in user reaches User pages" ends "$(go other $B/User/StartQuizC)" "$B/"
check "an empty user name is refused" has "$(login other '' pw)" "<li>User Name is Required</li>"

# Check a user name: free or taken.
check "a free user name" [ "$(go other "$B/Home/CheckUserName?un=bob")" = true ]
check "a taken user name" [ "$(go other "$B/Home/CheckUserName?un=ann")" = false ]

# Admin: add questions by hand (AddManually to Computer Science, AddMore to General Knowledge) and from a file.
go adm -d 'h1=cs&ques=Two+in+binary&a=1&b=10&c=11&d=100&correct=b' $B/Admin/AddManually > /dev/null
go adm -d 'h1=General+Knowledge&ques=Capital+of+France&a=Rome&b=Paris&c=Oslo&d=Bern&correct=b' $B/Admin/AddMore > /dev/null
check "AddManually stores a question in category 1" [ "$(db "SELECT Category, OptionB, Correct FROM Quiz WHERE Question = 'Two in binary'")" = "1|10|b" ]
check "AddMore stores a question in category 2" [ "$(db "SELECT Category FROM Quiz WHERE Question = 'Capital of France'")" = 2 ]
printf 'General Science\nWhat is H2O\nwater\nsalt\nair\nfire\na\nWhat is NaCl\nwater\nsalt\nair\nfire\nb\n' > "$T/quiz.txt"
go adm -F 'h1=General Science' -F "file=@$T/quiz.txt" $B/Admin/AddQuizFromFile > /dev/null
check "an upload stores each of its questions in category 3" \
    [ "$(db "SELECT group_concat(Question || ':' || OptionB || ':' || Correct) FROM Quiz WHERE Category = 3")" = "What is H2O:salt:a,What is NaCl:salt:b" ]
check "an upload with no file chosen goes back to Admin/Index" has "$(go adm -F 'h1=cs' -F 'file=@/dev/null' $B/Admin/AddQuizFromFile)" "<h2>Admin</h2>"

# Admin: view users, a category's first question, and its questions one by one, twice in one session.
check "ViewUsers lists a registered user" has "$(go adm $B/Admin/ViewUsers)" "<td>Ann</td><td>Lee</td><td>ann</td><td>user</td>"
check "ViewQuizGs shows the category's first question" has "$(go adm $B/Admin/ViewQuizGs)" "<h2>What is H2O</h2>"
browse=""
for i in 1 2 3 4; do browse+="$(go adm $B/Admin/ViewQuizG | sed -n 's|^<h2>\([^<]*\)</h2>$|\1|p; s|.*\(/Admin\)$|\1|p');"; done
check "browsing a category ends on Index, and the next browse starts again" [ "$browse" = "What is H2O;What is NaCl;/Admin;What is H2O;" ]
check "browsing another category starts at its first question" has "$(go adm $B/Admin/ViewQuizC)" "<h2>Two in binary</h2>"

# Admin: edit a question, then delete it.
id=$(db "SELECT Id FROM Quiz WHERE Category = 2")
check "Edit shows the question's values" has "$(go adm $B/Admin/Edit/$id)" '<input name="b" value="Paris" />'
go adm -d "Id=$id&ques=Capital+of+Italy&a=Rome&b=Paris&c=Oslo&d=Bern&correct=a" $B/Admin/Edit1 > /dev/null
check "Edit1 changes the stored question" [ "$(db "SELECT Question, OptionA, Correct FROM Quiz WHERE Id = $id")" = "Capital of Italy|Rome|a" ]
go adm $B/Admin/Delete/$id > /dev/null
check "Delete removes the question" [ "$(db "SELECT count(*) FROM Quiz WHERE Id = $id")" = 0 ]
check "deleting it again answers not found" [ "$(curl -s -b "$T/adm" -o /dev/null -w '%{http_code}' $B/Admin/Delete/$id)" = 404 ]

# User (logged in as ann above): the General Science quiz, answered once right (a) and once wrong (a).
go ann $B/User/StartQuizG > /dev/null
check "a quiz left mid-way gives way to another category's" has "$(go ann $B/User/StartQuizC)" "<h2>Two in binary</h2>"
go ann $B/User/StartQuizG > /dev/null
go ann -d op=a $B/User/StartQuizG > /dev/null
check "the quiz's last answer leads to ShowResult" ends "$(go ann -d op=a $B/User/StartQuizG)" "$B/User/ShowResult"
check "ShowResult shows 1 of 2" has "$(go ann $B/User/ShowResult)" $'<p>Questions: 2</p>\n<p>Correct answers: 1</p>'
check "the result is recorded" [ "$(db "SELECT Username, Category, TotalQuestions, Correct, Score FROM Result")" = "ann|General Science|2|1|1" ]
check "ShowResult again goes back to User/Index" ends "$(go ann $B/User/ShowResult)" "$B/User"
check "a second quiz starts from its first question" has "$(go ann $B/User/StartQuizC)" "<h2>Two in binary</h2>"
check "User/Index opens" has "$(go ann $B/User)" '<a href="/User/StartQuizCS">Computer Science</a>'
check "StartQuizCS opens" has "$(go ann $B/User/StartQuizCS)" '<a href="/User/StartQuizC">Start the quiz</a>'
check "QuizDetails opens" has "$(go ann $B/User/QuizDetails)" "<h2>How a quiz goes</h2>"

echo "$pass passed, $fail failed"
[ $fail -eq 0 ]
