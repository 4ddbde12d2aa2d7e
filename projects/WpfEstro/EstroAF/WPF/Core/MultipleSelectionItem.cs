/*
 * One removable chip inside a MultipleSelection. It takes its border, presenter, circle and close
 * shape from named template parts and colours them from the current theme. A left-button release
 * on the circle or the close shape asks Owner to remove this chip. Dispose detaches those two
 * handlers and clears handlers and bindings on the element.
 */
using System;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Documents;

namespace Pellarex.EstroAF.WPF.Core
{
    public class MultipleSelectionItem : ContentControl, IDisposable
    {
        #region - Variable -
        private Ellipse mCircle;
        private Shape mCloseShape;
        private Border mBorder;
        private ContentPresenter mPresenter;
        #endregion

        #region - Constructor -
        public MultipleSelectionItem()
        {
            DefaultStyleKey = typeof(MultipleSelectionItem);
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Tham chiếu tới đối tượng
        /// </summary>
        public MultipleSelection Owner { get; set; }
        #endregion

        #region - Override -
        /// <summary>
        /// Parts are looked up before base.OnApplyTemplate. Click handlers are attached only
        /// outside design mode, while the theme colours are applied in both modes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mBorder = Template.FindName("PART_Border", this) as Border;
            mPresenter = Template.FindName("ContentPresenter", this) as ContentPresenter;
            mCircle = Template.FindName("circle", this) as Ellipse;
            // Looked up as a Path but kept as a Shape, since only Stroke and the mouse event are
            // used.
            mCloseShape = Template.FindName("closeShape", this) as System.Windows.Shapes.Path;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mCircle is not null)
                {
                    mCircle.MouseLeftButtonUp += Circle_MouseLeftButtonUp;
                }
                if (mCloseShape is not null)
                {
                    mCloseShape.MouseLeftButtonUp += CloseShape_MouseLeftButtonUp;
                }
            }
            EnsureVisualState();
        }
        /// <summary>
        /// Both the close shape and the circle lead to the same removal.
        /// </summary>
        private void CloseShape_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RemoveItem();
        }
        private void Circle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RemoveItem();
        }
        /// <summary>
        /// Owner is set by MultipleSelection when it creates the chip. Without an Owner, a click
        /// does nothing.
        /// </summary>
        private void RemoveItem()
        {
            if (Owner is not null)
            {
                Owner.RemoveItem(this);
            }
        }
        /// <summary>
        /// Any template part that is missing is simply skipped. The circle is filled with the same
        /// brush as the border background, so only the close shape's stroke stands out against it.
        /// </summary>
        private void EnsureVisualState()
        {
            if (mBorder is not null)
            {
                mBorder.Background = ControlTheme.ThemedResources.PanelBackground;
            }
            if (mPresenter is not null)
            {
                TextElement.SetForeground(mPresenter, ControlTheme.ThemedResources.PanelForeground);
            }
            if (mCircle is not null)
            {
                mCircle.Fill = ControlTheme.ThemedResources.PanelBackground;
            }
            if (mCloseShape is not null)
            {
                mCloseShape.Stroke = ControlTheme.ThemedResources.PanelForeground;
            }
        }
        #endregion

        #region - IDispose -
        private bool disposedValue;
        /// <summary>
        /// Runs once, guarded by disposedValue. The fields are nulled after unhooking so a later
        /// call cannot detach from stale parts.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mCircle is not null)
                    {
                        mCircle.MouseLeftButtonUp -= Circle_MouseLeftButtonUp;
                    }
                    mCircle = null;
                    if (mCloseShape is not null)
                    {
                        mCloseShape.MouseLeftButtonUp -= CloseShape_MouseLeftButtonUp;
                    }
                    mCloseShape = null;
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    BindingOperations.ClearAllBindings(this);
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
