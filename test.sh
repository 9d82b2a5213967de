#!/bin/bash
# Builds and starts DrillDownHighchart through run.sh, tests it over HTTP as the page calls it, then stops it.
cd "$(dirname "$0")"
./run.sh > run.log 2>&1 &
run=$!
trap 'kill $run' EXIT
passed=0 failed=0
call() {
  curl -s -X POST -H 'Content-Type: application/json; charset=utf-8' -d "$2" "http://127.0.0.1:8080/Services/WebServiceChart.asmx/$1"
}
check() {
  if [ "$3" = "$2" ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL $1: got $3"; fi
}
for i in $(seq 180); do
  [ "$(call GetTotalDetail '{"intSystemId":1,"intLoggedinUserId":10,"AgeType":"none"}')" = '{"d":[]}' ] && break
  sleep 1
done

check "GetTotal gives the buckets with their counts and drilldown ids" \
  '{"d":[{"Age":"0-30","AgeCount":3,"drilldown":"Age0-30"},{"Age":"31-60","AgeCount":1,"drilldown":"Age31-60"},{"Age":"61-90","AgeCount":3,"drilldown":"Age61-90"}]}' \
  "$(call GetTotal '{"intSystemId":1,"intLoggedinUserId":10}')"
check "GetTotalDetail gives one bucket's names and counts" \
  '{"d":[{"Age":"Age0-30","Name":"Anna","AgeCount":2},{"Age":"Age0-30","Name":"Ben","AgeCount":1}]}' \
  "$(call GetTotalDetail '{"intSystemId":1,"intLoggedinUserId":10,"AgeType":"0-30"}')"
check "both ids select the rows" \
  '{"d":[{"Age":"0-30","AgeCount":1,"drilldown":"Age0-30"}]} {"d":[{"Age":"Age31-60","Name":"Eve","AgeCount":1}]}' \
  "$(call GetTotal '{"intSystemId":1,"intLoggedinUserId":20}') $(call GetTotalDetail '{"intSystemId":2,"intLoggedinUserId":10,"AgeType":"31-60"}')"
check "ids or a bucket without rows give empty lists" '{"d":[]} {"d":[]}' \
  "$(call GetTotal '{"intSystemId":9,"intLoggedinUserId":9}') $(call GetTotalDetail '{"intSystemId":1,"intLoggedinUserId":10,"AgeType":"none"}')"
check "Example.aspx draws a drilldown column per bucket" '0-30 31-60 61-90' "$(chromium --headless --no-sandbox --disable-gpu \
  --disable-background-networking --user-data-dir="$(mktemp -d)" --virtual-time-budget=10000 --dump-dom \
  http://127.0.0.1:8080/Example.aspx 2>/dev/null | grep -o 'drilldown-axis-label">[^<]*' | cut -d '>' -f 2 | xargs)"
check "GetTotal reports a database it can't reach as an error" '{"Message":' \
  "$(pkill -f stubs/sqlserver.py; call GetTotal '{"intSystemId":1,"intLoggedinUserId":10}' | cut -c 1-11)"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
