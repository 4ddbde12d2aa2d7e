/*
 * Rewrites keyframe values of a pinnable list box storyboard from the target's current
 * translation. CreateAdapters scans each keyframe animation whose target path is Width or
 * TranslateTransform.X inside a TransformGroup. It wraps each keyframe whose absolute value
 * carries a fractional marker matching that path: .1 for Width and .2 for the X translation.
 * UpdateValues then lets every wrapper write its keyframe from the target's transform. Width
 * wrappers write the value with the marker removed, and translation wrappers add that value to the
 * first nonzero X they see.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Linq;
namespace Pellarex.EstroAF.WPF.Core
{
    public class PinnableListBoxAnimationAdapter
    {
        private const double SimpleComparison = 0.000009;

        private List<FrameAdapterBase> mAdapters = new List<FrameAdapterBase>();

        public void CreateAdapters(Storyboard sb)
        {
            // Cleared first so that scanning the same or another storyboard again does not stack
            // adapters on old keyframes.
            mAdapters.Clear();
            foreach (Timeline item in sb.Children)
            {
                var da = item as DoubleAnimationUsingKeyFrames;
                if (da != null)
                {
                    PropertyPath pPath = Storyboard.GetTargetProperty(item);
                    // PathParameters hold the properties named in a (Owner.Property) path;
                    // animations with no path or no parameters are skipped.
                    if (pPath != null && pPath.PathParameters.Count > 0)
                    {
                        // width
                        if (pPath.PathParameters[0] == FrameworkElement.WidthProperty)
                        {
                            // A Width animation only takes keyframes marked .1; its other
                            // keyframes keep their values.
                            AdaptDoubleAnimationWithKeys(da, AnimationProperty.TranslateXWidth);
                        }

                        // X -translation
                        if (pPath.PathParameters.Count > 2 && pPath.PathParameters[0] == UIElement.RenderTransformProperty && pPath.PathParameters[1] == TransformGroup.ChildrenProperty && pPath.PathParameters[2] == TranslateTransform.XProperty)
                        {
                            
                            // Matches paths like
                            // (UIElement.RenderTransform).(TransformGroup.Children)[n].(TranslateTransform.X);
                            // only keyframes marked .2 are wrapped.
                            AdaptDoubleAnimationWithKeys(da, AnimationProperty.TranslateXPerc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Classifies by the fractional part within a small tolerance: 250.1 leaves about 0.1 and
        /// gives TranslateXWidth, 30.2 gives TranslateXPerc, and 250 or 250.5 give None.
        /// </summary>
        private AnimationProperty GetDimension(double value)
        {
            double intVal = Math.Floor(value);
            var floatVal = value - intVal;
            if (floatVal >= 0.09999100000000001 && floatVal <= 0.100009)
            {
                return AnimationProperty.TranslateXWidth;
            }
            if (floatVal >= 0.199991 && floatVal <= 0.20000900000000002)
            {
                return AnimationProperty.TranslateXPerc;
            }
            return AnimationProperty.None;
        }

        private void AdaptDoubleAnimationWithKeys(DoubleAnimationUsingKeyFrames dakeys, AnimationProperty animationProperty)
        {
            foreach (DoubleKeyFrame keyframe in dakeys.KeyFrames)
            {
                // The absolute value lets negative keyframes such as -250.1 carry the same marker
                // as 250.1.
                AnimationProperty dimension = GetDimension(Math.Abs(keyframe.Value));
                switch (animationProperty)
                {
                    case AnimationProperty.TranslateXWidth:
                        if (dimension == AnimationProperty.TranslateXWidth)
                        {
                            mAdapters.Add(new TranslateXWidthFrameAdapter(keyframe));
                        }
                        break;
                    case AnimationProperty.TranslateXPerc:
                        if (dimension == AnimationProperty.TranslateXPerc)
                        {
                            mAdapters.Add(new TranslateXPercFromAdapter(keyframe));
                        }
                        break;
                    case AnimationProperty.None:
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Each adapter decides for itself whether the target's transform lets it write a value.
        /// </summary>
        public void UpdateValues(FrameworkElement storyboardTarget)
        {
            mAdapters.ForEach(a => a.UpdateValue(storyboardTarget));
        }

        private class TranslateXWidthFrameAdapter : FrameAdapterBase
        {
            protected double mOriginalValue;

            public TranslateXWidthFrameAdapter(DoubleKeyFrame frame)
                : base(frame)
            {
                // Removes the marker toward zero: 250.1 becomes 250 and -250.1 becomes -250.
                int signum = Math.Sign(frame.Value);
                if (signum == 0)
                {
                    mOriginalValue = frame.Value;
                }
                else
                {
                    mOriginalValue = signum == 1 ? frame.Value - 0.1 : frame.Value + 0.1;
                }
            }

            /// <summary>
            /// Writes the stored value only when the target's RenderTransform is a TransformGroup
            /// holding a TranslateTransform; otherwise the keyframe keeps its marked value.
            /// </summary>
            public override void UpdateValue(FrameworkElement storyboardTarget)
            {
                TransformGroup group = storyboardTarget.RenderTransform as TransformGroup;
                if (group != null)
                {
                    TranslateTransform transform = group.Children.FirstOrDefault(a => a is TranslateTransform) as TranslateTransform;
                    if (transform != null)
                    {
                        mFrame.Value = mOriginalValue;
                    }
                }
            }
        }

        private class TranslateXPercFromAdapter : FrameAdapterBase
        {
            protected double mOriginalValue;
            protected double mValue;

            public TranslateXPercFromAdapter(DoubleKeyFrame frame)
                : base(frame)
            {
                // Removes the 0.2 marker toward zero in the same way: -30.2 becomes an offset of
                // -30.
                int signum =  Math.Sign(frame.Value);
                if (signum == 0)
                {
                    mValue = frame.Value;
                }
                else
                {
                    mValue = signum == 1 ? frame.Value - 0.2 : frame.Value + 0.2;
                }
            }

            public override void UpdateValue(FrameworkElement storyboardTarget)
            {
                TransformGroup group = storyboardTarget.RenderTransform as TransformGroup;
                if (group != null)
                {
                    TranslateTransform transform = group.Children.FirstOrDefault(a => a is TranslateTransform) as TranslateTransform;
                    if (transform != null)
                    {
                        // While X is 0 nothing is written; the first nonzero X is kept in
                        // mOriginalValue and reused by later calls.
                        if (transform.X != 0)
                        {
                            if (mOriginalValue == 0)
                            {
                                mOriginalValue = transform.X;
                            }
                            // Example: with X first seen as 100 and an offset of -30, the keyframe
                            // becomes 70, and it stays based on 100 after X changes.
                            mFrame.Value = mOriginalValue + mValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the keyframe an adapter rewrites; subclasses set its value in UpdateValue.
        /// </summary>
        private abstract class FrameAdapterBase
        {
            /// <summary>
            /// ctor
            /// </summary>
            /// <param name="frame"></param>
            public FrameAdapterBase(DoubleKeyFrame frame)
            {
                mFrame = frame;
            }

            protected DoubleKeyFrame mFrame;

            public abstract void UpdateValue(FrameworkElement storyboardTarget);
        }

        /// <summary>
        /// Names both the path kind and the keyframe marker that goes with it.
        /// </summary>
        enum AnimationProperty
        {
            None,
            TranslateXWidth,
            TranslateXPerc
        }
    }
}
