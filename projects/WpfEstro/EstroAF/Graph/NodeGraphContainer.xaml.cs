/*
 * Hosts one graph control as this user control's content and can confine keyboard focus on
 * request. PrepareGraph picks a zoomable or a plain graph and assigns it through NodeGraph, which
 * sets the default margin before replacing Content. LockKeyboardFocus and UnlockKeyboardFocus add
 * and remove a preview lost-focus handler that cancels focus moves to elements outside a
 * ChildWindowContainer. Dispose clears bindings and handlers, drops the parent container, then
 * disposes and removes the graph.
 */
using System;
using System.Windows.Controls;
using Pellarex.EstroAF.WPF;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;
using Pellarex.EstroAF.WPF.Interfaces;
using Pellarex.EstroAF.WPF.Core;


namespace Pellarex.EstroAF.Graph
{
    /// <summary>
    /// Interaction logic for NodeGraphContainer.xaml
    /// </summary>
    public partial class NodeGraphContainer : UserControl, IDialogControl, IDisposable, IGraphContainer
    {       
        public NodeGraphContainer()
        {
            InitializeComponent();
        }

        public bool IsFocusLocked { get; private set; }

        public IGraph NodeGraph 
        {
            get
            {
                // Returns null when Content is empty or holds something that is not an IGraph.
                return Content as IGraph;
            }
            internal set
            {
                // Assigning null skips the margin step and only clears Content.
                if (value != null)
                {
                    (value as Control).Margin = GraphHelper.DefaultGraphMargin;
                }
                    
                Content = value;
            }
        }

        /// <summary>
        /// Prepara il grafico del documento a NodeGraph (due tipi di grafico utilizzabili)
        /// </summary>
        public void PrepareGraph(bool withZoom) 
        {
            if (withZoom)
            {
                NodeGraph = new ZoomableGraph();
            }
            else
            {
                NodeGraph = new NodeGraph();
            }
        }

        public TextItem Caption
        {
            get 
            {
                // A new TextItem is built on every read, with fixed text and index.
                return new TextItem("Navigazione Documenti", -1);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        void IDisposable.Dispose()
        {
            // Bindings and handlers are stripped before the graph is disposed, so nothing reacts
            // while the graph is torn down.
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            this.ParentContainer = null;

            (NodeGraph as IDisposable)?.Dispose();

            // Going through the setter also sets Content to null, which detaches the graph from
            // this control.
            NodeGraph = null;
        }

        private void LockFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Marking the preview event handled cancels the focus change, so focus may only leave
            // for an element that has a ChildWindowContainer visual ancestor.
            ChildWindowContainer test = WpfUtility.GetVisualParent<ChildWindowContainer>(e.NewFocus as DependencyObject);
            if (test == null)
            {
                e.Handled = true;
            }
        }

        internal void LockKeyboardFocus()
        {
            this.IsFocusLocked = true;

            //Lock the focus in the main form
            Keyboard.AddPreviewLostKeyboardFocusHandler(this, new KeyboardFocusChangedEventHandler(LockFocus));
        }
        
        internal void UnlockKeyboardFocus()
        {
            // Removal works even though a new delegate is created, because delegates bound to the
            // same method on the same instance compare equal.
            Keyboard.RemovePreviewLostKeyboardFocusHandler(this, new KeyboardFocusChangedEventHandler(LockFocus));
            this.IsFocusLocked = false;
        }

        public IResult ParentContainer { get; set; }
    }
}
