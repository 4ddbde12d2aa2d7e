/*
 * Exposes a settable three-state child result: true, false or null.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public interface IResult
    {
        bool? ChildResult { get; set; }
    }
}
