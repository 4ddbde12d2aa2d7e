namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Marks a window whose UI manager is built by the framework rather than bound in XAML:
    /// ItemWindowBase.GetUIManagerInstance then creates it with CreateAutoUIManager and sets it
    /// as the main container's DataContext.
    /// </summary>
    public interface IAutoWindow
    {
    }
}
