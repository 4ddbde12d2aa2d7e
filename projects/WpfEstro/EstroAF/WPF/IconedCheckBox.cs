using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Check box of the navigator's settings panel; it keeps the standard check box look and
    /// behaviour.
    /// </summary>
    public class IconedCheckBox : CheckBox
    {
    }
}
