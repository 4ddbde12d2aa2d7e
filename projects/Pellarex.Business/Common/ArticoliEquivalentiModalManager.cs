/*
 * Backs a modal window that lists equivalent articles. After the data loads, and again after each
 * "Refresh" action, it warns the user if the list is empty. Choosing a row stores that row's
 * Articolo as the modal's result and closes the window. Refresh goes through the ModalCommand
 * created in OnInit, which must run before any action uses it. Refresh replaces the entity's rows
 * with the "ArticoliEquivalenti" table that the server returns.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Common
{
    public class ArticoliEquivalentiModalManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ArticoliEquivalentiModalEntity Entity
        {
            get { return (ArticoliEquivalentiModalEntity)mEntity; }
        }

        #region Controls

        public ListViewControlDescriptor RigheArticoliEquivalenti { get; protected set; }

        #endregion

        #region Constructor

        public ArticoliEquivalentiModalManager()
        {

        }

        #endregion

        #region Init

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
            // Wires row selection to the handler that sets the result and closes the window.
            RigheArticoliEquivalenti.UserSelect = RigheArticoliEquivalenti_UserSelect;
        }

        #endregion

        #region Data Manage

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ControllaEsistenzaRecord();
        }

        #endregion

        #region Action Generali

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Refresh":
                    OnAction_Refresh();
                    break;
            }
        }

        private void OnAction_Refresh()
        {
            var result = mServerCommand.ExecuteAction("Refresh", (AbstractModalEntity)Entity);
            // The returned table replaces the previous rows entirely, so the empty-list check that
            // follows looks only at the refreshed data.
            Entity.RigheArticoliEquivalenti = result.Data.Get<TempTable>("ArticoliEquivalenti");
            ControllaEsistenzaRecord();
        }

        private void RigheArticoliEquivalenti_UserSelect(UserSelectArg arg)
        {
            // The cast requires every list item to be a RigaArticoliEquivalenti; an item of any
            // other type throws here.
            Entity.Result = ((RigaArticoliEquivalenti)arg.CurrentItem).Articolo;
            arg.CloseWindow = true;
        }

        #endregion

        #region Metodi

        private void ControllaEsistenzaRecord()
        {
            // An empty list only raises a warning: the window stays open and Result is left unset.
            if (Entity.RigheArticoliEquivalenti.Records == 0)
            {
                MessageList messaggio = new MessageList();

                messaggio.Add(new MessageItem("Nessun Record Selezionato", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messaggio);
            }
        }

        #endregion
    }
}
