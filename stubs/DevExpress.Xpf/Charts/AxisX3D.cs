// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    public class AxisX3D : Axis
    {
    }
}
