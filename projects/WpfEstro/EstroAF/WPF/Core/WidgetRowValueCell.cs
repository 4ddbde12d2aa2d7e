/*
 * Shows a widget row's value, formatted through the owning view's format info when the row names
 * one. When the row has an action, the cell acts as an underlined link. Can-execute is checked
 * again on template application, on data context change and on each left button press. The stored
 * result then gates execution on button release and chooses the hand cursor.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class WidgetRowValueCell : WidgetRowLabelCell
    {
        /// <summary>
        /// Cursor captured at initialisation and restored when the action cannot run.
        /// </summary>
        protected Cursor mDefaultCursor;
        /// <summary>
        /// Result of the last CanExecute check; false until the first check.
        /// </summary>
        protected bool mCanExecute;
        public WidgetRowValueCell() : base()
        {
            this.DefaultStyleKey = typeof(WidgetRowValueCell);
        }
        protected override void OnInitialized(EventArgs e)
        {
            this.mDefaultCursor = this.Cursor;
            base.OnInitialized(e);
        }
        protected override void EnsureText()
        {
            var widgetRow = this.DataContext as WidgetRow;
            if (this.mPartText != null && widgetRow != null)
            {
                // Plain text comes from Convert.ToString, so a null value gives an empty string.
                var text = System.Convert.ToString(widgetRow.Value);
                // Formatting applies only when the row names a format and the owner is known; an
                // unknown name keeps the plain text.
                if (!string.IsNullOrWhiteSpace(widgetRow.FormatInfoName) && this.mOwnerView != null)
                {
                    var formatInfo = this.mOwnerView.GetFormatInfo(widgetRow.FormatInfoName);
                    if (formatInfo != null)
                    {
                        text = EstroAF.Core.ConvertHelper.ToFormattedString(widgetRow.Value, formatInfo);
                    }
                }

                this.mPartText.Text = text;
                this.mPartText.ToolTip = null;
                // Rows without a label get the wider cell and a tooltip only from 25 characters;
                // labelled rows get one from 13. A 20-character value thus gets a tooltip only in
                // a labelled row.
                if (widgetRow.Label == null)
                {
                    if (text.Length >= 25)
                    {
                        this.mPartText.ToolTip = text;
                    }
                }
                else if (text.Length >= 13)
                {
                    this.mPartText.ToolTip = text;
                }
                // Maps HorizontalContentAlignment to text alignment: Stretch becomes Justify, and
                // Left or any other value becomes Left.
                switch (this.HorizontalContentAlignment)
                {
                    case HorizontalAlignment.Center:
                        this.mPartText.TextAlignment = TextAlignment.Center;
                        break;
                    case HorizontalAlignment.Right:
                        this.mPartText.TextAlignment = TextAlignment.Right;
                        break;
                    case HorizontalAlignment.Stretch:
                        this.mPartText.TextAlignment = TextAlignment.Justify;
                        break;
                    default:
                        this.mPartText.TextAlignment = TextAlignment.Left;
                        break;
                }
                // Filled only while unset, so a tooltip set elsewhere, or one set from an earlier
                // row's action, is kept.
                if (this.ToolTip == null)
                {
                    this.ToolTip = widgetRow.Action?.Description;
                }
                if (widgetRow.Action != null)
                {
                    // The underline marks the value as clickable and is not removed here when a
                    // later row has no action.
                    this.mPartText.TextDecorations = TextDecorations.Underline;
                }
            }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // Value column width, widened to label plus value width when the row has no label.
                this.Width = this.mOwnerView.ValueWidth;
                var widgetRow = this.DataContext as WidgetRow;
                if (widgetRow != null && widgetRow.Label == null)
                {
                    this.Width = this.mOwnerView.LabelWidth + this.mOwnerView.ValueWidth;
                }
            }
            EnsureAction();
        }
        protected override void OnDataContextChanged()
        {
            base.OnDataContextChanged();
            EnsureAction();
        }
        /// <summary>
        /// Updates the cursor only when the row has an action; for other rows the cursor is left
        /// unchanged.
        /// </summary>
        private void EnsureAction()
        {
            var widgetRow = this.DataContext as EstroAF.WidgetRow;
            if (!this.mDisposed)
            {
                if (widgetRow != null && widgetRow.Action != null)
                {
                    this.CanExecute();
                    this.Cursor = mCanExecute ? Cursors.Hand : this.mDefaultCursor;
                }
            }
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // Checks again on press so that the release handler acts on current state.
            EnsureAction();
        }

        private void CanExecute()
        {
            // Reset first, so any early exit leaves the action disabled.
            this.mCanExecute = false;
            if (!this.mDisposed)
            {
                var widgetRow = this.DataContext as EstroAF.WidgetRow;
                var owner = this.mOwnerView;
                if (!this.mDisposed
                    && widgetRow != null
                    && widgetRow.Action != null
                    && owner != null)
                {
                    this.mCanExecute = owner.CallCanExecute(widgetRow.Action.Action);
                }
            }
        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            var widgetRow = this.DataContext as EstroAF.WidgetRow;
            // Runs only when the last check allowed it, the row has an action and a non-null
            // value, and the owner is still known.
            if (this.mCanExecute
                && widgetRow != null
                && widgetRow.Action != null
                && this.mOwnerView != null
                && widgetRow.Value != null)
            {
                this.mOwnerView.CallExecute(widgetRow.Action.Action);
            }
        }
    }
}
