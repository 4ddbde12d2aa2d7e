/*
 * A templated WPF control that puts a node graph and a detail panel inside a zoom-and-pan surface.
 * OnApplyTemplate looks up the template parts and wires the graph's node selection so that it
 * records the selected item's identifiers and loads its details into the panel. It also re-raises
 * the graph's SelectionChanged through the explicit IGraph event. IGraph.ShowResult converts flat
 * navigation records into graph nodes and draws them, then recomputes ContentWidth and
 * ContentHeight so the content area covers both the window and the farthest node. The zoom
 * commands delegate to the zoom control, either animated or instant as EnableAnimation selects.
 * One CancellationTokenSource is shared with the detail panel and with dispatcher calls, and
 * Dispose cancels it before releasing the parts.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pellarex.EstroAF.Graph
{
    public class ZoomableGraph : Control, IZoomableGraph, IGraph, IDisposable
    {
        #region Dependency Properties

        /// <summary>
        /// Written by SetContentSize. It stays at its default of 0 until a template has been
        /// applied outside design mode.
        /// </summary>
        public static readonly DependencyProperty ContentWidthProperty =
            DependencyProperty.Register("ContentWidth", typeof(double), typeof(ZoomableGraph), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ContentHeightProperty =
            DependencyProperty.Register("ContentHeight", typeof(double), typeof(ZoomableGraph), new PropertyMetadata(0.0));

        /// <summary>
        /// When false (the default), every zoom command uses the instant zoom methods instead of
        /// the animated ones.
        /// </summary>
        public static readonly DependencyProperty EnableAnimationProperty =
            DependencyProperty.Register("EnableAnimation", typeof(bool), typeof(ZoomableGraph), new PropertyMetadata(false));

        public static readonly DependencyProperty OverlayBackgroundProperty =
            DependencyProperty.Register("OverlayBackground", typeof(Brush), typeof(ZoomableGraph), new PropertyMetadata(Brushes.Transparent));


        #endregion

        #region Dependency Properties Scroll

        public double ContentWidth
        {
            get { return (double)GetValue(ContentWidthProperty); }
            set { SetValue(ContentWidthProperty, value); }
        }

        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }


        public bool EnableAnimation
        {
            get { return (bool)GetValue(EnableAnimationProperty); }
            set { SetValue(EnableAnimationProperty, value); }
        }


        public Brush OverlayBackground
        {
            get { return (Brush)GetValue(OverlayBackgroundProperty); }
            set { SetValue(OverlayBackgroundProperty, value); }
        }


        #endregion


        /// <summary>
        /// Points the default style key at this type, so the theme style for ZoomableGraph supplies
        /// the template that contains the PART_ elements looked up in OnApplyTemplate.
        /// </summary>
        static ZoomableGraph()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZoomableGraph), new FrameworkPropertyMetadata(typeof(ZoomableGraph)));
        }

        private ZoomAndPanControl? mZoomControl;
        private NodeGraph? mGraph;
        private NodeDetailPanel? mDetailPanel;
        private List<DocumentGraphNode>?  mData;

        private WindowBase? mParentWindow;
        private AbstractServiceClient? mItemServiceClient;

        private string mItemName = string.Empty;
        private int mDocumentType = 0;
        private int mDocId = 0;
        private int mRowId = 0;

        /// <summary>
        /// Created once in the constructor and cancelled only in Dispose. Its token goes to the
        /// detail panel and to SetContentSize's dispatcher calls, so all of them see the
        /// cancellation together.
        /// </summary>
        private CancellationTokenSource mCTS;
        private PinnableGrid? mPartFilterGrid;


        public ZoomableGraph()
        {
            mCTS = new CancellationTokenSource();
        }

        /// <summary>
        /// The parts are found by name and cast with "as", so a part that is absent or of another
        /// type leaves its field null. Wiring happens only at run time, not in the designer.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mZoomControl = Template.FindName("PART_ZoomAndPanControl", this) as ZoomAndPanControl;
            mGraph = Template.FindName("PART_Graph", this) as NodeGraph;
            mDetailPanel = Template.FindName("PART_Detail", this) as NodeDetailPanel;
            mPartFilterGrid = Template.FindName("PART_FilterPanel", this) as PinnableGrid;
            base.OnApplyTemplate();


            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The ??= keeps the parent window found the first time if the template is applied
                // again.
                mParentWindow ??= WpfUtility.GetVisualParent<WindowBase>(this);

                InitComponents();

                // Stores the selected node's name, document type, document id and row id, so
                // IGraph.ItemName and IGraph.IdDoc report the latest selection. It then asks the
                // detail panel to load that node.
                mGraph.SelectedNodeChanged = a =>
                {
                    mItemName = a.ItemName;
                    mDocumentType = a.DocType;
                    mDocId = a.DocId;
                    mRowId = a.RowId;
                    mDetailPanel.LoadDetail(a);
                };

                ((IGraph)mGraph).SelectionChanged += ZoomableGraph_SelectionChanged;
                SetContentSize(mParentWindow);
            }
        }


        #region Events

        private SelectionChangedEventHandler? mSelectionChanged;

        /// <summary>
        /// Subscribers are held in mSelectionChanged. The graph's own event is forwarded by
        /// ZoomableGraph_SelectionChanged with this control as the sender, so listeners see the
        /// wrapper rather than the inner graph.
        /// </summary>
        event SelectionChangedEventHandler? IGraph.SelectionChanged
        {
            add { mSelectionChanged += value; }
            remove { mSelectionChanged -= value; }
        }

        private void ZoomableGraph_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mSelectionChanged?.Invoke(this, e);
        }

        #endregion


        /// <summary>
        /// Hands the parent window, the service client and the shared cancellation token to the
        /// detail panel before any detail is loaded.
        /// </summary>
        private void InitComponents()
        {
            if (mDetailPanel != null)
            {
                mDetailPanel.ParentWindow = mParentWindow;
                mDetailPanel.ItemServiceClient = mItemServiceClient;
                mDetailPanel.CancellationToken = mCTS.Token;
            }

            if (mGraph != null)
            {
                SetContentSize(mParentWindow);
            }
        }

        /// <summary>
        /// Runs on the dispatcher with the shared token. It takes the first size from GraphHelper,
        /// enlarges it by 1.2 and then grows it to fit the nodes. Example: a 1000x800 size gives
        /// width 1200 and height (800-184)*1.2 = 739.2. A node at X 1500 raises the width to 1700,
        /// while a largest Y of 300 gives 400, so the height stays 739.2.
        /// </summary>
        private void SetContentSize(WindowBase? parentWindow)
        {
            this.Dispatcher.SafeInvoke(() =>
            {

                Size[] s = GraphHelper.GetContentSize(parentWindow, GraphHelper.DefaultGraphMargin);

                ContentWidth = s[0].Width * 1.2;
                ContentHeight = (s[0].Height - 154 - 30) * 1.2; // 154 toolbar height, 30 doc manager height

                double scatterGraphMaxWidth = 0; 
                double scatterGraphMaxHeight = 0;
                // With no data the maxima stay 0, so the lower bounds from the nodes are only 200
                // and 100.
                if (mData != null && mData.Count > 0)
                {
                    // These are the largest node origin coordinates. The 200 and 100 added below
                    // are margins beyond those origins.
                    scatterGraphMaxWidth = mData.Max(a => a.X); 
                    scatterGraphMaxHeight = mData.Max(a => a.Y);
                }

                ContentWidth = Math.Max(ContentWidth, scatterGraphMaxWidth + 200);
                ContentHeight = Math.Max(ContentHeight, scatterGraphMaxHeight + 100);

            }, mCTS.Token);
        }

        /// <summary>
        /// Steps the scale down by 0.2 around the selected item's center and never goes below 0.4.
        /// For example, 0.5 becomes 0.4 rather than 0.3.
        /// </summary>
        private void ZoomOut()
        {
            Point center = mGraph.GetSelectedItemCenter();

            double newScale = Math.Max(mZoomControl.ContentScale - 0.2, 0.4);

            if (EnableAnimation)
            {
                mZoomControl.AnimatedZoomAboutPoint(newScale, center);
            }
            else
            {
                mZoomControl.ZoomAboutPoint(newScale, center);
            }

        }

        /// <summary>
        /// Steps the scale up by 0.2 around the selected item's center, capped at 20. For example,
        /// 19.9 becomes 20.
        /// </summary>
        private void ZoomIn()
        {
            Point center = mGraph.GetSelectedItemCenter();

            double newScale = Math.Min(mZoomControl.ContentScale + 0.2, 20);

            if (EnableAnimation)
            {
                mZoomControl.AnimatedZoomAboutPoint(newScale, center);
            }
            else
            {
                mZoomControl.ZoomAboutPoint(newScale, center);
            }

        }


        #region Extension Methods
        /// <summary>
        /// Resets the scale to 1.0, meaning one content unit per screen unit.
        /// </summary>
        void IZoomableGraph.ShowRealSize()
        {
            if (EnableAnimation)
            {
                mZoomControl.AnimatedZoomTo(1.0);
            }
            else
            {
                mZoomControl.ZoomTo(1.0);
            }
        }

        IZoomableGraph iThis => this;

        void IZoomableGraph.ScaleToFit()
        {
            if (EnableAnimation)
            {
                mZoomControl.AnimatedScaleToFit();
            }
            else
            {
                mZoomControl.ScaleToFit();
            }
        }

        /// <summary>
        /// Returns early on an empty graph because DetermineAreaOfNodes reads the first item
        /// unconditionally. The node bounds are padded on each side by 1/40 of the graph's actual
        /// size. A graph of 800x600 adds 20 left and right and 15 top and bottom.
        /// </summary>
        void IZoomableGraph.AdaptToScreen()
        {
            if (!mGraph.Items.Any())
            {
                return;
            }

            Rect rec = DetermineAreaOfNodes();

            rec.Inflate(mGraph.ActualWidth / 40, mGraph.ActualHeight / 40);

            if (EnableAnimation)
            {
                mZoomControl.AnimatedZoomTo(rec);
            }
            else
            {
                mZoomControl.ZoomTo(rec);
            }


        }

        void IZoomableGraph.ZoomIn()
        {
            ZoomIn();
        }

        void IZoomableGraph.ZoomOut()
        {
            ZoomOut();
        }


        /// <summary>
        /// Precondition: at least one item. Each node's rectangle combines its NodeItem position
        /// with the size the graph reports for it. Starting from the first item, every further
        /// rectangle is unioned in, which gives the smallest box holding all nodes.
        /// </summary>
        private Rect DetermineAreaOfNodes()
        {
            var items = mGraph.Items as System.Collections.IList;

            DocumentGraphNode? node = (DocumentGraphNode?)items[0];
            var size = mGraph.GetSize(node);
            var nodeItem = GetNode(node);

            Rect rec = new Rect(
                    nodeItem.X,
                    nodeItem.Y,
                    size.Width,
                    size.Height
                    );

            for (int i = 1; i < items.Count; i++)
            {
                var item = (DocumentGraphNode)items[i];

                size = mGraph.GetSize(item);
                nodeItem = GetNode(item);

                Rect area = new Rect(
                        nodeItem.X,
                        nodeItem.Y,
                        size.Width,
                        size.Height
                        );

                rec = Rect.Union(rec, area);
            }

            return rec;
        }

        /// <summary>
        /// Returns null while the graph part is absent or after Dispose has cleared it.
        /// </summary>
        internal NodeItem? GetNode(object? item)
        {
            if (mGraph != null)
            {
                return mGraph.GetNode(item);
            }

            return null;
        }

        string IGraph.ItemName => mItemName;

        int IGraph.IdDoc => mDocId;


        /// <summary>
        /// Reports false when there is no graph part.
        /// </summary>
        bool IGraph.IsNavigationItemSelected => mGraph != null && ((IGraph)mGraph).IsNavigationItemSelected;

        #endregion


        /// <summary>
        /// Routes to the explicit IDisposable implementation, the only place that holds the
        /// cleanup.
        /// </summary>
        private void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// The token is cancelled first so that work holding it is signalled before the parts are
        /// torn down. The graph handler is removed before the graph is disposed. Clearing Template
        /// at the end detaches the visual parts.
        /// </summary>
        void IDisposable.Dispose()
        {

            mCTS.Cancel();

            BindingOperations.ClearAllBindings(this);
            this.VisualTreeRemoveAllEventHandlers();

            if (mGraph != null)
            {
                ((IGraph)mGraph).SelectionChanged -= ZoomableGraph_SelectionChanged;
                ((IDisposable)mGraph).Dispose();
            }
            mGraph = null;

            if (mZoomControl != null)
            {
                ((IDisposable)mZoomControl).Dispose();
            }
            mZoomControl = null;


            if (mPartFilterGrid != null)
            {
                mPartFilterGrid.Dispose();
                mPartFilterGrid = null;
            }


            mParentWindow = null;
            mItemServiceClient = null;
            Template = null;
        }

        /// <summary>
        /// Empties the graph by rebuilding it from an empty list, expands the filter grid and
        /// clears the detail panel.
        /// </summary>
        private void ResetPanel()
        {
            if (mGraph != null)
            {
                mGraph.CreateFromList(new List<DocumentGraphNode>());
            }

            if (mPartFilterGrid != null)
            {
                mPartFilterGrid.Expanded = true;
            }

            if (mDetailPanel != null)
            {
                mDetailPanel.ShowDetail(null);
            }
        }

        /// <summary>
        /// Starts a new navigation. IdDoc reports the entity's document id until a node is
        /// selected.
        /// </summary>
        void IGraph.Init(AbstractDocumentNavigationEntity entity)
        {
            ResetPanel();

            mDocId = entity.IdDoc;
            if (mPartFilterGrid != null)
            {
                mPartFilterGrid.Expanded = true;
            }
        }

        /// <summary>
        /// Skipped once the graph's own token is cancelled. The converted nodes are kept in mData
        /// so that SetContentSize can size the content from their coordinates.
        /// </summary>
        void IGraph.ShowResult(List<RecordNavigazioneDocumenti> flatNodes)
        {
            if (mGraph != null && !mGraph.CancellationToken.IsCancellationRequested)
            {
                mData = GraphHelper.ConvertToDocumentGraphNodes(flatNodes);
                mGraph.CreateFromList(mData);

                if (mParentWindow != null)
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        var levelCountMax = mGraph.Items.Cast<DocumentGraphNode>().GroupBy(a => a.Level).Select(a => new { Key = a.Key, Count = a.Count() })
                            .Max(a => (int?)a.Count);

                        // Resizing runs with the graph's token and only when a parent window was
                        // found, since the size is derived from that window.
                        SetContentSize(mParentWindow);

                    }, mGraph.CancellationToken);
                }
            }
        }

        /// <summary>
        /// Passes the details straight to the detail panel.
        /// </summary>
        void IGraph.ShowDetail(List<DettaglioDocumentoNavigazione> details)
        {
            mDetailPanel.ShowDetail(details);

        }
    }
}
