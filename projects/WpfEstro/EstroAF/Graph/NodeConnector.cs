/*
 * A connection endpoint that keeps Hotspot, its centre in the coordinates of the owning node's
 * graph, and passes each change on to every NodeConnection in its list. Until it has a parent
 * node, at least one connection and a non-zero size, it waits on LayoutUpdated and retries after
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System;

namespace Pellarex.EstroAF.Graph
{
    public class NodeConnector : Control, IDisposable
    {
        public static readonly DependencyProperty HotspotProperty =
            DependencyProperty.Register("Hotspot", typeof(Point), typeof(NodeConnector),
                new PropertyMetadata(new Point()));
        public Point Hotspot
        {
            get { return (Point)GetValue(HotspotProperty); }
            set { SetValue(HotspotProperty, value); }
        }

        internal NodeItem ParentNode { get; set; }
        /// <summary>
        /// Filled by the connector property callbacks in NodeConnection.
        /// </summary>
        internal List<NodeConnection> Connection { get; set; }

        static NodeConnector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeConnector), new FrameworkPropertyMetadata(typeof(NodeConnector)));
        }

        public NodeConnector()
        {
            this.Hotspot = new Point();
            this.Connection = new List<NodeConnection>();
            this.Focusable = false;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                SetHotpoint();
            }
        }

        /// <summary>
        /// When not ready, the handler is removed before being added, so repeated calls leave a
        /// single subscription. When ready, the centre is mapped into graph coordinates; for
        /// example, a 20x10 connector uses local point (10,5). ParentGraph must be a visual
        /// ancestor of this connector for TransformToAncestor to succeed.
        /// </summary>
        internal void SetHotpoint()
        {
            if (ParentNode == null || Connection.Count == 0 || this.ActualWidth == 0 || this.ActualHeight == 0)
            {
                this.LayoutUpdated -= NodeConnector_LayoutUpdated;
                this.LayoutUpdated += NodeConnector_LayoutUpdated;
                return;
            }

            Point point = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
            this.Hotspot = this.TransformToAncestor(this.ParentNode.ParentGraph).Transform(point);
            this.Connection.ForEach(a => { a.UpdatePoints(); });
        }

        /// <summary>
        /// LayoutUpdated fires after every layout pass, so the handler unsubscribes as soon as the
        /// connector is ready and then sets the hotspot once.
        /// </summary>
        private void NodeConnector_LayoutUpdated(object sender, EventArgs e)
        {
            if (ParentNode != null && Connection.Count > 0 && this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                this.LayoutUpdated -= NodeConnector_LayoutUpdated;
                SetHotpoint();
            }
        }

        void IDisposable.Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            Pellarex.EstroAF.WPF.WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.LayoutUpdated -= NodeConnector_LayoutUpdated;

            this.ParentNode = null;
            this.Connection.Clear();
            this.Connection = null;

            this.Template = null;
        }
    }
}
