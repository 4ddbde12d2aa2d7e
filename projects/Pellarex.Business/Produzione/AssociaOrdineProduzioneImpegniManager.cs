/*
 * Drives the dialog that links a production order to its commitments. OnInit creates the modal
 * command used for server calls, stops the ElencoImpegni grid from accepting new rows and installs
 * an edit guard on it. The guard blocks toggling IsSelected on rows that are neither manual links
 * nor assignable. When a selection is accepted, the row is marked modified if the parameters
 * already carry document links. "Ok" sends the entity to the server and packs the returned links
 * and quantity into the dialog result.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Produzione
{
    public class AssociaOrdineProduzioneImpegniManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public GridControlDescriptor ElencoImpegni { get; protected set; }
        public AssociaOrdineProduzioneImpegniEntity Entity
        {
            get
            {
                return (AssociaOrdineProduzioneImpegniEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
            // OnAction calls this command in both of its cases, so it must be created here before
            // any action runs.
            mServerCommand = CreateCommand<ModalCommand>();
            ElencoImpegni.AllowAddNew = false;
            ElencoImpegni.BeforeDataEdit = ElencoImpegni_BeforeDataEdit;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            ResultEntity response;
            AssociaOrdineProduzioneImpegniModalOutput outmngr;
            switch (action)
            {
                case "Refresh":
                    response = mServerCommand.ExecuteAction(action, Entity);
                    outmngr = new AssociaOrdineProduzioneImpegniModalOutput();                    
                    Entity.Result = outmngr;
                    break;
                case "Ok":
                    response = mServerCommand.ExecuteAction(action, Entity);
                    outmngr = new AssociaOrdineProduzioneImpegniModalOutput();
                    // The keys "DocumentiLink" and "qtaRighe" must match the names the server
                    // action writes into response.Data, or Get will not find the values.
                    outmngr.listOrdineProduzioneDocumentiLink = response.Data.Get<List<OrdineProduzioneDocumentiLink>>("DocumentiLink");
                    outmngr.QuantitaImpegniLinkati = response.Data.Get<decimal>("qtaRighe");
                    Entity.Result = outmngr;
                    break;                
            }


        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.Property)
            {
                case "IsSelected":
                    RigaImpegni riga = e.CurrentItem as RigaImpegni;
                    if (riga != null)
                    {
                        // A row is flagged only when DocumentiLink is non-null. With no existing
                        // links, a selection change leaves Modificato as it was.
                        if(Entity.Parametri.DocumentiLink != null)
                        {
                            riga.Modificato = true;
                        }
                    }
                    break;
            }
        }

        protected void ElencoImpegni_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaImpegni riga = arg.CurrentItem as RigaImpegni;
            // Setting CancelMessage vetoes the edit. A row stays editable if either LinkManuale or
            // ImpegnoAssegnabile is true; for example, false and true is editable, while false and
            // false shows the message.
            if (riga != null && arg.Property == "IsSelected" && !riga.LinkManuale 
                && !riga.ImpegnoAssegnabile)
            {                
                arg.CancelMessage = new TextItem("Collegamento ad impegno non modificabile in quanto generato automaticamente", -1);                
            }            
        }
    }
}
