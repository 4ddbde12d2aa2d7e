// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System.Windows;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Base of every axis: title, label pattern and the range shown.
    /// </summary>
    public abstract class Axis : DependencyObject
    {
        public AxisTitle Title { get; set; }

        public AxisLabel Label { get; set; }

        public Range WholeRange { get; set; }
    }
}
