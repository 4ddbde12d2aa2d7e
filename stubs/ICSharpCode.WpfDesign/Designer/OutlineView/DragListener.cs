// Stand-in for ICSharpCode.WpfDesign.Designer.OutlineView.DragListener (ICSharpCode WpfDesigner, not
// served by any package registry): tells when the left button, pressed on an element, has moved
// far enough to start a drag.
using System;
using System.Windows;
using System.Windows.Input;

namespace ICSharpCode.WpfDesign.Designer.OutlineView
{
    public class DragListener
    {
        private readonly IInputElement mTarget;
        private MouseButtonEventArgs mDownArgs;
        private Point mStartPoint;

        public DragListener(IInputElement target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            mTarget = target;
            mTarget.PreviewMouseLeftButtonDown += Target_PreviewMouseLeftButtonDown;
            mTarget.PreviewMouseMove += Target_PreviewMouseMove;
            mTarget.PreviewMouseLeftButtonUp += Target_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// Raised once per press, with the arguments of the button press that began the drag.
        /// </summary>
        public event MouseButtonEventHandler DragStarted;

        private void Target_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mDownArgs = e;
            mStartPoint = e.GetPosition(mTarget);
        }

        private void Target_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (mDownArgs == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            var delta = e.GetPosition(mTarget) - mStartPoint;
            if (Math.Abs(delta.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(delta.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {
                var downArgs = mDownArgs;
                mDownArgs = null;
                DragStarted?.Invoke(mTarget, downArgs);
            }
        }

        private void Target_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mDownArgs = null;
        }
    }
}
