// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.


namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Diagram for 2D pie and doughnut series.
    /// </summary>
    public class SimpleDiagram2D : Diagram
    {
    }
}
