using System;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Container of a CollapsibleGenericListBox. IsExpanded is inherited from the list, so when the
    /// list collapses every item shows its content through CollapsedItemTemplate, and gets its own
    /// template back when the list expands again. Without a collapsed template nothing changes.
    /// </summary>
    public class CollapsibleGenericListBoxItem : GenericListBoxItem
    {
        public static readonly DependencyProperty IsExpandedProperty = CollapsibleElement.IsExpandedProperty.AddOwner(typeof(CollapsibleGenericListBoxItem),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, OnCollapsibleStatePropertyChanged));

        public static readonly DependencyProperty CollapsedItemTemplateProperty = CollapsibleElement.CollapsedItemTemplateProperty.AddOwner(typeof(CollapsibleGenericListBoxItem),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnCollapsibleStatePropertyChanged));

        private DataTemplate mExpandedTemplate;
        private bool mIsShowingCollapsedTemplate;

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public DataTemplate CollapsedItemTemplate
        {
            get { return (DataTemplate)GetValue(CollapsedItemTemplateProperty); }
            set { SetValue(CollapsedItemTemplateProperty, value); }
        }

        private static void OnCollapsibleStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CollapsibleGenericListBoxItem)d).EnsureContentTemplate();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            EnsureContentTemplate();
        }

        /// <summary>
        /// The expanded template is kept aside while the collapsed one is shown.
        /// </summary>
        private void EnsureContentTemplate()
        {
            if (!IsExpanded && CollapsedItemTemplate != null)
            {
                if (!mIsShowingCollapsedTemplate)
                {
                    mExpandedTemplate = ContentTemplate;
                    mIsShowingCollapsedTemplate = true;
                }
                ContentTemplate = CollapsedItemTemplate;
            }
            else if (mIsShowingCollapsedTemplate)
            {
                ContentTemplate = mExpandedTemplate;
                mExpandedTemplate = null;
                mIsShowingCollapsedTemplate = false;
            }
        }
    }
}
