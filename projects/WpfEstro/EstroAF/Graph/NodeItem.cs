/*
 * A draggable graph node placed on a Canvas through X, Y and ZIndex dependency properties, whose
 * change callbacks forward to Canvas.Left, Canvas.Top and Panel.ZIndex. A mouse press brings the
 * node to front, focuses the parent graph, records the press point and asks the owning
 * NodeItemsControl to select it. Moving past a threshold starts a captured drag in which each move
 * shifts X and Y by the pointer delta and refreshes both connector hotpoints; mouse up ends the
 * drag. OnApplyTemplate places the two connectors into named template parts.
 */
using Pellarex.EstroAF.WPF;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.Graph
{
    /// <summary>
    /// Represents an item in a NodeGraph. UI-wise it is made up of a ContentControl with
    /// left and right connectors, allowing links to be shown between it an other items.
    /// </summary>    
    public class NodeItem : ListBoxItem, IDisposable
    {
        #region DependencyProperties

        /// <summary>
        /// The callback copies X into Canvas.Left, which positions the item only when its panel is
        /// a Canvas.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(
            "X", typeof(double), typeof(NodeItem), new FrameworkPropertyMetadata(0.0, (o, e) =>
            {
                Canvas.SetLeft(o as NodeItem, Convert.ToDouble(e.NewValue));
            }));

        public static readonly DependencyProperty YProperty = DependencyProperty.Register(
            "Y", typeof(double), typeof(NodeItem), new FrameworkPropertyMetadata(0.0, (o, e) =>
            {
                Canvas.SetTop(o as NodeItem, Convert.ToDouble(e.NewValue));
            }));


        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.Register(
            "ZIndex", typeof(int), typeof(NodeItem), new FrameworkPropertyMetadata(0, (o, e) =>
            {
                Panel.SetZIndex(o as NodeItem, Convert.ToInt32(e.NewValue));
            }));

        #endregion DependencyProperties

        /// <summary>
        /// Distance in device-independent units from the press point that starts a drag; moving 3
        /// right and 4 down gives length 5, which is not greater than 5, so no drag yet.
        /// </summary>
        static readonly double DragThreshold = 5;

        NodeGraph mParentGraph;

        static NodeItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeItem), new FrameworkPropertyMetadata(typeof(NodeItem)));
        }

        public NodeItem()
        {
            LeftConnector = new NodeConnector();
            RightConnector = new NodeConnector();
        }

        #region Properties

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public int ZIndex
        {
            get { return (int)GetValue(ZIndexProperty); }
            set { SetValue(ZIndexProperty, value); }
        }

        internal NodeGraph ParentGraph
        {
            get
            {
                // The ancestor lookup is cached once found; while no NodeGraph ancestor exists it
                // is repeated on every access.
                if (mParentGraph == null)
                    mParentGraph = GraphHelper.FindAncestor<NodeGraph>(this);
                return mParentGraph;
            }
        }

        internal NodeItemsControl ItemsControl
        {
            get;
            set;
        }

        public NodeConnector LeftConnector { get; private set; }

        public NodeConnector RightConnector { get; private set; }

        #endregion Properties

        #region Event handlers

        Point lastMousePoint;
        bool isLeftMouseDown;
        bool isDragging;

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Runs for any mouse button, so a right click also raises the node.
            BringToFront();

            if (ParentGraph != null)
            {
                ParentGraph.Focus();
            }

            if(e.ChangedButton == MouseButton.Left)
            {
                if(ParentGraph != null)
                {
                    // Positions are taken relative to the graph so drag offsets stay in graph
                    // coordinates.
                    lastMousePoint = e.GetPosition(ParentGraph);
                    isLeftMouseDown = true;

                    // Relies on ItemsControl having been set by NodeItemsControl when this
                    // container was prepared.
                    ItemsControl.SelectMe(this);

                    e.Handled = true;
                }
            }            
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (ParentGraph == null) return;

            if (isDragging)
            {
                Point position = e.GetPosition(ParentGraph);

                // lastMousePoint is advanced on every applied move, so each offset is the change
                // since the previous event, not since the press.
                Vector offset = position - lastMousePoint;
                if (offset.X != 0 || offset.Y != 0)
                {
                    lastMousePoint = position;
                    NodeDragging(offset);
                }
            }
            else if (isLeftMouseDown)
            {
                Point position = e.GetPosition(ParentGraph);

                // The press point is not updated when the drag starts, so the next move's offset
                // includes the travel before the threshold, e.g. 6 units, and the node catches up
                // to the pointer.
                if (Math.Abs((position - lastMousePoint).Length) > DragThreshold)
                {
                    isDragging = true;
                    // Capture keeps move and up events arriving while the pointer is off the node.
                    this.CaptureMouse();
                    e.Handled = true;
                }
            }
        }

        private void NodeDragging(Vector offset)
        {
            //Move the item
            X += offset.X;
            // Each assignment triggers the property callbacks, which move the node on the Canvas.
            Y += offset.Y;

            //Update the connector
            LeftConnector.SetHotpoint();
            // Hotpoints are recomputed after the move so attached links follow the node.
            RightConnector.SetHotpoint();            
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            // Only a press that began on this node is completed here; releasing any button clears
            // both flags.
            if (isLeftMouseDown)
            {
                if (isDragging)
                {
                    this.ReleaseMouseCapture();
                    isDragging = false;
                }
                isLeftMouseDown = false;
                e.Handled = true;
            }
        }

        #endregion Event handlers

        internal void BringToFront()
        {
            if(ParentGraph != null)
            {
                // The new ZIndex is one above the current maximum, e.g. 7 becomes 8, and it rises
                // again even if this node already holds the maximum.
                int maxZIndex = ParentGraph.FindMaxZIndex();
                ZIndex = maxZIndex + 1;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Skipped in the designer, where the template parts and connectors are not wired.
            if(!DesignerProperties.GetIsInDesignMode(this))
            {
                // The template must supply ContentControls with these part names to host the
                // connectors.
                ContentControl leftConnectorContent = Template.FindName("PART_LeftConnectorContent", this) as ContentControl;
                ContentControl rightConnectorContent = Template.FindName("PART_RightConnectorContent", this) as ContentControl;

                LeftConnector.ParentNode = this;
                RightConnector.ParentNode = this;

                leftConnectorContent.Content = LeftConnector;
                rightConnectorContent.Content = RightConnector;

                // Hotpoints are set once the connectors are placed in the template.
                LeftConnector.SetHotpoint();
                RightConnector.SetHotpoint();
            }
        }

        void IDisposable.Dispose()
        {
            //Cancella tutti i bindings del visual tree in esame
            BindingOperations.ClearAllBindings(this);

            //Disabilito eventi del visual tree
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            (LeftConnector as IDisposable)?.Dispose();

            // Each connector is disposed before its reference is dropped.
            LeftConnector = null;

            (RightConnector as IDisposable)?.Dispose();

            RightConnector = null;

            // Clearing the template last removes the visual parts that held the connectors.
            this.Template = null;
        }

        internal void ResetSelection()
        {                        
            // Clearing both flags stops a later mouse move from continuing a drag or starting one
            // from a stale press.
            isLeftMouseDown = false;
            isDragging = false;
        }
    }
}
