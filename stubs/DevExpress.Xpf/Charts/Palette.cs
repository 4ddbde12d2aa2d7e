// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System.Collections.Generic;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Colours given to the series points in turn.
    /// </summary>
    public abstract class Palette
    {
        protected Palette()
        {
            Colors = new List<Color>();
        }

        public List<Color> Colors { get; private set; }
    }
}
