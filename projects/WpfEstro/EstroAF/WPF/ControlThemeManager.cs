namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Theme manager of the controls, created by ThemeFactory under the name "WpfControls".
    /// </summary>
    public class ControlThemeManager : AbstractThemeManager<ControlThemeResources>
    {
        public ControlThemeManager()
        {

        }
    }
}
