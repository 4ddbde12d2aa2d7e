/*
 * Describes one entry of the theme choice list: a numeric theme code, the icon to show and its
 * display text.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class ChooseThemeItem
    {
        public int ThemeCode { get; set; }

        public IconImages Icon { get; set; }

        public string Description { get; set; }
    }
}
