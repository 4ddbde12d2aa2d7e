using System;
using System.Data;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF.ControlBehaviours.Command
{
    /// <summary>
    /// Contiene i comandi per la gestione delle dashboards.
    /// </summary>
    public class DashboardCommand : ControlCommandBase
    {
        internal DashboardCommand(UICommandInvoker invoker)
            : base(invoker)
        {
            mCommandInvoker = invoker;
        }

        /// <summary>
        /// Associa i dati alla componente dashboard.
        /// </summary>
        /// <param name="partName">Nome part.</param>
        /// <param name="parameters">Parametri.</param>
        /// <param name="callback">Chiamata di ritorno</param>        
        public void LoadData(string partName, DataParameters parameters, Action<DataTable, object> callback)
        {
            // The loaded table reaches the caller only through callback, because Execute's return
            // value is ignored.
            mCommandInvoker.Execute(new UICommand { Key = "DshLoadData", Params = new object[] { partName, parameters, callback } });
        }

        /// <summary>
        /// Carica gli elementi di dettaglio per la selezione.
        /// </summary>
        /// <param name="partName"></param>
        /// <param name="selectedItem"></param>
        /// <param name="callback"></param>
        public void LoadDetail(string partName, DataTable selectedItem, Action<IPagerSource> callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "DshLoadDetail",
                Params = new Object[] { partName, selectedItem, callback }
            });
        }

        /// <summary>
        /// Visualizza un messaggio all'utente e chiama il callback con il bottone premuto
        /// </summary>
        /// <param name="message">Messaggio da visualizzare</param>
        /// <param name="buttons">Che bottoni visualizzare</param>
        /// <param name="callback">Chiamata di ritorno eseguita alla ricezione della risposta</param>
        public void ShowUserMessage(TextItem message, UserMessageButton buttons, Action<UserMessageResult> callback)
        {
            // The key ends in 5, while the base class's message commands use 1 and 6. Each suffix
            // is a separate key with its own parameter shape, so they are not interchangeable.
            mCommandInvoker.Execute(new UICommand { Key = "CtrlShowUserMessage5", Params = new object[] { message, buttons, callback } });
        }

        /// <summary>
        /// Crea una nuova dashboard.
        /// </summary>
        internal void CreateDashboard(Action<DashboardConfig> callback)
        {
            // Internal, unlike the other members, so only this assembly can request a new
            // dashboard through it.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "AddDashboard", 
                Params = new object[] { callback }
            });
        }

        /// <summary>
        /// Crea una nuova part.
        /// </summary>
        /// <param name="dashboardConfig">Nuova configurazione dashboard.</param>
        /// <param name="oldPartConfig">Eventuale configurazione part di origine nel caso di copia.</param>
        public void AddPart(DashboardConfig dashboardConfig, DashboardPartConfig oldPartConfig, Action<DashboardPartConfig> callback)
        {
            // oldPartConfig is forwarded as given in the second slot; the docs treat it as
            // meaningful only when a part is being copied.
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "AddPart",
                Params = new object[] { dashboardConfig, oldPartConfig, callback }
            });
        }

        /// <summary>
        /// Rimuove una part.
        /// </summary>
        /// <param name="dashboardConfig">Configurazione dashboard.</param>
        /// <param name="partName">Nome part.</param>
        public void RemovePart(DashboardConfig dashboardConfig, string partName, Action callback)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "RemovePart", Params = new Object[] { dashboardConfig, partName, callback } });
        }

        /// <summary>
        /// Rimuove la dashboard specificata.
        /// </summary>
        /// <param name="idDashboard">Identificativo dashboard.</param>
        /// <param name="callback">Chiama di ritorno eseguita alla rimozione della dashboard.</param>
        public void RemoveDashboard(Int32 idDashboard, Action<bool> callback)
        {
            // idDashboard is boxed into the object array, so the handler receives a boxed Int32.
            mCommandInvoker.Execute(new UICommand() { Key = "RemoveDashboard", Params = new Object[] { idDashboard, callback } });
        }

        /// <summary>
        /// Mostra la maschera per l'inserimento dei valori del filtro.
        /// </summary>
        /// <param name="partName">Nome part</param>
        /// <param name="callback">Callback chiamata al termine dell'immissione.</param>
        public void SelectPartFilter(String partName, Action<DataParameters, String> callback)
        {
            // Only the part name goes in; the callback receives both the filter parameters and a
            // string.
            mCommandInvoker.Execute(new UICommand() { Key = "SelectPartFilter", Params = new Object[] { partName, callback } });
        }

        /// <summary>
        /// Rinomina una dashboard
        /// </summary>
        /// <param name="config">Configurazione da modificare</param>
        /// <param name="callback">Callback alla fine dell'operazione.</param>
        public void RenameDashboard(DashboardConfig config, Action<String> callback)
        {            
            mCommandInvoker.Execute(new UICommand() {
                Key = "RenameDashboard",
                Params = new Object[] { config,callback }
            });
        }

        /// <summary>
        /// Apre la dettaglio definito sull'Item o lo attiva se è già aperto.
        /// </summary>        
        /// <param name="itemName">Nome dell'item di navigazione relativo al dettaglio</param>
        /// <param name="pkValue">Valore di chiave che identifica il dettaglio</param>
        public void OpenCardOrActiveCard(string itemName, object pkValue)
        {
            // The trailing null keeps the array at three slots; this method supplies no value for
            // the third and takes no callback, so the caller gets no word on the outcome.
            mCommandInvoker.Execute(new UICommand
            {
                Key = "CtrlShowCardOrActiveCard",
                Params = new object[] { itemName, pkValue, null }
            });
        }
    }
}
