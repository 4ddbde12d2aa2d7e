/*
 * Exposes pivot settings save and open by forwarding each call, with its callbacks, to a
 * PivotDataQueryCommand built on the invoker the factory creates for CommandReceiver; the Command
 * property casts the base command, so it depends on CreateControlCommand returning that type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Pellarex.EstroAF.ControlBehaviours.Command;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Comportamento per la gestione del controllo PivotDataQueryBehaviour.
    /// </summary>
    public class PivotDataQueryBehaviour : GenericBehaviour
    {
        /// <summary>
        /// Comando specifico della gestione di un controllo BrowserPivotTableTab.
        /// </summary>
        protected new PivotDataQueryCommand Command
        {
            get { return (PivotDataQueryCommand)base.Command; }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new PivotDataQueryCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
        }


        public void SavePivotSettings(string settingsXml, Action callback, Action<Exception> exceptionCallback)
        {
            Command.SavePivotSettings(settingsXml, callback, exceptionCallback);
        }

        public void OpenPivotLayout(Action callback, Action<Exception> exceptionCallback)
        {
            // The public name OpenPivotLayout differs from the command method OpenPivotSettings
            // that it calls.
            Command.OpenPivotSettings(callback, exceptionCallback);
        }
    }
}
