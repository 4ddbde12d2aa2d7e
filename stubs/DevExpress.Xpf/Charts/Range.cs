// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Axis range; AutoSideMargins leaves room at both ends of the axis.
    /// </summary>
    public class Range
    {
        public bool AutoSideMargins { get; set; }
    }
}
