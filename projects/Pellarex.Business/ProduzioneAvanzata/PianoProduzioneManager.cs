/*
 * Card manager for a production plan with input and output row lists. OnInit creates the server
 * command and makes a row selection open the linked document while the list stays open. OnAction
 * handles actions on the current rows: opening linked documents, a Gantt import whose returned
 * dates are copied back to matching output rows, and the item dashboard for an output row.
 * OnAllowAction blocks inserting and deleting, and allows the import only when the entity state is
 * not None.
 */
namespace Pellarex.ProduzioneAvanzata
{
    using System.Linq;

    using Pellarex.EstroAF;


    /// <summary>
    /// PianoProduzione
    /// </summary>
    public class PianoProduzioneManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        /// <summary> 
        /// Control Descriptor di tipo 'RigheInput'
        /// </summary>
        public ListViewControlDescriptor RigheInput { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'RigheOutput'
        /// </summary>
        public ListViewControlDescriptor RigheOutput { get; protected set; }

        public PianoProduzioneEntity Entity
        {
            get { return (PianoProduzioneEntity)mEntity; }
        }

        /// <cardinit>
        /// </cardinit>
        public override void OnInit()
        {
            //** begin custom code **
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();

            RigheInput.UserSelect = RigheInput_UserSelect;
            RigheOutput.UserSelect = RigheOutput_UserSelect;
            //** end custom code **
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            // Both current rows are read up front with as, so a missing selection or a row of
            // another type gives null and the matching action does nothing.
            RigaInputPianoProduzione rigaInput = this.RigheInput.CurrentItem as RigaInputPianoProduzione;
            RigaOutputPianoProduzione rigaOutput = this.RigheOutput.CurrentItem as RigaOutputPianoProduzione;
            switch (action)
            {
                case "CMOrdineInput":
                    if (rigaInput != null)
                        VisualizzaDocumento(rigaInput.TipoDocumentoLink, rigaInput.IdDocumentoLink);
                    break;

                case "CMOrdineOutput":
                    if (rigaOutput != null)
                        VisualizzaDocumento(rigaOutput.TipoDocumentoLink, rigaOutput.IdDocumentoLink);
                    break;

                case "ImportProject":
                    // The import parameters come from the plan, the server builds the import
                    // entity from them, and the user edits it in a modal; a null result leaves the
                    // plan rows unchanged.
                    ImportaGanttParamEntity paramEntity = Entity.GeneraParametriImportProject();
                    ImportaGanttEntity importaGanttEntity = this.mServerCommand.GetEntity<ImportaGanttEntity>(Common.ItemName.ImportaGantt, paramEntity);
                    importaGanttEntity = this.ClientCommand.ShowModal<ImportaGanttEntity>(Common.ItemName.ImportaGantt, importaGanttEntity);
                    if (importaGanttEntity != null)
                        AggiornaRigheOutput(importaGanttEntity);
                    break;
                case "CMCruscottoArticoli":
                    // Opens the item dashboard for the selected output row's item and depot,
                    // computed at the application date of the current user context.
                    if (rigaOutput != null)
                    {
                        Magazzino.CruscottoArticoliParamEntity cruscottoParam = new Magazzino.CruscottoArticoliParamEntity();
                        cruscottoParam.Articolo = rigaOutput.Articolo;
                        cruscottoParam.Deposito = rigaOutput.Deposito;
                        cruscottoParam.DataCalcolo = UserContext.Current.DataApplicazione;
                        Magazzino.CruscottoArticoliEntity cruscottoEntity = this.mServerCommand.GetEntity<Magazzino.CruscottoArticoliEntity>(Common.ItemName.CruscottoArticoli, cruscottoParam);
                        Common.Deposito dep = Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, rigaOutput.Deposito);
                        this.ClientCommand.ShowDataView(Common.ItemName.CruscottoArticoli, cruscottoEntity);
                    }
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportProject":
                    // The import needs an entity whose state is not None.
                    return this.Entity.EntityState != Pellarex.EstroAF.CardEntityState.None;
                case "Insert":
                // Plan rows cannot be inserted or deleted from this card; any other action is
                // allowed.
                case "Delete":
                    return false;
                default:
                    return true;
            }
        }

        private void AggiornaRigheOutput(ImportaGanttEntity importaGanttEntity)
        {
            // Only rows the import marked Modified are copied back. Each is matched to a plan
            // output row by IdProposta, the first match wins, and a row with no match is skipped.
            // Only DataPresuntoInizio and DataPresuntaConsegna are copied; no other field of the
            // plan row changes.
            foreach (RigaOutputPianoProduzione item in importaGanttEntity.RigheOutputPianoProduzione.Where(a => a.State == EntityState.Modified))
            {
                RigaOutputPianoProduzione rigaPRodotto = this.Entity.RigheOutputPianoProduzione.Where(a => a.IdProposta == item.IdProposta).FirstOrDefault();
                if (rigaPRodotto != null)
                {
                    rigaPRodotto.DataPresuntoInizio = item.DataPresuntoInizio;
                    rigaPRodotto.DataPresuntaConsegna = item.DataPresuntaConsegna;
                }
            }
        }

        private void RigheInput_UserSelect(UserSelectArg arg)
        {
            // Keeps the list window open after a selection, because selecting a row only opens its
            // linked document in a separate card.
            arg.CloseWindow = false;
            if (arg.CurrentItem != null)
            {
                RigaInputPianoProduzione rigaInput = (RigaInputPianoProduzione)arg.CurrentItem;
                VisualizzaDocumento(rigaInput.TipoDocumentoLink, rigaInput.IdDocumentoLink);
            }
        }

        private void RigheOutput_UserSelect(UserSelectArg arg)
        {
            // Same as for input rows: the window stays open and the output row's linked document
            // is shown.
            arg.CloseWindow = false;
            if (arg.CurrentItem != null)
            {
                RigaOutputPianoProduzione rigaInput = (RigaOutputPianoProduzione)arg.CurrentItem;
                VisualizzaDocumento(rigaInput.TipoDocumentoLink, rigaInput.IdDocumentoLink);
            }
        }

        private void VisualizzaDocumento(Pellarex.Enum.TipologiaDocumento tipoDocumento, int idDocumento)
        {
            // Each of the six handled document types opens its card under the item name for that
            // type; any other type does nothing.
            switch (tipoDocumento)
            {
                case Pellarex.Enum.TipologiaDocumento.ConfermaOrdineCliente:
                    ClientCommand.ShowCard(Common.ItemName.GetItemName(Pellarex.Enum.TipologiaDocumento.ConfermaOrdineCliente), idDocumento);
                    break;

                case Pellarex.Enum.TipologiaDocumento.OrdineAFornitore:
                    ClientCommand.ShowCard(Common.ItemName.GetItemName(Pellarex.Enum.TipologiaDocumento.OrdineAFornitore), idDocumento);
                    break;

                case Pellarex.Enum.TipologiaDocumento.RichiestaDiAcquisto:
                    ClientCommand.ShowCard(Common.ItemName.GetItemName(Pellarex.Enum.TipologiaDocumento.RichiestaDiAcquisto), idDocumento);
                    break;

                case Pellarex.Enum.TipologiaDocumento.OrdineProduzione:
                    ClientCommand.ShowCard(Common.ItemName.GetItemName(Pellarex.Enum.TipologiaDocumento.OrdineProduzione), idDocumento);
                    break;

                case Pellarex.Enum.TipologiaDocumento.PropostaLanciata:
                    ClientCommand.ShowCard(Common.ItemName.GetItemName(Pellarex.Enum.TipologiaDocumento.PropostaLanciata), idDocumento);
                    break;

                case Pellarex.Enum.TipologiaDocumento.OrdineLavorazione:
                    ClientCommand.ShowCard(Common.ItemName.GetItemName(Pellarex.Enum.TipologiaDocumento.OrdineLavorazione), idDocumento);
                    break;
            }
        }
    }
}
