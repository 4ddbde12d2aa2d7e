/*
 * Control mode, Normal at zero by default, or Design.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum UIMode
    {
        Normal = 0,
        Design = 1
    }
}
