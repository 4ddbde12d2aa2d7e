/*
 * Handles the actions of a pivot-layout selection dialog. "Ok" puts the current row's layout XML
 * into the entity's result, while "Rimuovi" first asks the user to confirm, then sends the row to
 * the server through a modal command and replaces the row list with the one returned. OnInit must
 * run before any removal, because it creates that command.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Common
{
    public class LoadLayoutPivotManager : UIManagerBase
    {
        /// <summary>
        /// Stays null until OnInit runs.
        /// </summary>
        ModalCommand mServerCommand;
        public ListViewControlDescriptor LayoutDescriptor { get; protected set; }
        public LoadLayoutPivotEntity Entity { get { return (LoadLayoutPivotEntity)this.mEntity; } }
        public LoadLayoutPivotManager() : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnAction(string action)
        {
            // The cast runs for every action, so CurrentItem must be a RigaTemplatePivot or null.
            // Both helpers handle null.
            var rigaCorrente = (RigaTemplatePivot)LayoutDescriptor.CurrentItem;
            switch (action)
            {
                case "Ok":
                    CaricaLayoutRigaCorrente(rigaCorrente);
                    break;
                case "Rimuovi":
                    CancellaRigaLayout(rigaCorrente);
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            var res = new MessageList();
            if (action == "Rimuovi")
            {
                var message = "La visualizzazione della pivot sarà rimossa, si vuole procedere con l'operazione?";
                // Any answer other than Yes adds the cancellation message. A Yes leaves the list
                // empty.
                if(ClientCommand.ShowUserMessage(new TextItem(message), UserMessageButton.YesNo) != UserMessageResult.Yes)
                {
                    res.Add(new MessageItem("Operazione annullata"));
                }
            }
            return res;
        }

        void CaricaLayoutRigaCorrente(RigaTemplatePivot rigaCorrente)
        {
            var result = new ResultEntity();

            // With no current row, Result is still set, but it has no "Layout" entry.
            if(rigaCorrente != null) result.Data.Add("Layout", rigaCorrente.LayoutXML);

            Entity.Result = result;
        }

        void CancellaRigaLayout(RigaTemplatePivot rigaCorrente)
        {
            if(rigaCorrente == null) return;

            Entity.RigaSelezionata = rigaCorrente;
            var result = mServerCommand.ExecuteAction("CancellaRiga", Entity);
            // A null result leaves the rows unchanged and shows no message.
            if(result != null)
            {
                List<RigaTemplatePivot> listaRigheBase = result.Data.Get<List<RigaTemplatePivot>>("Righe");
                // The whole list is replaced by a new ObservableList built from the server's
                // "Righe".
                Entity.RigheTemplatePivot = new ObservableList<RigaTemplatePivot>(listaRigheBase);
                ClientCommand.ShowUserMessage(new TextItem("Operazione Effettuata con successo"));
            }
        }
    }
}
