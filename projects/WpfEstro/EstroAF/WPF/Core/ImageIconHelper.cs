namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The icon shown for each kind of menu item.
    /// </summary>
    public static class ImageIconHelper
    {
        /// <summary>
        /// A type with no icon of its own gets the plain file icon; None gets no icon.
        /// </summary>
        public static IconImages GetMenuItemIcon(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.None:
                    return IconImages.None;
                case ItemType.Folder:
                    return IconImages.Folder;
                case ItemType.Card:
                case ItemType.CardOneRow:
                case ItemType.CardAuto:
                    return IconImages.IdCardAlt;
                case ItemType.ActiveCard:
                    return IconImages.Edit;
                case ItemType.ActionView:
                    return IconImages.Bolt;
                case ItemType.DataView:
                    return IconImages.Table;
                case ItemType.DataQuery:
                    return IconImages.Search;
                case ItemType.ExcelDataQuery:
                    return IconImages.FileExcel;
                case ItemType.Slicer:
                    return IconImages.Filter;
                case ItemType.Pivot:
                case ItemType.PivotDataquery:
                    return IconImages.ChartPie;
                case ItemType.Report:
                case ItemType.ReportAuto:
                    return IconImages.Print;
                case ItemType.Modal:
                    return IconImages.WindowRestore;
                case ItemType.Exe:
                    return IconImages.Cog;
                case ItemType.Wizard:
                    return IconImages.Tasks;
                case ItemType.Widget:
                    return IconImages.ChartLine;
                case ItemType.CodeWindow:
                    return IconImages.Code;
                default:
                    return IconImages.File;
            }
        }
    }
}
