// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System.Windows;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Base of the pie series. ExplodedDistance is attached to each SeriesPoint: the share of the
    /// radius by which its slice is pulled out.
    /// </summary>
    public abstract class PieSeries : Series
    {
        public static readonly DependencyProperty ExplodedDistanceProperty = DependencyProperty.RegisterAttached("ExplodedDistance", typeof(double), typeof(PieSeries), new PropertyMetadata(0.0));

        public static double GetExplodedDistance(SeriesPoint point)
        {
            return (double)point.GetValue(ExplodedDistanceProperty);
        }

        public static void SetExplodedDistance(SeriesPoint point, double value)
        {
            point.SetValue(ExplodedDistanceProperty, value);
        }

        public double HoleRadiusPercent { get; set; }
    }
}
