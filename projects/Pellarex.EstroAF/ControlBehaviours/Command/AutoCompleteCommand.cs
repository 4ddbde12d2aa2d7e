using System;
using System.Collections.Generic;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF.ControlBehaviours.Command
{
    /// <summary>
    /// Contiene i comandi per la ricerca dei dati relativi all'auto completamento.
    /// </summary>
    public class AutoCompleteCommand : ControlCommandBase
    {
        internal AutoCompleteCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Ricerca asincrona dei dati di autocompletamento basata sulla highlight query
        /// </summary>
        /// <param name="queryName">Nome della query che restituisce i dati di autocompletamento</param>
        /// <param name="actualText">Testo attuale</param>
        /// <param name="parameters">Parametri aggiuntivi specificati dall'utente ed eventuali filtri standard.</param>
        /// <param name="completedCallback">Callback chiamato quando l'autocompletamento</param>
        /// <param name="exceptionHandler">Callback che gestisce le eccezioni eventualmente verificatesi durante l'autocompletamento</param>
        public void AutoCompleteAsync(string queryName, string actualText, DataParameters parameters, Action<List<AutoCompleteItem>> completedCallback, Action<Exception> exceptionHandler)
        {
            // Params carries no names, so the position of each value is the only link to its
            // meaning; keep this order in step with whatever handles the key. Execute's result is
            // discarded, so matches reach the caller only through completedCallback.
            mCommandInvoker.Execute(new UICommand
            {
                Key = "Ctrl_AutoCompleteAsync",
                Params = new object[] {
                    queryName, 
                    actualText,
                    parameters,
                    completedCallback,
                    exceptionHandler
                }
            });
        }
    }
}
