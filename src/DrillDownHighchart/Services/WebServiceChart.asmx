<%@ WebService Language="C#" CodeBehind="WebServiceChart.asmx.cs" Class="DrillDownHighchart.Services.WebServiceChart" %>
