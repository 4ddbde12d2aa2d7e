/*
 * Hosts one FilterBoxPane over a FilterBox as a hidden adorner that ShowPanel and HidePanel
 * toggle. The constructor creates the pane, links it to the box through Init and gives it a
 * TransformGroup with one TranslateTransform, which the show and hide methods move. The
 * VisualCollection exposes the pane as the only visual child, and measure and arrange size the
 * adorner to the pane. Once the token is cancelled, show and hide do nothing.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class FilterBoxAdorner : Adorner, IDisposable
    {
        private VisualCollection mCollection;
        private FilterBoxPane mPane;

        /// <summary>
        /// Replaced by the constructor's token; once it is cancelled, ShowPanel and HidePanel
        /// return at once.
        /// </summary>
        private CancellationToken mCancellationToken = CancellationToken.None;

        private FilterBox FilterBox
        {
            get { return (FilterBox)AdornedElement; }
        }

        public FilterBoxAdorner(FilterBox adornedElement, CancellationToken cancellationToken)
            : base(adornedElement)
        {
            mCollection = new VisualCollection(this);

            mPane = new FilterBoxPane()
            {
                FilterBoxControl = adornedElement,
            };

            // Linking runs before the pane enters the visual tree, so the pane knows its box when
            // its template is later applied and it picks its operator panel.
            FilterPanel.Init(adornedElement);

            TransformGroup tg = new TransformGroup();
            // ShowPanel and HidePanel read Children[0], so this translate must stay the first
            // child.
            tg.Children.Add(new TranslateTransform());
            
            mPane.RenderTransform = tg;

            mCollection.Add(mPane);

            Visibility = Visibility.Hidden;

            mCancellationToken = cancellationToken;
        }


        protected override Visual GetVisualChild(int index)
        {
            return mCollection[index];
        }


        protected override int VisualChildrenCount
        {
            get { return mCollection.Count; }
        }

        public IFilterPanel FilterPanel
        {
            get { return mPane; }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (mPane != null)
            {
                mPane.Measure(constraint);
                return mPane.DesiredSize;
            }

            return default(Size);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (mPane != null)
            {
                mPane.Arrange(new Rect(finalSize));
                // The pane fills the final size, but the adorner reports the pane's desired size.
                return mPane.DesiredSize;
            }

            return default(Size);
        }

        internal void ShowPanel()
        {
            if (mCancellationToken.IsCancellationRequested)
                return;

            var tg = mPane.RenderTransform as TransformGroup;
            TranslateTransform tt = tg.Children[0] as TranslateTransform;

            var grid = WpfUtility.GetVisualParent<GridViewColumnHeader>(AdornedElement);

            // Drops the pane 2 units below the box; HidePanel puts it back to 0.
            tt.Y = 2;

            //Test se la finestra si sposta a sinistra
            var xPos = grid.TranslatePoint(new Point(0, 0), this.FilterBox.ParentControl);
            // Example: MinWidth 200, header at X 500, header width 100, parent width 750 gives 800
            // > 750, so the pane opens to the left, shifted by -200; otherwise it starts just
            // right of the box, at its ActualWidth.
            if ((mPane.MinWidth + xPos.X + grid.ActualWidth) > this.FilterBox.ParentControl.ActualWidth)
            {
                this.mPane.HorizontalContentAlignment = HorizontalAlignment.Left;
                tt.X = mPane.MinWidth * -1;
            }
            else
            {
                this.mPane.HorizontalContentAlignment = HorizontalAlignment.Right;
                tt.X = ((FilterBox)AdornedElement).ActualWidth;
            }

            Visibility = Visibility.Visible;

            //Rimetto il default
            mPane.ResetSelectedFilter();
        }

        internal void HidePanel()
        {
            if (mCancellationToken.IsCancellationRequested)
                return;

            var tg = mPane.RenderTransform as TransformGroup;
            TranslateTransform tt = tg.Children[0] as TranslateTransform;

            tt.Y = 0;

            Visibility = Visibility.Hidden;

            // A closed panel no longer reports a pending operator change.
            mPane.OperatorChanged = false;
        }

        public void Dispose()
        {
            if (mPane != null)
                mPane.Dispose();
            // With mPane null, MeasureOverride and ArrangeOverride return a default size.
            mPane = null;
        }
    }
}
