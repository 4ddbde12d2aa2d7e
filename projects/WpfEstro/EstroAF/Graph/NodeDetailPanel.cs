/*
 * A panel showing details for a selected graph node. LoadDetail marks the panel busy and asks the
 * parent window, through its command receiver, to run the GraphReadNodeDetail command with the
 * node's source record. The results come back later through ShowDetail, which posts the list
 * update to the panel's dispatcher. If template parts or the parent window are missing, the node
 * is parked and loaded again when the template is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.Core;
using System.Threading;

namespace Pellarex.EstroAF.Graph
{
    public class NodeDetailPanel : Control, IDisposable
    {
        private ItemsControl mDetailList;
        private BusyIndicator mBusyIndicator;
        /// <summary>
        /// Holds at most one node requested before the panel was ready; a later request replaces
        /// it.
        /// </summary>
        private DocumentGraphNode mPendingNode;

        internal WindowBase ParentWindow { get; set; }
        internal AbstractServiceClient ItemServiceClient { get; set; }
        /// <summary>
        /// Passed both to the busy indicator and to the dispatched update in ShowDetail.
        /// </summary>
        internal CancellationToken CancellationToken { get; set; }

        static NodeDetailPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NodeDetailPanel), new FrameworkPropertyMetadata(typeof(NodeDetailPanel)));
        }

        public NodeDetailPanel()
        {
            this.Focusable = false;
        }

        /// <summary>
        /// Template parts are looked up before base.OnApplyTemplate. The parked node is cleared
        /// before reloading, so if the panel is still not ready, LoadDetail can park it again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mDetailList = Template.FindName("PART_DetailList", this) as ItemsControl;
            mBusyIndicator = Template.FindName("PART_BusyIndicator", this) as BusyIndicator;

            base.OnApplyTemplate();

            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                mBusyIndicator.SetCancellationToken(CancellationToken);
            }

            if (mPendingNode != null)
            {
                DocumentGraphNode pendingNode = mPendingNode;
                mPendingNode = null;
                LoadDetail(pendingNode);
            }

        }

        public void LoadDetail(DocumentGraphNode node)
        {
            // Loading needs both template parts, a parent window and a window that accepts UI
            // commands. Otherwise the panel hides and remembers the node.
            if (mBusyIndicator != null && mDetailList != null && ParentWindow != null)
            {
                IUICommandReceiver winCommandReceiver = ParentWindow as IUICommandReceiver;
                if (winCommandReceiver != null)
                {
                    if (!this.IsVisible)
                        this.Visibility = Visibility.Visible;

                    // Marking busy and clearing the old items first keeps stale details off screen
                    // while the command runs.
                    mBusyIndicator.IsBusy = true;
                    mDetailList.ItemsSource = null;
                    LoadDetailCore(winCommandReceiver, node.Source);
                    return;
                }
            }

            this.Visibility = Visibility.Hidden;
            mPendingNode = node;
        }

        private void LoadDetailCore(IUICommandReceiver winCommandReceiver, RecordNavigazioneDocumenti source)
        {
            winCommandReceiver.Execute(new UICommand { Key = "GraphReadNodeDetail", Params = new object[] { source } });
        }
        /// <summary>
        /// Posts the update through DispatcherExt.SafeBeginInvoke on the panel's dispatcher with
        /// the cancellation token, so callers need not be on the UI thread. The template parts must
        /// already exist.
        /// </summary>
        public void ShowDetail(IList data)
        {
            DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
            {
                mBusyIndicator.IsBusy = false;
                mDetailList.ItemsSource = data;
            }, this.CancellationToken);
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes the busy indicator and drops the references to the parts, the window and the
        /// template.
        /// </summary>
        private void Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            Pellarex.EstroAF.WPF.WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            if (mBusyIndicator != null) mBusyIndicator.Dispose();
            mBusyIndicator = null;
            mDetailList = null;
            ParentWindow = null;
            this.Template = null;
        }
    }
}
