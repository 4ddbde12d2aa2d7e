// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System;

namespace DevExpress.Xpf.Charts
{
    public class CustomDrawSeriesEventArgs : EventArgs
    {
        public CustomDrawSeriesEventArgs(Series series, DrawOptions drawOptions)
        {
            Series = series;
            DrawOptions = drawOptions;
        }

        public Series Series { get; private set; }

        public DrawOptions DrawOptions { get; private set; }
    }
}
