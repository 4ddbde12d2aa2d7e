// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Cartesian 2D diagram; Rotated swaps the axes, so bars grow horizontally.
    /// </summary>
    public class XYDiagram2D : Diagram
    {
        public AxisX2D AxisX { get; set; }

        public AxisY2D AxisY { get; set; }

        public bool Rotated { get; set; }
    }
}
