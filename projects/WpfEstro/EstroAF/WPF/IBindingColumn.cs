/*
 * Bound column contract: its definition, a Normal or Design UIMode, and selection and enabled
 * flags.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public interface IBindingColumn
    {
        AbstractDefinition Definition { get; }

        UIMode UIMode { get; set; }

        bool IsSelectionEnabled { get; set; }

        bool IsEnabled { get; set; }
    }
}
