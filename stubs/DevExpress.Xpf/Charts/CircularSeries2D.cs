// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Base of the radar and polar series.
    /// </summary>
    public abstract class CircularSeries2D : Series
    {
    }
}
