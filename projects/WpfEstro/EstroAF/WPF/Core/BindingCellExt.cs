/*
 * Builds and animates a range bar drawn inside a binding cell. CreateRangeRectangle gives a
 * rectangle a horizontal four-stop gradient whose first two stops carry the format colour and
 * whose last two are transparent. UpdateRangeRectangleFill recolours that gradient in place.
 * CreateRangeBarAnimation moves the boundary between the coloured and transparent stops, so the
 * coloured part grows from the left edge to a fraction of the width. The two later methods rely on
 * the stop layout made by the first.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class BindingCellExt
    {
        public static Rectangle CreateRangeRectangle(this IBindingCell cell, string name, FormatColorsEnum colorEnum)
        {
            var rect = new Rectangle()
            {
                Name = "RangeRectangle",
                Margin = new Thickness(0, 1, 0, 2)
            };
            var c = colorEnum.ToColor();
            // Stops 1 and 2 share one offset, giving a hard edge between colour and transparency;
            // starting both at 0 leaves the bar empty until it is animated.
            var colorsEmpty = new LinearGradientBrush(new GradientStopCollection(new GradientStop[] { 
                                                                                                        new GradientStop(c, 0), 
                                                                                                        new GradientStop(c, 0), 
                                                                                                        new GradientStop(Colors.Transparent, 0), 
                                                                                                        new GradientStop(Colors.Transparent, 1) 
                                                                                                    }), new Point(0, 0), new Point(1, 0));
            rect.Fill = colorsEmpty;
            return rect;
        }

        public static void UpdateRangeRectangleFill(this IBindingCell cell, Rectangle rect, FormatColorsEnum colorEnum)
        {
            var c = colorEnum.ToColor();
            // Expects the brush from CreateRangeRectangle; with any other fill the cast gives null
            // and the next line throws.
            var linearBrush = rect.Fill as LinearGradientBrush;
            linearBrush.GradientStops[0].Color = c;
            linearBrush.GradientStops[1].Color = c;
        }

        /// <summary>
        /// Example: offset 0.4 moves stops 1 and 2 together from 0 to 0.4 over 150 ms, so the left
        /// 40% becomes coloured; each run starts again from 0.
        /// </summary>
        public static Storyboard CreateRangeBarAnimation(this IBindingCell cell, double offset, Rectangle rect)
        {
            Storyboard sb = new Storyboard();
            Storyboard.SetTarget(sb, rect);
            DoubleAnimationUsingKeyFrames da0 = new DoubleAnimationUsingKeyFrames();
            da0.KeyFrames.Add(new EasingDoubleKeyFrame() { Value = 0, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)) });
            da0.KeyFrames.Add(new EasingDoubleKeyFrame() { Value = offset, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(150)) });
            Storyboard.SetTarget(da0, rect);
            Storyboard.SetTargetProperty(da0, new PropertyPath("(Shape.Fill).(GradientBrush.GradientStops)[1].(GradientStop.Offset)"));
            sb.Children.Add(da0);
            DoubleAnimationUsingKeyFrames da1 = new DoubleAnimationUsingKeyFrames();
            da1.KeyFrames.Add(new EasingDoubleKeyFrame() { Value = 0, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)) });
            da1.KeyFrames.Add(new EasingDoubleKeyFrame() { Value = offset, KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(150)) });
            Storyboard.SetTarget(da1, rect);
            Storyboard.SetTargetProperty(da1, new PropertyPath("(Shape.Fill).(GradientBrush.GradientStops)[2].(GradientStop.Offset)"));
            sb.Children.Add(da1);
            return sb;
        }
    }
}
