using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    /// <summary>
    /// Define if an UI controllo to select one of the provided values 
    /// </summary>
    public interface IUIListSelector
    {
        /// <summary>
        /// Open receives the candidate values, and SelectedValue exposes the one chosen.
        /// </summary>
        void Open(IEnumerable<string> values);
        string SelectedValue { get; }

    }
}
