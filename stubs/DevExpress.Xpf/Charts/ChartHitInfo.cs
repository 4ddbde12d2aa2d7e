// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// What lies under a chart position.
    /// </summary>
    public class ChartHitInfo
    {
        public bool InSeries { get { return Series != null; } }

        public Series Series { get; internal set; }

        public SeriesPoint SeriesPoint { get; internal set; }
    }
}
