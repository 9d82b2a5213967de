<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Example.aspx.cs" Inherits="DrillDownHighchart.DrilldownExample" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Drilldown example</title>
    <script src="node_modules/highcharts/highcharts.js"></script>
    <script src="node_modules/highcharts/modules/drilldown.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="chart"></div>
    </form>
    <script>
        var intSystemId = 1, intLoggedinUserId = 10;
        function post(method, args) {
            return fetch('Services/WebServiceChart.asmx/' + method, {
                method: 'POST',
                headers: { 'Content-Type': 'application/json; charset=utf-8' },
                body: JSON.stringify(args)
            }).then(function (r) { return r.json(); }).then(function (r) { return r.d; });
        }
        post('GetTotal', { intSystemId: intSystemId, intLoggedinUserId: intLoggedinUserId }).then(function (rows) {
            Highcharts.chart('chart', {
                chart: {
                    type: 'column',
                    events: {
                        drilldown: function (e) {
                            var chart = this;
                            post('GetTotalDetail', { intSystemId: intSystemId, intLoggedinUserId: intLoggedinUserId, AgeType: e.point.name }).then(function (names) {
                                chart.addSeriesAsDrilldown(e.point, {
                                    id: names[0].Age,
                                    name: e.point.name,
                                    data: names.map(function (n) { return [n.Name, n.AgeCount]; })
                                });
                            });
                        }
                    }
                },
                title: { text: 'Items by age' },
                xAxis: { type: 'category' },
                series: [{
                    name: 'Items',
                    data: rows.map(function (r) { return { name: r.Age, y: r.AgeCount, drilldown: r.drilldown }; })
                }]
            });
        });
    </script>
</body>
</html>
