/*
 * Two wizard kinds, Standard (0) and WithState (1), valued by declaration order.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum WizardType
    {
        Standard,
        WithState,
    }
}
