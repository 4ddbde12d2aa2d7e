/*
 * Links an item to a menu item name under a numeric Id, each bound to its own column.
 */
namespace Pellarex.EstroAF.Core
{
    public class WidgetMenuItemsEntity
    {
        [ColumnAttribute("Id")]
        public int Id { get; set; }

        [ColumnAttribute("Item")]
        public string Item { get; set; }

        [ColumnAttribute("MenuItemName")]
        public string MenuItemName { get; set; }
    }
}
