/*
 * One-way binding converter that turns a value into a menu icon by parsing its text as an
 * ItemType; null and unparsable values give IconImages.None.
 */
using System;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ItemTypeToIconImagesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return IconImages.None;
            }
            ItemType itemType;
            // TryParse also accepts numeric text, so "3" parses even when no member has the value
            // 3.
            if (Enum.TryParse(value.ToString(), out itemType))
            {
                return ImageIconHelper.GetMenuItemIcon(itemType);
            }
            return IconImages.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
