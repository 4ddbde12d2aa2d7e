/*
 * Contract for anything carrying a settable IsDenied flag.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    public interface IDeniedAspectHandle
    {
        bool IsDenied { get; set; }
    }

}
