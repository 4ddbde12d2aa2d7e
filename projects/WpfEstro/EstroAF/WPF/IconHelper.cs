/*
 * Maps menu item types and notification types to icon glyphs and theme brushes. Glyph images come
 * from Core.IconImageHelper and menu icons from Core.ImageIconHelper. Every brush is read from
 * NavigatorTheme.ThemedResources on each call, so the colours follow whatever theme is loaded at
 * that moment.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public static class IconHelper
    {
        public static ImageSource CreateImageSource(IconImages icon, Brush colorBrush, Typeface typeface = null, double emSize = 100)
        {
            return Core.IconImageHelper.CreateImageSource(icon, colorBrush, typeface, emSize);
        }

        public static IconImages GetMenuItemIcon(ItemType item)
        {
            return Core.ImageIconHelper.GetMenuItemIcon(item);
        }

        public static Brush GetMenuItemBrush(ItemType item)
        {
            // Types that share a colour are grouped: Dashboard, Report and Search all give the
            // green brush. Any type not listed falls back to the neutral IconColor.
            switch (item)
            {
                case ItemType.Folder:
                    return NavigatorTheme.ThemedResources.IconColorGray;
                case ItemType.Document:
                case ItemType.Summary:
                case ItemType.SubSummary:
                case ItemType.ExternalBrowser:
                    return NavigatorTheme.ThemedResources.IconColorBlue;
                case ItemType.Dashboard:
                case ItemType.Report:
                case ItemType.Search:
                    return NavigatorTheme.ThemedResources.IconColorGreen;
                case ItemType.Download:
                case ItemType.PowerBi:
                    return NavigatorTheme.ThemedResources.IconColorOrange;
                case ItemType.DocumentCenter:
                case ItemType.DaerOptions:
                case ItemType.Exam:
                case ItemType.Program:
                    return NavigatorTheme.ThemedResources.IconColorLightBlue;
                case ItemType.Event:
                    return NavigatorTheme.ThemedResources.IconColorDarkGreen;
                case ItemType.PrintReport:
                    return NavigatorTheme.ThemedResources.IconColorLightGreen;
                default:
                    return NavigatorTheme.ThemedResources.IconColor;
            }
        }

        public static IconImages GetAlertItemIcon(NotificationType type)
        {
            // Only Activity gets the Tasks glyph; TrackPdf, Event and every other value share
            // ExclamationCircle.
            switch (type)
            {
                case NotificationType.TrackPdf:
                    return IconImages.ExclamationCircle;
                case NotificationType.Event:
                    return IconImages.ExclamationCircle;
                case NotificationType.Activity:
                    return IconImages.Tasks;
                default:
                    return IconImages.ExclamationCircle;
            }
        }

        public static Brush GetAlertBrush(NotificationType type)
        {
            // Same split as GetAlertItemIcon: Activity is light blue and every other value is
            // gray.
            switch (type)
            {
                case NotificationType.TrackPdf:
                    return NavigatorTheme.ThemedResources.IconColorGray;
                case NotificationType.Event:
                    return NavigatorTheme.ThemedResources.IconColorGray;
                case NotificationType.Activity:
                    return NavigatorTheme.ThemedResources.IconColorLightBlue;
                default:
                    return NavigatorTheme.ThemedResources.IconColorGray;
            }
        }
    }
}
