using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Radio button of the navigator's settings panel; it keeps the standard radio button look and
    /// behaviour.
    /// </summary>
    public class IconedRadioButton : RadioButton
    {
    }
}
