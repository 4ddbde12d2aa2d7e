// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Cartesian 3D diagram with the spacing of bars and series.
    /// </summary>
    public class XYDiagram3D : Diagram
    {
        public AxisX3D AxisX { get; set; }

        public AxisY3D AxisY { get; set; }

        public double BarDistance { get; set; }

        public int BarDistanceFixed { get; set; }

        public double SeriesDistance { get; set; }
    }
}
