using System;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF.ControlBehaviours.Command
{
    /// <summary>
    /// Contiene i comandi per la gestione delle pivot.
    /// </summary>
    public class PivotDataQueryCommand : ControlCommandBase
    {
        /// <summary>
        /// Internal, so instances are created only inside this assembly.
        /// </summary>
        internal PivotDataQueryCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Salva le impostazioni del pivot.
        /// </summary>
        /// <param name="settingsXml">Xml della definizione del pivot grid.</param>
        /// <param name="callback">Chiamata di ritorno</param>        
        /// <param name="exceptionCallback">Eventuale eccezione</param>
        public void SavePivotSettings(string settingsXml, Action callback, Action<System.Exception> exceptionCallback)
        {
            // The callbacks travel as ordinary parameters; this method never invokes them itself.
            // Execute's return value is dropped, so the outcome reaches the caller only through
            // them.
            mCommandInvoker.Execute(new UICommand { Key = "CtrlSavePivotSettings", Params = new object[] { settingsXml, callback, exceptionCallback } });
        }

        /// <summary>
        /// Apre le impostazioni del pivot
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="exceptionCallback"></param>
        public void OpenPivotSettings(Action callback, Action<System.Exception> exceptionCallback)
        {
            // Same slot order as the save command minus the XML: callback first, then
            // exceptionCallback.
            mCommandInvoker.Execute(new UICommand { Key = "CtrlOpenPivotSettings", Params = new object[] { callback, exceptionCallback } });
        }
    }
}
