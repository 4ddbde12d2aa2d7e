/*
 * Declares two separate interfaces with the same settable Loaded flag.
 */
namespace Pellarex.EstroAF.Core
{
    public interface ILazyData
    {
        bool Loaded { get; set; }
    }

    public interface ILazyData1N
    {
        bool Loaded { get; set; }
    }
}
