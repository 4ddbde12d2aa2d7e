/*
 * Two-valued enum with Si at zero, so an unset field holds Si rather than No.
 */
namespace Pellarex.EstroAF.WPF.Core.Designer
{
    public enum IsExtensionDesignEnum
    {
        Si = 0,
        No = 1
    }
}
