using System;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours.Command
{
    /// <summary>
    /// Unlike its sibling commands, it returns its value synchronously instead of through a
    /// callback.
    /// </summary>
    public class ChartCommand : ControlCommandBase
    {
        internal ChartCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Ottiene il pager source per il tipo specificato
        /// </summary>
        /// <param name="pagedDataType">Tipo di cui si vuole recuperare il pager source</param>
        /// <param name="slave">Nome nodo slave</param>
        public IPagerSource GetPagerSource(Type pagedDataType, string slave)
        {
            // Direct cast: a null result passes through as null, while any other non-IPagerSource
            // result throws InvalidCastException.
            return (IPagerSource)mCommandInvoker.Execute(new UICommand
            {
                Key = "CtrlGetPagerSource",
                Params = new object[] { pagedDataType, slave }
            });
        }

    }
}
