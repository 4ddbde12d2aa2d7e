/*
 * Plain data holder pairing an item name with its primary key value.
 */
namespace Pellarex.EstroAF.WPF
{
    public class DataQuerySelectedItemArg
    {
        public string ItemName { get; set; }

        /// <summary>
        /// Typed as object, so keys of any type fit; readers must cast.
        /// </summary>
        public object PrimaryKeyValue { get; set; }
    }
}
