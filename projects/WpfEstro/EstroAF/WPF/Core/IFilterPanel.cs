/*
 * Filter panel contract: initialized from a FilterBox, with an Operator that is set or stepped
 * both ways, plus read-only OperatorChanged and ResetToDefault flags.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;

namespace Pellarex.EstroAF.WPF.Core
{
    public interface IFilterPanel
    {
        FilterOperator Operator { get; set; }

        void Init(FilterBox box);

        void NextOperator();

        void PreviousOperator();

        Boolean OperatorChanged { get; }

        Boolean ResetToDefault { get; }
    }
}
