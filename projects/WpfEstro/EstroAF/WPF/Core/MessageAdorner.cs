/*
 * Adorner that hosts at most one ErrorMessagePanel for a Border and decides where it appears.
 * UpdateMessageVisibility creates, replaces or closes the panel. Placement translates the parent
 * control's origin into window coordinates, then chooses below, above or a reduced fallback size,
 * plus a horizontal offset with a matching arrow. The result becomes a RenderTransform on the
 * panel, while MeasureOverride and ArrangeOverride size it, honouring mImposedWidth when a
 * fallback set one. Closing the panel runs its CloseAction, which empties the visual collection.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Pellarex.EstroAF.WPF.Core;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Pellarex.EstroAF.WPF.Core
{
    internal class MessageAdorner : Adorner, IDisposable
    {
        /// <summary>
        /// Holds the panel as the adorner's only visual child; the overrides below expose it to
        /// WPF.
        /// </summary>
        VisualCollection _collection;
        bool mIsMessageVisibile = false;
        /// <summary>
        /// Width and height limits applied when placement has to widen or shrink the panel.
        /// </summary>
        const double DEFAULT_WIDTH = 250d;
        const double DEFAULT_HEIGHT = 100d;
        /// <summary>
        /// Width forced onto the panel during measure and arrange; 0 means none. PlaceMessagePanel
        /// resets it, and the fallback branches set it.
        /// </summary>
        double mImposedWidth = 0;

        public MessageAdorner(Border p) : base(p)
        {
            _collection = new VisualCollection(this);
        }

        public bool IsMessageVisible
        {
            get
            {
                return mIsMessageVisibile;
            }
            internal set
            {
                mIsMessageVisibile = value;
            }
        }

        protected override int VisualChildrenCount
        {
            get { return _collection.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _collection[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // A shown panel is arranged at the origin, with the imposed width if one is set, else
            // at its desired size; the adorner reports the panel's desired size. Its position on
            // screen comes from the RenderTransform, not from this rectangle.
            if (mIsMessageVisibile && _collection.Count > 0)
            {
                ErrorMessagePanel t = _collection[0] as ErrorMessagePanel;
                if (mImposedWidth > 0)
                {
                    t.Arrange(new Rect(new Point(0,0), new Size(mImposedWidth, t.DesiredSize.Height)));
                }
                else
                {
                    t.Arrange(new Rect(t.DesiredSize));
                }

                return new Size(t.DesiredSize.Width, t.DesiredSize.Height);
            }
            return base.ArrangeOverride(finalSize);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Measures with the imposed width and the full available height, or with the given
            // constraint when no width is imposed.
            if (mIsMessageVisibile && _collection.Count > 0)
            {
                ErrorMessagePanel t = _collection[0] as ErrorMessagePanel;
                if (mImposedWidth > 0)
                {
                    t.Measure(new Size(mImposedWidth, constraint.Height));
                }
                else
                {
                    t.Measure(constraint);

                }
                return new Size(t.DesiredSize.Width, t.DesiredSize.Height);
            }
            return base.MeasureOverride(constraint);
        }

        internal void UpdateMessageVisibility(bool errorVisible)
        {
            Border box = this.AdornedElement as Border;
            ErrorMessagePanel t = null;

            // Showing requires both the argument and a non-empty ErrorMessage on the adorned
            // Border.
            bool setVisible = errorVisible && !String.IsNullOrEmpty(box.ErrorMessage);

            // An existing panel is closed while showing, and its CloseAction empties the
            // collection. The call is then queued again, so once the collection is cleared the
            // queued pass builds a fresh panel with the current message.
            if (_collection.Count > 0 & setVisible)
            {
                t = _collection[0] as ErrorMessagePanel;
                t.CloseAction = () =>
                {
                    _collection.Clear();
                };

                t.CloseMessage();

                Dispatcher.SafeBeginInvoke(() =>
                {
                    UpdateMessageVisibility(setVisible);

                });
                return;
            }

            if (setVisible)
            {
                mIsMessageVisibile = true;
                t = null;
                // The earlier return means the collection is empty here whenever setVisible is
                // true, so a new panel is created on this path.
                if (_collection.Count == 0)
                {
                    t = new ErrorMessagePanel();
                    t.ErrorMessage = box.ErrorMessage;

                    t.Background = box.ErrorBrush;
                    t.Foreground = Brushes.White;

                    _collection.Add(t);
                }


                PlaceMessagePanel(box, t);

                t.CloseAction = () =>
                {
                    _collection.Clear();
                };
            }
            else
            {
                // Hiding asks the panel to close; the CloseAction set when it was shown clears the
                // collection.
                mIsMessageVisibile = false;

                if (_collection.Count > 0)
                {
                    t = _collection[0] as ErrorMessagePanel;

                    if (t != null)
                    {
                        t.CloseMessage();
                    }
                }
            }

            // Forces an immediate layout pass so the new or removed panel is measured and arranged
            // at once.
            this.InvalidateMeasure();
            this.InvalidateArrange();
            this.InvalidateVisual();
            this.UpdateLayout();
        }

        private void PlaceMessagePanel(Border box, ErrorMessagePanel errorPanel)
        {
            // Works only when the Border has a parent control. The panel is positioned from the
            // parent control's top-left corner translated into this adorner's window, with the
            // window's actual size as the available space.
            if(box != null && box.ParentControl != null)
            {
                mImposedWidth = 0;
                var ancestor = box.ParentControl as FrameworkElement;
                if (box.Hosted)
                {
                    //	post-7.2 Cell filtering started to be put through FilterBox which is a ContentControl containing a Border.
                    FilterBox filter = box.ParentControl as FilterBox;
                    if (filter != null)
                    {
                        ancestor = filter.ParentControl;
                    }
                    else
                    {
                        System.Windows.Controls.ListBoxItem item = WpfUtility.GetVisualParent<System.Windows.Controls.ListBoxItem>(box.ParentControl);
                        if (item != null)
                        {
                            ancestor = ItemsControl.ItemsControlFromItemContainer(item);
                        }
                    }
                }

                ancestor = Window.GetWindow(this);

                if (ancestor != null)
                {
                    // Any previous offset is dropped before the new one is computed.
                    errorPanel.RenderTransform = null;

                    //	get the coordinate of the control respect parent window.

                    Point pointRespectWindow = box.ParentControl.TranslatePoint(new Point(0, 0), ancestor);

                    TranslateTransform transformPosition = PlaceMessagePanelCore(pointRespectWindow, ancestor, errorPanel, new Size(ancestor.ActualWidth, ancestor.ActualHeight));

                    errorPanel.RenderTransform = transformPosition;
                }
            }
        }

        /// <summary>
        /// Tries below first, then above, each with a horizontal offset. If no horizontal offset
        /// works, or neither side fits, it sets width and height limits and recurses with a new
        /// measure size. Example: window height 600, field at Y 500 and 24 high, panel 60 high. The
        /// 100 below exceeds 84, so the panel goes below with Y = 24. At Y 560 it goes above with Y
        /// = -52, since 560 - 60 &gt; 0.
        /// </summary>
        private TranslateTransform PlaceMessagePanelCore(Point pointRespectWindow, FrameworkElement baseElement, ErrorMessagePanel errorPanel, Size errorPanelSize)
        {
            TranslateTransform transform = new TranslateTransform();
            // Starts as below; only the above branch sets it to true, and the arrows follow it.
            errorPanel.IsOnTop = false;
            errorPanel.Measure(errorPanelSize);
            if (baseElement.ActualHeight - pointRespectWindow.Y > this.AdornedElement.RenderSize.Height + errorPanel.DesiredSize.Height)
            {
                //	arrange error message below...
                transform.Y = AdornedElement.RenderSize.Height;

                double? translateX =  PlaceMessagePanelCoreHorizzontally(pointRespectWindow, baseElement, errorPanel);

                if (translateX != null)
                {
                    transform.X = translateX.Value;
                }
                else
                {
                    // No horizontal fit below: widen to the larger of 250 and the field width, cap
                    // the height at 100 and measure again at that size.
                    mImposedWidth = Math.Max(DEFAULT_WIDTH, AdornedElement.RenderSize.Width);
                    errorPanel.MaxWidth = double.PositiveInfinity;
                    errorPanel.MaxHeight = DEFAULT_HEIGHT;

                    return PlaceMessagePanelCore(pointRespectWindow, baseElement, errorPanel, new Size(mImposedWidth, DEFAULT_HEIGHT));
                }
            }
            else if (pointRespectWindow.Y - errorPanel.DesiredSize.Height > 0)
            {
                // arrange error message above...
                errorPanel.IsOnTop = true;
                // Shifted up by the panel height less 8, so the panel's bottom overlaps the
                // field's top edge by 8.
                transform.Y = (errorPanel.DesiredSize.Height - 8) * -1;
                double? translateX = PlaceMessagePanelCoreHorizzontally(pointRespectWindow, baseElement, errorPanel);

                if (translateX != null)
                {
                    transform.X = translateX.Value;
                }
                else
                {
                    // No horizontal fit above: cap the panel at 250 by 100 and measure again.
                    errorPanel.MaxWidth = DEFAULT_WIDTH;
                    errorPanel.MaxHeight = DEFAULT_HEIGHT;

                    return PlaceMessagePanelCore(pointRespectWindow, baseElement, errorPanel, new Size(DEFAULT_WIDTH, DEFAULT_HEIGHT));
                }
            }
            else
            {
                // Fits on neither side: impose the wide width and measure once more at height 60.
                // If that size was already tried, the panel is placed below anyway, which ends the
                // recursion.
                mImposedWidth = Math.Max(DEFAULT_WIDTH, AdornedElement.RenderSize.Width);
                errorPanel.MaxWidth = double.PositiveInfinity;
                errorPanel.MaxHeight = DEFAULT_HEIGHT;

                if (errorPanelSize == new Size(mImposedWidth, 60))
                {
                    // Already reduced and still no fit: keep the panel below the field.
                    transform.Y = AdornedElement.RenderSize.Height;
                    return transform;
                }

                return PlaceMessagePanelCore(pointRespectWindow, baseElement, errorPanel, new Size(mImposedWidth, 60));
            }

            return transform;
        }

        /// <summary>
        /// Returns the panel's X offset relative to the field, or null when nothing fits. If the
        /// field is wider, the panel is centred: 300 and 200 give 50. Else, if it fits right of the
        /// field's left edge, the result is 0 with a left arrow. Else, if right-aligning stays
        /// inside the window, the result is minus the overflow with a right arrow: panel 250 and
        /// field 100 give -150, which needs the field X above 150.
        /// </summary>
        private double? PlaceMessagePanelCoreHorizzontally(Point pointRespectWindow, FrameworkElement baseElement, ErrorMessagePanel errorPanel)
        {
            //	first case
            if (this.AdornedElement.RenderSize.Width > errorPanel.DesiredSize.Width)
            {
                return (this.AdornedElement.RenderSize.Width - errorPanel.DesiredSize.Width) / 2;
            }

            //	second case
            if (pointRespectWindow.X + errorPanel.DesiredSize.Width < baseElement.ActualWidth)
            {
                errorPanel.ArrowHorizontalAlignment = ArrowHorizontalAlignment.Left;
                return 0;
            }

            //	third case
            if (pointRespectWindow.X - (errorPanel.DesiredSize.Width - this.AdornedElement.RenderSize.Width) > 0)
            {
                errorPanel.ArrowHorizontalAlignment = ArrowHorizontalAlignment.Right;
                return (errorPanel.DesiredSize.Width - this.AdornedElement.RenderSize.Width) * -1;
            }

            return null;
        }

        /// <summary>
        /// Re-runs placement for an existing panel without recreating it.
        /// </summary>
        internal void RecalculatePosition()
        {
            if (_collection.Count > 0)
            {
                ErrorMessagePanel t = _collection[0] as ErrorMessagePanel;
                Border box = this.AdornedElement as Border;

                PlaceMessagePanel(box, t);
            }
        }

        /// <summary>
        /// Disposes the panel and empties the collection; a later UpdateMessageVisibility builds a
        /// new one.
        /// </summary>
        public void Dispose()
        {
            if (_collection.Count > 0)
            {
                ErrorMessagePanel t = _collection[0] as ErrorMessagePanel;
                if (t != null)
                {
                    t.Dispose();
                }
                _collection.Clear();
            }
        }
    }
}
