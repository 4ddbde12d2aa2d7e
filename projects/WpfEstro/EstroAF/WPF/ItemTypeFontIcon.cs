/*
 * Font icon whose glyph follows its ItemType, looked up through IconHelper whenever the property
 * changes and once at initialisation.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    public class ItemTypeFontIcon : FontIcon
    {
        public static readonly DependencyProperty ItemTypeProperty = DependencyProperty.Register("ItemType", typeof(ItemType), typeof(ItemTypeFontIcon), new FrameworkPropertyMetadata(ItemType.None, 
            FrameworkPropertyMetadataOptions.AffectsRender, OnItemTypeChanged, OnItemTypeCoerce));


        public ItemType ItemType
        {
            get { return (ItemType)GetValue(ItemTypeProperty); }
            set { SetValue(ItemTypeProperty, value); }
        }

        private static object OnItemTypeCoerce(DependencyObject d, object value)
        {
            // Null is coerced to ItemType.None instead of being stored.
            if (value is null)
                return ItemType.None;
            return value;
        }

        private static void OnItemTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemTypeFontIcon itemTypeIcon = d as ItemTypeFontIcon;
            if (itemTypeIcon is not null)
                itemTypeIcon.SetIconFromItemType();
        }

        /// <summary>
        /// The change callback does not fire for a value left at its default of None, so the icon
        /// is also set here once; skipped in the designer.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
                SetIconFromItemType();
        }

        private void SetIconFromItemType()
        {
            this.Icon = IconHelper.GetMenuItemIcon(ItemType);
        }
    }
}
