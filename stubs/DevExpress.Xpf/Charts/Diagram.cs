// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Base of every diagram: the series it shows.
    /// </summary>
    public abstract class Diagram : Control
    {
        protected Diagram()
        {
            Series = new ObservableCollection<Series>();
        }

        public ObservableCollection<Series> Series { get; private set; }

        /// <summary>
        /// Chart the diagram is attached to, null when detached.
        /// </summary>
        public ChartControl Chart { get; internal set; }
    }
}
