// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Chart host: holds one Diagram, a Legend, Titles and the crosshair and palette settings.
    /// </summary>
    public class ChartControl : Control
    {
        private Diagram mDiagram;

        public ChartControl()
        {
            Titles = new ObservableCollection<Title>();
        }

        /// <summary>
        /// Replacing the diagram drops the previous one together with its series.
        /// </summary>
        public Diagram Diagram
        {
            get { return mDiagram; }
            set
            {
                if (mDiagram != null)
                {
                    mDiagram.Chart = null;
                }
                mDiagram = value;
                if (mDiagram != null)
                {
                    mDiagram.Chart = this;
                }
                UpdateData();
            }
        }

        public Legend Legend { get; set; }

        public ObservableCollection<Title> Titles { get; private set; }

        public bool CrosshairEnabled { get; set; }

        public CrosshairOptions CrosshairOptions { get; set; }

        public ChartAnimationMode AnimationMode { get; set; }

        public Palette Palette { get; set; }

        public event CustomDrawSeriesPointEventHandler CustomDrawSeriesPoint;

        /// <summary>
        /// Rebinds every series to its DataSource and raises CustomDrawSeriesPoint for each point,
        /// as a redraw does.
        /// </summary>
        public void UpdateData()
        {
            if (mDiagram == null)
            {
                return;
            }
            int colorIndex = 0;
            foreach (Series series in mDiagram.Series)
            {
                series.UpdatePoints();
                foreach (SeriesPoint point in series.Points)
                {
                    Color color = Palette != null && Palette.Colors.Count > 0 ? Palette.Colors[colorIndex++ % Palette.Colors.Count] : Colors.Gray;
                    CustomDrawSeriesPoint?.Invoke(this, new CustomDrawSeriesPointEventArgs(series, point, new DrawOptions { Color = color }));
                }
            }
            InvalidateVisual();
        }

        /// <summary>
        /// The stand-in draws no points, so no position is ever over a series.
        /// </summary>
        public ChartHitInfo CalcHitInfo(Point point)
        {
            return new ChartHitInfo();
        }
    }
}
