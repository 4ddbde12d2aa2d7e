namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Row of the SysUserGridSetting table, which keeps the grid settings of a user for one
    /// property path of a menu item. Its class and property names give the table and column names
    /// of the queries on it.
    /// </summary>
    public class SysUserGridSetting
    {
        [Column("ItemName")]
        public string ItemName { get; set; }

        [Column("PropertyPath")]
        public string PropertyPath { get; set; }

        [Column("UserName")]
        public string UserName { get; set; }
    }
}
