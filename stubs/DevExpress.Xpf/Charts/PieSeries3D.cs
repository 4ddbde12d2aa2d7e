// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    public class PieSeries3D : PieSeries
    {
        public Pie3DModel Model { get; set; }

        /// <summary>
        /// Depth of the pie as a share of its radius.
        /// </summary>
        public double DepthTransform { get; set; }
    }
}
