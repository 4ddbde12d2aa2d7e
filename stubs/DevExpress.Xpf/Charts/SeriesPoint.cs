// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System.Windows;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// One point of a series; Tag is the data item it was built from.
    /// </summary>
    public class SeriesPoint : DependencyObject
    {
        public object Argument { get; set; }

        public double Value { get; set; }

        public object Tag { get; set; }
    }
}
