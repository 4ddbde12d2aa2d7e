namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Navigator button with a font icon; it shares the template and the checked and focus states
    /// of IconedToggleButton, so a button that opens a popup can show it as pressed until the
    /// popup closes.
    /// </summary>
    public class IconedButton : IconedToggleButton
    {
        public IconedButton()
        {
        }
    }
}
