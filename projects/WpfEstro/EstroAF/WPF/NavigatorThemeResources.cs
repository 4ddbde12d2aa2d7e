/*
 * Loads the navigator's fonts, colours and hover opacity from WPF resources into properties, and
 * derives a set of font sizes from one base size. Initialize looks up each theme value once by key
 * through a detached FrameworkElement and stores the result, so the brushes, colours and typefaces
 * stay null or default until it runs. SetFontSizes is independent of Initialize and can be called
 * at any time to recompute all seven sizes.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    public class NavigatorThemeResources : IThemeResourcesCollection
    {
        /// <summary>
        /// This element has no parent and no resources of its own, so TryFindResource on it goes
        /// straight to application-level resources and then to system resources.
        /// </summary>
        private FrameworkElement mObject = new FrameworkElement();

        /// <summary>
        /// Construction loads nothing; callers must call Initialize before reading any brush,
        /// colour, typeface or the opacity.
        /// </summary>
        public NavigatorThemeResources()
        {
        }

        public FontFamily FontFamily { get; private set; }
        public Typeface IconFontRegularTypeface { get; private set; }
        public Typeface IconFontSolidTypeface { get; private set; }
        /// <summary>
        /// The size properties have public setters, so a caller can override one after
        /// SetFontSizes, but the next SetFontSizes call overwrites all of them.
        /// </summary>
        public double FontSize { get; set; }

        public double LeftMenuFontSize { get; set; }

        public double AreaFontSize { get; set; }

        public double BreadcrumpFontSize { get; set; }

        public double ItemFontSizeBig { get; set; }
        public double ItemFontSizeList { get; set; }

        public double ContextMenuFontSize { get; set; }

        public Brush ItemSelectedBrush { get; private set; }

        public Brush HeaderBackground { get; private set; }
        public Brush HeaderIconColor { get; private set; }
        public Brush HeaderFontColor { get; private set; }
        public Brush HeaderMenuItemOverBackground { get; private set; }

        public Brush LeftMenuBackground { get; private set; }
        public Brush LeftMenuBorder { get; private set; }
        public Brush MainContentBackground { get; private set; }

        public Brush FontColor { get; private set; }
        public Brush FontColorSelected { get; private set; }
        public Brush FontColorAlternative { get; private set; }
        public Brush IconColor { get; private set; }
        public Brush SelectedIconColor { get; private set; }
        public Brush IconColorOrange { get; private set; }
        public Brush IconColorRed { get; private set; }
        public Brush IconColorBlue { get; private set; }
        public Brush IconColorLightBlue { get; private set; }
        public Brush IconColorGreen { get; private set; }
        public Brush IconColorGray { get; private set; }
        public Brush IconColorDarkGreen { get; private set; }
        public Brush IconColorLightGreen { get; private set; }

        public Brush AreaListBorder { get; private set; }
        public Brush AreaListItemSelected { get; private set; }

        public Brush MenuItemBackground { get; private set; }
        public Brush MenuItemBorder { get; private set; }
        public Brush MenuItemBorderSelected { get; private set; }
        /// <summary>
        /// Held as a Color rather than a Brush, so the resource stored under its key must be a
        /// Color value.
        /// </summary>
        public Color MenuItemShadown { get; private set; }

        public Brush ContextMenuBackground { get; private set; }
        public Brush ContextMenuBorder { get; private set; }
        public Brush ContextMenuFontColor { get; private set; }
        public Brush ContextMenuBackgroundSelected { get; private set; }
        public Color ContextMenuShadown { get; private set; }

        public double AreaListItemIsOverOpacity { get; private set; }

        /// <summary>
        /// Each value is a snapshot taken at call time, so changes to application resources made
        /// later are not seen until Initialize is called again.
        /// </summary>
        public void Initialize()
        {
            // The family is resolved by name among the installed fonts.
            FontFamily = new System.Windows.Media.FontFamily("Calibri");
            // The part after '#' is the family name inside the font files in the Resources folder
            // of the WpfEstro assembly. The fonts must be embedded there as resources.
            var iconRegularFF = new System.Windows.Media.FontFamily(new Uri(@"pack://application:,,,/WpfEstro;component/"), "./Resources/#Font Awesome 5 Free Regular");
            // The regular and solid typefaces differ only in their font family; style, weight and
            // stretch are all normal.
            IconFontRegularTypeface = new Typeface(iconRegularFF, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Normal);
            var iconSolidFF = new System.Windows.Media.FontFamily(new Uri(@"pack://application:,,,/WpfEstro;component/"), "./Resources/#Font Awesome 5 Free Solid");
            IconFontSolidTypeface = new Typeface(iconSolidFF, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Normal);

            // TryFindResource returns null for a missing key, so a missing Brush key leaves that
            // property null instead of throwing.
            FontColor = (Brush)mObject.TryFindResource("Navigator.Font.Color");
            FontColorSelected = (Brush)mObject.TryFindResource("Navigator.Font.Color.Selected");
            FontColorAlternative = (Brush)mObject.TryFindResource("Navigator.Font.Color.Alternative");
            IconColor = (Brush)mObject.TryFindResource("Navigator.Icon.Color");
            // Reads the same key as FontColorSelected, so both properties hold the same brush.
            SelectedIconColor = (Brush)mObject.TryFindResource("Navigator.Font.Color.Selected");
            IconColorOrange = (Brush)mObject.TryFindResource("Navigator.Icon.Color.Orange");
            IconColorRed = (Brush)mObject.TryFindResource("Navigator.Icon.Color.Red");
            IconColorBlue = (Brush)mObject.TryFindResource("Navigator.Icon.Color.Blue");
            IconColorGreen = (Brush)mObject.TryFindResource("Navigator.Icon.Color.Green");
            IconColorGray = (Brush)mObject.TryFindResource("Navigator.Icon.Color.Gray");
            IconColorDarkGreen = (Brush)mObject.TryFindResource("Navigator.Icon.Color.DarkGreen");
            IconColorLightBlue = (Brush)mObject.TryFindResource("Navigator.Icon.Color.LightBlue");
            IconColorLightGreen = (Brush)mObject.TryFindResource("Navigator.Icon.Color.LightGreen");

            ItemSelectedBrush = (Brush)mObject.TryFindResource("Navigator.Item.Selected");

            HeaderBackground = (Brush)mObject.TryFindResource("Navigator.Header.Background");
            HeaderIconColor = (Brush)mObject.TryFindResource("Navigator.Header.Icon.Color");
            HeaderFontColor = (Brush)mObject.TryFindResource("Navigator.Header.Font.Color");
            HeaderMenuItemOverBackground = (Brush)mObject.TryFindResource("Navigator.Header.MenuItem.Over");

            LeftMenuBackground = (Brush)mObject.TryFindResource("Navigator.LeftMenu.Background");
            LeftMenuBorder = (Brush)mObject.TryFindResource("Navigator.LeftMenu.Border");

            MainContentBackground = (Brush)mObject.TryFindResource("Navigator.MainContent.Background");

            AreaListBorder = (Brush)mObject.TryFindResource("Navigator.AreaList.Border");
            AreaListItemSelected = (Brush)mObject.TryFindResource("Navigator.AreaList.Item.Selected");

            MenuItemBackground = (Brush)mObject.TryFindResource("Navigator.MenuItems.Items.Background");
            MenuItemBorder = (Brush)mObject.TryFindResource("Navigator.MenuItems.Items.Border");
            MenuItemBorderSelected = (Brush)mObject.TryFindResource("Navigator.MenuItems.Items.Border.Selected");
            // This is an unboxing cast, so the key must exist and hold a Color. A missing key
            // gives null, and the cast then throws NullReferenceException. Initialize stops at
            // that point, and the properties assigned after it keep their previous values.
            MenuItemShadown = (Color)mObject.TryFindResource("Navigator.MenuItems.Items.Shadow");

            ContextMenuBackground = (Brush)mObject.TryFindResource("Navigator.MenuItems.ContextMenu.Background");
            ContextMenuBorder = (Brush)mObject.TryFindResource("Navigator.MenuItems.ContextMenu.BorderBrush");
            ContextMenuFontColor = (Brush)mObject.TryFindResource("Navigator.MenuItems.ContextMenu.Font.Color");
            ContextMenuBackgroundSelected = (Brush)mObject.TryFindResource("Navigator.MenuItems.ContextMenu.BackgroundSelected");
            ContextMenuShadown = (Color)mObject.TryFindResource("Navigator.MenuItems.ContextMenu.Shadow");

            // As with the Color casts, the resource must exist and be a Double, or the unboxing
            // cast throws.
            AreaListItemIsOverOpacity = (Double)mObject.TryFindResource("AreaListItem.IsOver.Opacity");
        }

        /// <summary>
        /// Every size is an offset from the base. For example, baseValue 12 gives FontSize 12,
        /// LeftMenu 16, Area 22, Breadcrump 14, ItemBig 18, ItemList 16 and ContextMenu 12. No
        /// range check is made, so a small or negative base can produce sizes of zero or below.
        /// </summary>
        public void SetFontSizes(Double baseValue)
        {
            FontSize = baseValue;
            LeftMenuFontSize = baseValue + 4;
            AreaFontSize = baseValue + 10;
            BreadcrumpFontSize = baseValue + 2;
            ItemFontSizeBig = baseValue + 6;
            ItemFontSizeList = baseValue + 4;
            ContextMenuFontSize = baseValue;
        }
    }
}
