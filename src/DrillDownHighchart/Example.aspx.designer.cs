namespace DrillDownHighchart
{
    public partial class DrilldownExample
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
