/*
 * A control that links two NodeConnector hotspots with a four-point orthogonal polyline, exposed
 * through Points. Assigning SourceConnector or DestConnector adds this connection to that
 * connector's Connection list. That list is how a connector calls UpdatePoints when its hotspot
 * moves. The template's PART_Arrow part is looked up when the template is applied and released on
 * dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Pellarex.EstroAF.Graph
{
    public class NodeConnection : Control, IDisposable
    {
        /// <summary>
        /// Registered under the name SourceHotspot, not the CLR name. Each change adds this
        /// connection to the new connector's Connection list, so that connector's hotspot updates
        /// reach UpdatePoints.
        /// </summary>
        public static readonly DependencyProperty SourceConnectorProperty =
            DependencyProperty.Register("SourceHotspot", typeof(NodeConnector), typeof(NodeConnection), new FrameworkPropertyMetadata(null, (o, e) =>
            {
                NodeConnection c = (o as NodeConnection);
                c.SourceConnector.Connection.Add(c);
            }));
        public NodeConnector SourceConnector
        {
            get { return (NodeConnector)GetValue(SourceConnectorProperty); }
            set { SetValue(SourceConnectorProperty, value); }
        }

        /// <summary>
        /// Registered as DestHotspot. Like the source callback, it enrolls this connection with the
        /// newly assigned connector.
        /// </summary>
        public static readonly DependencyProperty DestConnectorProperty =
            DependencyProperty.Register("DestHotspot", typeof(NodeConnector), typeof(NodeConnection), new FrameworkPropertyMetadata(null, (o, e) =>
            {
                NodeConnection c = (o as NodeConnection);
                c.DestConnector.Connection.Add(c);
            }));
        public NodeConnector DestConnector
        {
            get { return (NodeConnector)GetValue(DestConnectorProperty); }
            set { SetValue(DestConnectorProperty, value); }
        }

        /// <summary>
        /// A new frozen collection replaces the value on every recompute instead of being edited,
        /// so anything bound to Points sees a fresh value each time.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(PointCollection), typeof(NodeConnection),
                new PropertyMetadata(null));
        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        private CurvedArrow mArrow;

        static NodeConnection()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeConnection), new FrameworkPropertyMetadata(typeof(NodeConnection)));
        }

        public NodeConnection()
        {
            this.Focusable = false;
        }

        /// <summary>
        /// Points are first computed here, except in the designer. Both connectors must already be
        /// set, because ComputeConnectionPoints reads both hotspots.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                mArrow = Template.FindName("PART_Arrow", this) as CurvedArrow;

                ComputeConnectionPoints();
            }
        }

        internal void UpdatePoints()
        {
            ComputeConnectionPoints();
        }

        /// <summary>
        /// The route starts at the source, bends twice and ends at the destination. If the span is
        /// wider than tall, both bends sit at the horizontal midpoint; otherwise, ties included,
        /// they sit at the vertical midpoint. Example: source (0,0) and dest (200,50) give (0,0),
        /// (100,0), (100,50), (200,50).
        /// </summary>
        private void ComputeConnectionPoints()
        {
            PointCollection connectionPoints = new PointCollection();
            connectionPoints.Add(this.SourceConnector.Hotspot);

            double horizontalLenght = Math.Abs(this.DestConnector.Hotspot.X - this.SourceConnector.Hotspot.X);
            double verticalLenght = Math.Abs(this.DestConnector.Hotspot.Y - this.SourceConnector.Hotspot.Y);
            if (horizontalLenght > verticalLenght)
            {
                double halfHorizontalLenght = this.SourceConnector.Hotspot.X + (this.DestConnector.Hotspot.X - this.SourceConnector.Hotspot.X) / 2;
                connectionPoints.Add(new Point(halfHorizontalLenght, this.SourceConnector.Hotspot.Y));
                connectionPoints.Add(new Point(halfHorizontalLenght, this.DestConnector.Hotspot.Y));
            }
            else
            {
                double halfHeight = this.SourceConnector.Hotspot.Y + (this.DestConnector.Hotspot.Y - this.SourceConnector.Hotspot.Y) / 2;
                connectionPoints.Add(new Point(this.SourceConnector.Hotspot.X, halfHeight));
                connectionPoints.Add(new Point(this.DestConnector.Hotspot.X, halfHeight));
            }

            connectionPoints.Add(this.DestConnector.Hotspot);

            connectionPoints.Freeze();

            this.Points = connectionPoints;
        }

        /// <summary>
        /// Detaches bindings and handlers, disposes the arrow if it is disposable, and drops the
        /// points and template, so the control stops referencing its visuals.
        /// </summary>
        void IDisposable.Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            Pellarex.EstroAF.WPF.WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            (mArrow as IDisposable)?.Dispose();
            mArrow = null;

            this.Points = null;

            this.Template = null;
        }
    }
}
