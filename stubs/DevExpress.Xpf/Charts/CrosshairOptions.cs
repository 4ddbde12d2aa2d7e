// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    public class CrosshairOptions
    {
        public Brush ArgumentLineBrush { get; set; }

        public Brush ValueLineBrush { get; set; }

        public bool ShowArgumentLabels { get; set; }

        public bool ShowCrosshairLabels { get; set; }

        public bool ShowValueLabels { get; set; }

        public bool HighlightPoints { get; set; }
    }
}
