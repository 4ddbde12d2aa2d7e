using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Transition content control.
    /// </summary>
    public class TransitionContentControl : ContentControl, IDisposable
    {
        /// <summary>
        /// Backing field for left to right transition animation store board.
        /// </summary>
        private Storyboard mTransition;

        /// <summary>
        /// Backing field for preview content presenter.
        /// </summary>
        private ContentPresenter mPreviousContentPresenter;

        /// <summary>
        /// Backing field for current content presenter.
        /// </summary>
        private ContentPresenter mCurrentContentPresenter;

        /// <summary>
        /// Backing field for transition direction.
        /// </summary>
        private TransitionAnimationDirection mTransitionAnimationDirection;

        /// <summary>
        /// Initializes static members of the <see cref="TransitionContentControl"/> class.
        /// </summary>
        static TransitionContentControl()
        {
            Type type = typeof(TransitionContentControl);
            DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitionContentControl"/> class.
        /// </summary>
        public TransitionContentControl()
        {
            // No cancellation until a caller assigns a token.
            this.CancellationToken = CancellationToken.None;
        }

        /// <summary>
        /// Gets or sets CancellationToken.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// Gets or sets TransitionAnimationDirection.
        /// </summary>
        public TransitionAnimationDirection TransitionAnimationDirection
        {
            get
            {
                return mTransitionAnimationDirection;
            }

            set
            {
                // Assigning the same value does nothing. A new direction reloads the storyboard
                // outside the designer.
                if (mTransitionAnimationDirection != value)
                {
                    mTransitionAnimationDirection = value;
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        InitResources();
                    }
                }
            }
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
            // Loads the storyboard for the initial direction, which is left-to-right unless set
            // earlier.
            this.InitResources();
        }
        #endregion

        #region OnApplyTemplate
        /// <summary>
        /// The on apply template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Both presenters must be found, otherwise transitions never run.
            mPreviousContentPresenter = this.Template.FindName("PART_PreviousContentPresenter", this) as ContentPresenter;
            mCurrentContentPresenter = this.Template.FindName("PART_CurrentContentPresenter", this) as ContentPresenter;

            if (mCurrentContentPresenter != null)
            {
                // Initial content goes to the current presenter, and outside the designer it
                // animates in from empty.
                mCurrentContentPresenter.Content = this.Content;
                if (!WpfUtility.IsDesignMode(this))
                {
                    this.StartTransition(null, this.Content);
                }
            }
        }
        #endregion

        #region OnContentChanged
        /// <summary>
        /// The on content changed.
        /// </summary>
        /// <param name="oldContent">
        /// The old content.
        /// </param>
        /// <param name="newContent">
        /// The new content.
        /// </param>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            if (!WpfUtility.IsDesignMode(this))
            {
                this.StartTransition(oldContent, newContent);
            }
            else
            {
                // In the designer there is no animation, and the content is swapped directly.
                if (mPreviousContentPresenter != null && mCurrentContentPresenter != null)
                {
                    mPreviousContentPresenter.Content = null;
                    mCurrentContentPresenter.Content = newContent;
                }
            }
        }
        #endregion

        #region Helper functions/Callbacks

        /// <summary>
        /// The init resources.
        /// </summary>
        private void InitResources()
        {
            // Unhooks the old storyboard so a replaced one can no longer clear the previous
            // presenter.
            if (mTransition != null)
            {
                mTransition.Completed -= this.mTransitionLeftToRight_Completed;
                mTransition = null;
            }

            string resource = string.Empty;
            // Any unknown direction falls back to left-to-right.
            switch (mTransitionAnimationDirection)
            {
                case TransitionAnimationDirection.LeftToRight:
                default:
                    resource = "TransitionContentControl.TransitionLeftToRight";
                    break;
                case TransitionAnimationDirection.RightToLeft:
                    resource = "TransitionContentControl.TransitionRightToLeft";
                    break;
            }

            // Resources can be shared and frozen. The clone is a modifiable copy owned by this
            // control, so the Completed handler can be attached to it. When the resource is not
            // found, mTransition stays null.
            mTransition = WpfUtility.SafeFindResource<Storyboard>(this, resource);
            if (mTransition != null)
            {
                mTransition = mTransition.Clone();
                mTransition.Completed += this.mTransitionLeftToRight_Completed;
            }
        }

        /// <summary>
        /// The start transition.
        /// </summary>
        /// <param name="oldContent">
        /// The old content.
        /// </param>
        /// <param name="newContent">
        /// The new content.
        /// </param>
        private void StartTransition(object oldContent, object newContent)
        {
            // Does nothing until both template parts exist, since content changes can arrive
            // before the template is applied.
            if (mPreviousContentPresenter != null && mCurrentContentPresenter != null)
            {
                mPreviousContentPresenter.Content = oldContent;

                mCurrentContentPresenter.Content = newContent;

                // The template is the name scope, so storyboard targets resolve to elements named
                // in it. Passing true keeps the storyboard controllable.
                if (mTransition != null)
                {
                    mTransition.Begin(this, this.Template, true);
                }
                else
                {
                    mPreviousContentPresenter.Content = null;
                }
            }
        }

        /// <summary>
        /// The previous transition left to right_ completed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void mTransitionLeftToRight_Completed(object sender, EventArgs e)
        {
            // Releases the old content once the animation ends, so it is no longer held by the
            // hidden presenter.
            if (mPreviousContentPresenter != null)
            {
                mPreviousContentPresenter.Content = null;
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Unhooks and drops the storyboard, then empties both presenters before clearing
            // bindings, handlers, content and template.
            if (mTransition != null)
            {
                mTransition.Completed -= this.mTransitionLeftToRight_Completed;
            }

            mTransition = null;

            if (mPreviousContentPresenter != null)
            {
                mPreviousContentPresenter.Content = null;
            }

            if (mCurrentContentPresenter != null)
            {
                mCurrentContentPresenter.Content = null;
            }

            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.CancellationToken = CancellationToken.None;
            this.Content = null;
            this.Template = null;
        }
        #endregion
    }
}
