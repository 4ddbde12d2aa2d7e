/*
 * Animates a double-valued dependency property of a UIElement from its current value to a target
 * over a given number of seconds. When the animation ends, the final value is kept and the
 * animation is removed, so the property can be set normally again. The shorter overload passes no
 * completion callback, and CancelAnimation detaches whatever animation the property has.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Pellarex.EstroAF.Graph
{
    public static class AnimationHelper
    {
        public static void StartAnimation(UIElement animatableElement, DependencyProperty dependencyProperty, double toValue, double animationDurationSeconds)
        {
            StartAnimation(animatableElement, dependencyProperty, toValue, animationDurationSeconds, null);
        }

        public static void StartAnimation(UIElement animatableElement, DependencyProperty dependencyProperty, double toValue, double animationDurationSeconds, EventHandler completedEvent)
        {
            // The cast assumes the property holds a double. The current value becomes the start
            // point, so the motion continues from wherever the property is now.
            double fromValue = (double)animatableElement.GetValue(dependencyProperty);
            DoubleAnimation dblanim = new DoubleAnimation();
            dblanim.From = fromValue;
            dblanim.To = toValue;
            dblanim.Duration = TimeSpan.FromSeconds(animationDurationSeconds);
            dblanim.Completed += (s, e) =>
            {
                // While the animation still owns the property, GetValue returns the animated end
                // value. Writing it back as a local value before removing the animation keeps the
                // property there instead of snapping back to its pre-animation value.
                animatableElement.SetValue(dependencyProperty, animatableElement.GetValue(dependencyProperty));
                AnimationHelper.CancelAnimation(animatableElement, dependencyProperty);
                if (completedEvent != null)
                    completedEvent(s, e);
            };
            dblanim.Freeze();
            animatableElement.BeginAnimation(dependencyProperty, dblanim);
        }

        public static void CancelAnimation(UIElement animatableElement, DependencyProperty dependencyProperty)
        {
            animatableElement.BeginAnimation(dependencyProperty, null);
        }

    }
}
