// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Label of the axis values; TextPattern uses the chart placeholders ({V}, {A}).
    /// </summary>
    public class AxisLabel
    {
        public string TextPattern { get; set; }
    }
}
