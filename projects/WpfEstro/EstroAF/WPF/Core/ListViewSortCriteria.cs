using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Sort state of a list: the property name to order by and its direction.
    /// </summary>
    internal class ListViewSortCriteria
    {
        /// <summary>
        /// Sắp xếp tăng dần
        /// </summary>
        public bool OrderedAscending { get; set; }
        /// <summary>
        /// Sắp xếp theo trường
        /// </summary>
        public string OrderedByProperty { get; set; }
    }
}
