/*
 * A list box item for one widget row. Its label and value cells register themselves in their
 * OnApplyTemplate so the item can dispose them together with itself. It colours its background by
 * alternation index and forwards format lookups to the owning view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    public class WidgetRowItem : ListBoxItem, IDisposable
    {
        private Border mItemBackground;
        /// <summary>
        /// Filled by RegisterCell and disposed in Dispose; a cell that applies its template again
        /// is added again.
        /// </summary>
        private List<WidgetRowLabelCell> mCells = new List<WidgetRowLabelCell>();
        public WidgetRowItem()
        {
            this.DefaultStyleKey = typeof(WidgetRowItem);
            // Keyboard tab navigation skips the row item itself.
            this.IsTabStop = false;
        }
        /// <summary>
        /// Cleared in Dispose, after which GetFormatInfo returns null.
        /// </summary>
        public WidgetRowView Owner { get; internal set;}
        internal void RegisterCell(WidgetRowLabelCell cell)
        {
            mCells.Add(cell);
        }
        public override void OnApplyTemplate()
        {
            mItemBackground = this.Template.FindName("itemBackground", this) as Border;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                EnsureVisualState();
            }
        }

        private void EnsureVisualState()
        {
            // Index 0 gets the first-row background and any other index gets the second-row one.
            int index = ItemsControl.GetAlternationIndex(this);
            if (mItemBackground != null)
            {
                mItemBackground.Background = index == 0 ? ControlTheme.ThemedResources.WidgetFirstRowBackground
                                                        : ControlTheme.ThemedResources.WidgetSecondRowBackground;
                mItemBackground.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
            }
        }
        /// <summary>
        /// Disposes every registered cell, then drops the owner and template so the item holds no
        /// view references.
        /// </summary>
        public void Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            foreach (var item in this.mCells)
            {
                item.Dispose();
            }
            this.Owner = null;
            this.Template = null;
        }
        internal FormatInfo GetFormatInfo(string formatInfoName)
        {
            // Null when the item has no owner.
            return this.Owner?.GetFormatInfo(formatInfoName);
        }
    }
}
