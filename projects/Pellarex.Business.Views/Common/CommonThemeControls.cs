using DevExpress.Xpf.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.Common
{
    /// <summary>
    /// Theme of the DevExpress controls (pivot grids, charts) of the views.
    /// </summary>
    public static class CommonThemeControls
    {
        /// <summary>
        /// The DevExpress theme that matches the application theme: the "Dark" theme gives
        /// Office2019Black, every other theme Office2019Colorful (as ESPivotGrid chooses).
        /// </summary>
        public static Theme ApplyTemplate()
        {
            if (ControlTheme.Instance.ThemeName == "Dark")
            {
                return Theme.Office2019Black;
            }
            return Theme.Office2019Colorful;
        }
    }
}
