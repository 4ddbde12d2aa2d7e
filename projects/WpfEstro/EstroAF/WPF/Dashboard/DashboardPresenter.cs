/*
 * Lays out up to four dashboard part containers in one of several fixed layouts, or lets a single
 * part fill the whole area in full-screen mode. MeasureOverride and ArrangeOverride both work out
 * full-size and half-size cells from the available size minus Spacing gaps. They then walk the
 * containers by index, so item order decides which cell each part gets. ShowParts restores
 * visibility, sets each part's LayoutMode for the current Layout and leaves full-screen mode;
 * ShowFullScreen collapses the other parts and records the chosen one in mFullscreenPart. When
 * containers are not yet generated, ShowParts waits on the generator's StatusChanged event and
 * runs again once generation completes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Dashboard
{
    public class DashboardPresenter : ItemsControl, IDisposable
    {
        /// <summary>
        /// Spacing is both the outer margin and the gap between cells; it defaults to 8.
        /// </summary>
        public static readonly DependencyProperty SpacingProperty = DependencyProperty.Register(
             "Spacing", typeof(double), typeof(DashboardPresenter), new PropertyMetadata(8.0d));

        /// <summary>
        /// Holds the part shown full screen, or null for the normal layout; measure and arrange
        /// check it before anything else.
        /// </summary>
        DashboardPartControl mFullscreenPart = null;

        public DashboardPresenter()
        {
            // Keeps the presenter itself out of keyboard focus.
            Focusable = false;
        }

        public bool InFullScreenMode
        {
            get
            {
                return mFullscreenPart != null;
            }
        }


        public double Spacing
        {
            get
            {
                return (double)GetValue(SpacingProperty);
            }
            set
            {
                SetValue(SpacingProperty, value);
            }
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {

            // Full-screen state is dropped for the new items, and if their containers are not
            // generated yet, ShowParts defers itself through StatusChanged.
            mFullscreenPart = null;
            ShowParts();
            base.OnItemsSourceChanged(oldValue, newValue);
            InvalidateMeasure();
            InvalidateArrange();
        }


        /// <summary>
        /// This is a plain property, so setting it triggers neither a layout pass nor ShowParts.
        /// </summary>
        public DashboardLayout Layout { get; set; }


        /// <summary>
        /// Must be set before ShowMessage or OpenItem are used; EnsureVisualStateOnParts accepts
        /// null.
        /// </summary>
        internal DashboardContainer Container { get; set; }


        protected override Size MeasureOverride(Size constraint)
        {
            
            // Until containers exist there is nothing to place in cells, so the base measure is
            // used.
            if (ItemsSource == null || ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return base.MeasureOverride(constraint);
            }

            if (mFullscreenPart != null)
            {
                // Only the full-screen part is measured, inset by Spacing on every side; collapsed
                // parts are ignored.
                mFullscreenPart.Measure(new Size(constraint.Width - (Spacing * 2), constraint.Height - (Spacing * 2)));
                return constraint;
            }

            Size childSize;
            // Example with an 800x600 constraint and Spacing 8: w2 = (800-24)/2 = 388, w1 = 784,
            // h2 = 288, h1 = 584. Two half cells and three gaps fill the width exactly:
            // 8+388+8+388+8 = 800.
            double w2 = (constraint.Width - Spacing * 3) / 2;
            double w1 = constraint.Width - Spacing * 2;
            double h2 = (constraint.Height - Spacing * 3) / 2;
            double h1 = constraint.Height - Spacing * 2;

            // Each case passes one size per part in index order, and the sizes must match the
            // cells ArrangeOverride gives the same indexes.
            switch (Layout)
            {
                case DashboardLayout.TowHorizontally:
                    childSize = new Size(w1, h2);
                    MeasureParts(2, childSize, childSize);
                    break;

                case DashboardLayout.TwoVertically:
                    childSize = new Size(w2, h1);
                    MeasureParts(2, childSize, childSize);
                    break;

                case DashboardLayout.ThreeBigOnTop:
                    childSize = new Size(w2, h2);
                    // Part 0 spans the top row; parts 1 and 2 share the bottom row.
                    MeasureParts(3, new Size(w1, h2), childSize, childSize);
                    break;

                case DashboardLayout.ThreeBigOnBottom:
                    childSize = new Size(w2, h2);
                    // Part 2 spans the bottom row.
                    MeasureParts(3, childSize, childSize, new Size(w1, h2));
                    break;

                case DashboardLayout.ThreeBigOnLeft:
                    childSize = new Size(w2, h2);
                    // Part 0 takes the full-height left column.
                    MeasureParts(3, new Size(w2, h1), childSize, childSize);
                    break;

                case DashboardLayout.ThreeBigOnRight:
                    childSize = new Size(w2, h2);
                    // Part 2 takes the full-height right column.
                    MeasureParts(3, childSize, childSize, new Size(w2, h1));
                    break;

                case DashboardLayout.Four:
                    childSize = new Size(w2, h2);
                    MeasureParts(4, childSize, childSize, childSize, childSize);
                    break;

                default:
                    // An unknown layout measures no children and asks for no space.
                    return new Size(0, 0);

            }

            // Returns the whole constraint rather than the children's desired sizes, so the
            // presenter claims all the space its parent offers.
            return constraint;
        }


        /// <summary>
        /// Measures containers 0 to numberOfPart-1, so partSizes needs at least numberOfPart
        /// entries. Items past that count are never measured, and an index with no container is
        /// skipped.
        /// </summary>
        void MeasureParts(int numberOfPart, params Size[] partSizes)
        {

            DashboardPartControl part = null;
            for (int i = 0; i < numberOfPart; i++)
            {
                part = this.ItemContainerGenerator.ContainerFromIndex(i) as DashboardPartControl;
                if(part != null)
                    part.Measure(partSizes[i]);
            }
        }


        protected override Size ArrangeOverride(Size arrangeBounds)
        {

            // Unlike measure, this checks only ItemsSource; ArrangePart skips indexes that have no
            // container yet.
            if (ItemsSource == null)
            {
                return base.ArrangeOverride(arrangeBounds);
            }

            if (mFullscreenPart != null)
            {
                mFullscreenPart.Arrange(new Rect(new Point(Spacing, Spacing), new Size(arrangeBounds.Width - Spacing * 2, arrangeBounds.Height - Spacing * 2)));
                return arrangeBounds;
            }


            // These use the same formulas as measure. The second column starts at
            // Spacing+w2+Spacing, for example 8+388+8 = 404 at 800 wide, and the second row starts
            // at 304 at 600 high.
            double w1 = (arrangeBounds.Width - Spacing * 2);
            double w2 = (arrangeBounds.Width - Spacing * 3) / 2;
            double h1 = (arrangeBounds.Height - Spacing * 2);
            double h2 = (arrangeBounds.Height - Spacing * 3) / 2;

            // Full-height cells get Vertical orientation and all other cells get Horizontal, which
            // the part receives before it is arranged.
            switch (Layout)
            {
                case DashboardLayout.TowHorizontally:
                    ArrangePart(2, new RenderOption() { TopLeft = new Point(Spacing, Spacing), Size = new Size(w1, h2), Orientation = Orientation.Horizontal },
                                new RenderOption() { TopLeft = new Point(Spacing, Spacing + h2 + Spacing), Size = new Size(w1, h2), Orientation = Orientation.Horizontal });
                    break;
                case DashboardLayout.TwoVertically:
                    ArrangePart(2, new RenderOption() { TopLeft = new Point(Spacing, Spacing), Size = new Size(w2, h1), Orientation = Orientation.Vertical },
                                 new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing), Size = new Size(w2, h1), Orientation = Orientation.Vertical });
                    break;
                case DashboardLayout.ThreeBigOnTop:
                    ArrangePart(3, new RenderOption() { TopLeft = new Point(Spacing, Spacing), Size = new Size(w1, h2), Orientation = Orientation.Horizontal },
                                    new RenderOption() { TopLeft = new Point(Spacing, Spacing + h2 + Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                    new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing + h2 + Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal });
                    break;
                case DashboardLayout.ThreeBigOnBottom:
                    ArrangePart(3, new RenderOption() { TopLeft = new Point(Spacing, Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                    new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                    new RenderOption() { TopLeft = new Point(Spacing, Spacing + h2 + Spacing), Size = new Size(w1, h2), Orientation = Orientation.Horizontal });
                    break;
                case DashboardLayout.ThreeBigOnLeft:
                    ArrangePart(3, new RenderOption() { TopLeft = new Point(Spacing, Spacing), Size = new Size(w2, h1), Orientation = Orientation.Vertical },
                                    new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                    new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing + h2 + Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal });
                    break;
                case DashboardLayout.ThreeBigOnRight:
                    ArrangePart(3, new RenderOption() { TopLeft = new Point(Spacing, Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                        new RenderOption() { TopLeft = new Point(Spacing, Spacing + h2 + Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                        new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing), Size = new Size(w2, h1), Orientation = Orientation.Vertical });
                    break;
                case DashboardLayout.Four:
                    ArrangePart(4, new RenderOption() { TopLeft = new Point(Spacing, Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                   new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                   new RenderOption() { TopLeft = new Point(Spacing, Spacing + h2 + Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal },
                                   new RenderOption() { TopLeft = new Point(Spacing + w2 + Spacing, Spacing + h2 + Spacing), Size = new Size(w2, h2), Orientation = Orientation.Horizontal });
                    break;
                default:
                    // An unknown layout arranges no children and reports a zero size.
                    return new Size(default(int), default(int));
            }

            return arrangeBounds;
        }

        /// <summary>
        /// Orientation is set before Arrange, so the part arranges itself with the orientation of
        /// its new cell.
        /// </summary>
        private void ArrangePart(int numberOfPart, params RenderOption[] bounds)
        {

            DashboardPartControl part = null;
            for (int i = 0; i < numberOfPart; i++)
            {

                
                part = this.ItemContainerGenerator.ContainerFromIndex(i) as DashboardPartControl;
                
                if (part != null)
                {
                    part.Orientation = bounds[i].Orientation;
                    part.Arrange(new Rect(bounds[i].TopLeft, bounds[i].Size));
                }
            }
        }



        /// <summary>
        /// Describes one cell: its top-left corner, its size and the orientation the part in it
        /// should use.
        /// </summary>
        private class RenderOption
        {
            public Point TopLeft { get; set; }

            public Size Size { get; set; }

            public Orientation Orientation { get; set; }
        }


        /// <summary>
        /// Casts every container directly, so it expects every item to already have a generated
        /// DashboardPartControl.
        /// </summary>
        internal void ShowFullScreen(DashboardPartControl part)
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                DashboardPartControl item = (DashboardPartControl)this.ItemContainerGenerator.ContainerFromIndex(i);
                if (item != part)
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
            mFullscreenPart = part;
            // A full-screen part shows chart, data and detail, the richest of the three modes.
            part.LayoutMode = PartLayoutMode.ChartAndDataAndDetail;

            // Runs a layout pass right away at the current actual size, so the full-screen
            // branches apply without waiting for WPF's next pass. The part is then measured and
            // arranged again directly into the inset rectangle.
            Measure(new Size(this.ActualWidth, this.ActualHeight));
            Arrange(new Rect(new Point(0, 0), new Size(this.ActualWidth, this.ActualHeight)));


            part.Measure(new Size(this.ActualWidth - Spacing * 2, this.ActualHeight - Spacing * 2));
            part.Arrange(new Rect(new Point(Spacing, Spacing),
                                        new Size(this.ActualWidth - Spacing * 2, this.ActualHeight - Spacing * 2)));
        }

        internal void ShowMessage(TextItem message)
        {
            Container.ShowMessage(message);
        }


        internal void ShowParts()
        {
            // Acts only when there is at least one item and its containers exist; an empty list
            // also takes the deferring branch.
            if (this.Items.Count > 0 && this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                for (int i = 0; i < this.Items.Count; i++)
                {

                    
                    DashboardPartControl part = (DashboardPartControl)this.ItemContainerGenerator.ContainerFromIndex(i);
                    if (part != null)
                    {
                        // Undoes the collapsing that ShowFullScreen applied.
                        part.Visibility = Visibility.Visible;

                        // In three-part layouts the part in the big cell gets ChartAndData and the
                        // small cells get OnlyChart. The big cell is index 0 for top and left and
                        // index 2 for bottom and right, matching ArrangeOverride. Two-part layouts
                        // give both parts ChartAndData, and Four gives all four OnlyChart.
                        switch (Layout)
                        {
                            case DashboardLayout.TowHorizontally:
                                part.LayoutMode = PartLayoutMode.ChartAndData;
                                break;
                            case DashboardLayout.TwoVertically:
                                part.LayoutMode = PartLayoutMode.ChartAndData;
                                break;
                            case DashboardLayout.ThreeBigOnTop:
                                if (i == 0)
                                {
                                    part.LayoutMode = PartLayoutMode.ChartAndData;
                                }
                                else
                                {
                                    part.LayoutMode = PartLayoutMode.OnlyChart;
                                }
                                break;
                            case DashboardLayout.ThreeBigOnBottom:
                                if (i == 2)
                                {
                                    part.LayoutMode = PartLayoutMode.ChartAndData;
                                }
                                else
                                {
                                    part.LayoutMode = PartLayoutMode.OnlyChart;
                                }
                                break;
                            case DashboardLayout.ThreeBigOnLeft:
                                if (i == 0)
                                {
                                    part.LayoutMode = PartLayoutMode.ChartAndData;
                                }
                                else
                                {
                                    part.LayoutMode = PartLayoutMode.OnlyChart;
                                }
                                break;
                            case DashboardLayout.ThreeBigOnRight:
                                if (i == 2)
                                {
                                    part.LayoutMode = PartLayoutMode.ChartAndData;
                                }
                                else
                                {
                                    part.LayoutMode = PartLayoutMode.OnlyChart;
                                }
                                break;
                            case DashboardLayout.Four:
                                part.LayoutMode = PartLayoutMode.OnlyChart;
                                break;
                            // An unknown layout leaves the part's existing LayoutMode as it was.
                            default:
                                break;
                        }
                    }
                }

                // Leaves full-screen mode and requests a new layout so the grid cells are used
                // again.
                mFullscreenPart = null;
                InvalidateMeasure();
                InvalidateArrange();
            }
            else
            {
                // Waits for container generation; the handler removes itself and calls ShowParts
                // again.
                this.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }
        }

        void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Unsubscribes before calling ShowParts so each subscription causes only one
                // rerun.
                this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                ShowParts();
            }
        }

        internal void OpenItem(string itemName, object pkValue)
        {
            Container.OpenItem(itemName, pkValue);
        }

        /// <summary>
        /// Copies Container.PartBackground onto each generated part; with no Container, each part's
        /// background is set to null.
        /// </summary>
        internal void EnsureVisualStateOnParts()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                DashboardPartControl part = this.ItemContainerGenerator.ContainerFromIndex(i) as DashboardPartControl;
                if (part != null)
                {
                    part.Background = this.Container==null? null: this.Container.PartBackground;
                }
            }
        }

        /// <summary>
        /// Each generated container is a DashboardPartControl that holds a reference back to this
        /// presenter.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DashboardPartControl() { Presenter = this };
        }

        /// <summary>
        /// Disposes each part container when WPF releases it from its item.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            DashboardPartControl d = element as DashboardPartControl;
            if (d != null)
            {
                d.Dispose();
            }
        }


        /// <summary>
        /// Clears bindings and event handlers first. It then sets ItemsSource to null, which runs
        /// OnItemsSourceChanged and its ShowParts logic, and finally drops the template.
        /// </summary>
        public void Dispose()
        {
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.ItemsSource = null;
            this.Template = null;
        }
    }
}
