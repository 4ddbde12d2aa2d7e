using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// This class is used to adapt the key frame values of the animations
    /// to the size of the element.
    /// We manage the value as (original value) + (marker)
    /// where the original value is a percentage of the dimension.
    /// Like 0 + 0.1 when the value is relative to the width
    /// and 0 + 0.2 when the value is relative to the height
    /// </summary>
    public class BusyIndicatorAnimationAdapter
    {
        private const double SimpleComparison = 0.000009;

        private List<AnimationDimensionWidthFrameAdapter> mAdapterList = new List<AnimationDimensionWidthFrameAdapter>();

        /// <summary>
        /// Only key-frame double animations are inspected; other children of the storyboard keep
        /// their values.
        /// </summary>
        public void CreateAdapters(Storyboard sb)
        {
            foreach (Timeline item in sb.Children)
            {
                var da = item as DoubleAnimationUsingKeyFrames;
                if (da != null)
                {
                    AdaptDoubleAnimationWithKeys(da);
                }
            }
        }

        private void AdaptDoubleAnimationWithKeys(DoubleAnimationUsingKeyFrames da)
        {
            foreach (DoubleKeyFrame key in da.KeyFrames)
            {
                AnimationDimension dimension = GetDimension(key.Value);
                if (dimension != AnimationDimension.None)
                {
                    mAdapterList.Add(new AnimationDimensionWidthFrameAdapter(key, dimension));
                }
            }
        }

        /// <summary>
        /// The marker is the fractional part: about 0.1 (within 0.000009) means width and about 0.2
        /// means height, e.g. 50.1 is Width, 50.2 is Height and 50 is None. Negative values are not
        /// recognised, since Math.Floor(-50.1) is -51 and leaves 0.9.
        /// </summary>
        private AnimationDimension GetDimension(double value)
        {
            double intVal = Math.Floor(value);
            var floatVal = value - intVal;
            if (floatVal >= 0.09999100000000001 && floatVal <= 0.100009)
            {
                return AnimationDimension.Width;
            }
            if (floatVal >= 0.199991 && floatVal <= 0.20000900000000002)
            {
                return AnimationDimension.Height;
            }
            return AnimationDimension.None;
        }

        /// <summary>
        /// Rewrites the tracked key frames in place on the storyboard passed to CreateAdapters.
        /// </summary>
        internal void UpdateDimensions(double width, double height)
        {
            mAdapterList.ForEach(a => a.UpdateDimension(width, height));
        }

        /// <summary>
        /// Defines which kind of Adaption we do
        /// </summary>
        enum AnimationDimension
        {
            None,
            Width,
            Height
        }
        
        /// <summary>
        /// Used for animating
        /// </summary>
        class AnimationDimensionWidthFrameAdapter
        {
            private AnimationDimension mDimension;
            private DoubleKeyFrame mFrame;
            private double mOriginalValue;
            private double mRatio = 1D;

            /// <summary>
            /// ctor
            /// </summary>
            /// <param name="frame"></param>
            /// <param name="dimension"></param>
            internal AnimationDimensionWidthFrameAdapter(DoubleKeyFrame frame, AnimationDimension dimension)
            {
                mFrame = frame;
                mDimension = dimension;
                // The marker is stripped and the rest read as a percentage, e.g. 50.1 gives 50 and
                // a ratio of 0.5.
                mOriginalValue = CalculateOriginalValue(frame.Value);
                //eg 1p -> Ratio = 1/100
                mRatio = mOriginalValue / 100D;
            }

            private double CalculateOriginalValue(double value)
            {
                if (mDimension == AnimationDimension.Width)
                {
                    return value - 0.1;
                }
                if (mDimension == AnimationDimension.Height)
                {
                    return value - 0.2;
                }
                return value;
            }

            internal void UpdateDimension(double width, double height)
            {
                // The ratio is fixed at construction, so every resize scales from the original
                // percentage and never from the last value written. For example, a ratio of 0.5
                // with a width of 300 gives 150, and then a width of 120 gives 60.
                double baseDimension = mFrame.Value;
                if (mDimension == AnimationDimension.Width)
                {
                    baseDimension = width * mRatio;
                }
                if (mDimension == AnimationDimension.Height)
                {
                    baseDimension = height * mRatio;
                }
                mFrame.Value = baseDimension;
            }
        }
    }
}
