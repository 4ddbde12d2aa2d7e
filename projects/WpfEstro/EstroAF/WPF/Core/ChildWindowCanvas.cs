/*
 * Lays out children like a Canvas, but the panel sizes itself to its largest child. Each child is
 * measured with unlimited space and arranged at its desired size. It is placed by Left, else
 * Right, and by Top, else Bottom, and defaults to 0 on any axis that has neither.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ChildWindowCanvas : Canvas
    {
        /// <summary>
        /// Left takes priority over Right and Top over Bottom. Right and Bottom are measured back
        /// from the arrange size: with width 800, desired width 200 and Right 20, x = 800 - 200 -
        /// 20 = 580. The panel always reports the full arrangeSize as its final size.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            foreach (UIElement child in this.InternalChildren)
            {
                if (child != null)
                {
                    double x = 0;
                    double y = 0;

                    double left = Canvas.GetLeft(child);
                    if (!double.IsNaN(left))
                    {
                        x = left;
                    }
                    else
                    {
                        double right = Canvas.GetRight(child);
                        if (!double.IsNaN(right))
                        {
                            x = arrangeSize.Width - child.DesiredSize.Width - right;
                        }
                    }

                    double top = Canvas.GetTop(child);
                    if (!double.IsNaN(top))
                    {
                        y = top;
                    }
                    else
                    {
                        double bottom = Canvas.GetBottom(child);
                        if (!double.IsNaN(bottom))
                        {
                            y = arrangeSize.Height - child.DesiredSize.Height - bottom;
                        }
                    }

                    child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                }
            }

            return arrangeSize;
        }

        /// <summary>
        /// Returns the largest desired width and the largest desired height among the children,
        /// taken independently. Children of 300x100 and 200x250 therefore give 300x250. Attached
        /// offsets are not added and the constraint is not used.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size freeChildSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            double x = 0.0;
            double y = 0.0;
            foreach (UIElement child in this.InternalChildren)
            {
                if (child != null)
                {
                    child.Measure(freeChildSize);
                    x = Math.Max(x, child.DesiredSize.Width);
                    y = Math.Max(y, child.DesiredSize.Height);
                }
            }
            return new Size(x, y);
        }
    }
}
