/*
 * Shows a widget row's action as a button, with the row's label as the button's description
 * instead of the value text. It reuses the value cell's template handling, then sets the cell
 * width and the button's action once the template is applied.
 */
using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Core
{
    public class WidgetRowButtonCell : WidgetRowValueCell
    {
        /// <summary>
        /// Button from the template; null if the template lacks it.
        /// </summary>
        private ESAction mPartActionButton;
        public WidgetRowButtonCell()
        {
            this.DefaultStyleKey = typeof(WidgetRowButtonCell);
        }
        public override void OnApplyTemplate()
        {
            this.mPartActionButton = Template.FindName("PART_ActionButton", this) as ESAction;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // Starts at the value column width. It is widened to label plus value width when
                // the data context is a WidgetRow, for example 120 plus 80 gives 200.
                this.Width = this.mOwnerView.ValueWidth;
                var widgetRow = this.DataContext as EstroAF.WidgetRow;
                if (widgetRow != null)
                {
                    this.Width = this.mOwnerView.LabelWidth + this.mOwnerView.ValueWidth;
                    if (this.mPartActionButton != null
                        && widgetRow.Action != null)
                    {
                        // The button receives the row action's key and is centred in the wider
                        // cell.
                        this.mPartActionButton.Action = widgetRow.Action.Action;
                        this.mPartActionButton.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the value text: the row label becomes the button description, and nothing is
        /// shown when the row has no label.
        /// </summary>
        protected override void EnsureText()
        {
            var widgetRow = this.DataContext as WidgetRow;
            if (this.mPartActionButton != null
                && widgetRow != null
                && widgetRow.Label != null)
            {
                this.mPartActionButton.Description = widgetRow.Label.Text;
            }
        }
        /// <summary>
        /// The button is disposed before the base cleanup runs.
        /// </summary>
        protected override void OnDispose()
        {
            ((IDisposable)this.mPartActionButton)?.Dispose();
            base.OnDispose();
        }
    }
}
