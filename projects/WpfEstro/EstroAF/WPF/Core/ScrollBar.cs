/*
 * Themed scroll bar. A change of orientation, through the re-registered Orientation metadata and
 * OnInitialized, fixes the system thickness on one axis and leaves the other free. Applying the
 * template looks up the two arrow buttons and the track's repeat buttons, and the background is a
 * half-transparent copy of the theme brush. The fields hold only parts found in the template, so
 * each can be null. Dispose clears bindings and handlers, disposes the child buttons it found and
 * drops the template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The scroll bar.
    /// </summary>
    public class ScrollBar : System.Windows.Controls.Primitives.ScrollBar, IDisposable
    {
        /// <summary>
        /// Backing field for showing background in normal mode.
        /// </summary>
        private Brush mBackground;

        /// <summary>
        /// Backing field for first repeat button.
        /// </summary>
        private RepeatButton mPartRepeatButtonFirstDirection;

        /// <summary>
        /// Backing field for second repeat button.
        /// </summary>
        private RepeatButton mPartRepeatButtonSecondDirection;

        /// <summary>
        /// Backing field for track increase button.
        /// </summary>
        private TrackRepeatButton mTrackIncrease;

        /// <summary>
        /// Backing field for track decrease button.
        /// </summary>
        private TrackRepeatButton mTrackDecrease;

        /// <summary>
        /// Initializes static members of the <see cref="ScrollBar"/> class.
        /// </summary>
        static ScrollBar()
        {
            // Makes this type use its own default style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollBar), new FrameworkPropertyMetadata(typeof(ScrollBar)));
            // Adds this type as an owner of OrientationProperty with a Vertical default and a
            // change callback that reapplies sizing; the cast in the callback assumes the object
            // is this ScrollBar.
            System.Windows.Controls.Primitives.ScrollBar.OrientationProperty.AddOwner(typeof(ScrollBar), new FrameworkPropertyMetadata(System.Windows.Controls.Orientation.Vertical, (d, o) => (d as ScrollBar).EnsureOrientation(), null));
        }

        #region OnInitialized
        /// <summary>
        /// The on initialized.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.InitResources();
            // Also called here because a property-changed callback does not fire for the default
            // Vertical value.
            this.EnsureOrientation();
        }
        #endregion

        #region OnApplyTemplate
        /// <summary>
        /// The on apply template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Parts are looked up before base.OnApplyTemplate; a part that is missing or of
            // another type leaves its field null.
            mPartRepeatButtonFirstDirection = this.Template.FindName("PART_RepeatButtonFirstDirection", this) as RepeatButton;
            mPartRepeatButtonSecondDirection = this.Template.FindName("PART_RepeatButtonSecondDirection", this) as RepeatButton;
            Track track = this.Template.FindName("PART_Track", this) as Track;
            base.OnApplyTemplate();

            // Outside the designer the template must contain PART_Track, since its repeat buttons
            // are read without a null check.
            if (!WpfUtility.IsDesignMode(this))
            {
                mTrackIncrease = track.IncreaseRepeatButton as TrackRepeatButton;
                mTrackDecrease = track.DecreaseRepeatButton as TrackRepeatButton;
            }

            this.EnsureVisualState();
        }
        #endregion

        #region InitResources
        /// <summary>
        /// The init resources.
        /// </summary>
        private void InitResources()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                mBackground = Brushes.White;
            }
            else
            {
                // Cloned, so setting Opacity to 0.5 changes only this scroll bar's modifiable copy
                // and not the shared theme brush.
                mBackground = ControlTheme.ThemedResources.ControlBackground.CloneCurrentValue();
                mBackground.Opacity = 0.5;
			}
        }
        #endregion

        #region EnsureOrientation
        /// <summary>
        /// The ensure orientation.
        /// </summary>
        private void EnsureOrientation()
        {
            if (this.Orientation == System.Windows.Controls.Orientation.Vertical)
            {
                // Vertical: width and minimum width follow the system vertical scroll bar width,
                // height is NaN (auto) and minimum height is 0; horizontal mirrors this with the
                // system horizontal height.
                this.Height = double.NaN;
                this.MinHeight = 0;
                this.Width = SystemParameters.VerticalScrollBarWidth;
                this.MinWidth = SystemParameters.VerticalScrollBarWidth;
            }
            else
            {
                this.Height = SystemParameters.HorizontalScrollBarHeight;
                this.MinHeight = SystemParameters.HorizontalScrollBarHeight;
                this.Width = double.NaN;
                this.MinWidth = 0;
            }
        }
        #endregion

        #region EnsureVisualState
        /// <summary>
        /// The ensure visual state.
        /// </summary>
        private void EnsureVisualState()
        {
            // Applies the brush prepared by InitResources; called after each template application.
            this.Background = mBackground;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Bindings and handlers are cleared first. Each part field is set to null after it is
            // disposed, so a second call disposes no part again.
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            if (mPartRepeatButtonFirstDirection != null)
            {
                mPartRepeatButtonFirstDirection.Dispose();
            }

            mPartRepeatButtonFirstDirection = null;

            if (mPartRepeatButtonSecondDirection != null)
            {
                mPartRepeatButtonSecondDirection.Dispose();
            }

            mPartRepeatButtonSecondDirection = null;

            if (mTrackIncrease != null)
            {
                mTrackIncrease.Dispose();
            }

            mTrackIncrease = null;

            if (mTrackDecrease != null)
            {
                mTrackDecrease.Dispose();
            }

            mTrackDecrease = null;
            // Dropping the template last removes its visual tree from the control.
            this.Template = null;
        }
        #endregion
    }
}
