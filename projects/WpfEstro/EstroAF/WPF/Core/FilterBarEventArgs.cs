using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Tham số cho sự kiện trên FilterBar
    /// </summary>
    public class FilterBarEventArgs : System.EventArgs
    {
        #region - Variable -
        /// <summary>
        /// Public field, set to false by the constructor; handlers may set it.
        /// </summary>
        public bool Handled;
        /// <summary>
        /// Dữ liệu FilterBar
        /// </summary>
        public IEnumerable<FilterBarValue> Filters;
        #endregion

        #region - Constructor -
        /// <summary>
        /// The sequence is stored as given, so a lazy sequence is evaluated by whoever enumerates
        /// it.
        /// </summary>
        public FilterBarEventArgs(IEnumerable<FilterBarValue> filters)
        {
            Handled = false;
            Filters = filters;
        }
        #endregion
    }
}
