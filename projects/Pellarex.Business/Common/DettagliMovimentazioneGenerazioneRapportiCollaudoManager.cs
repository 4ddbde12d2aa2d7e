/*
 * Manages movement-detail rows for generating test reports by overriding the base detail manager's
 * hooks, always running the base handling first. An action opens the source document card of the
 * current row. Edits of the sample count on rows with a serial number are checked and reverted if
 * out of range. Rows returned by the base logic get missing progressive numbers and a base-unit
 * quantity, rows are filtered by the proposal requirement id, and grid columns are switched for
 * lot- or serial-managed items.
 */
namespace Pellarex.Common
{
    using System.Collections.Generic;
    using System.Linq;

    using Pellarex.EstroAF;
    using Pellarex.Enum;

	/// <summary>
	/// Riferimento al modulo di gestione dei dettagli movimentazioni per la generazioe dei rapporti di collaudo
	/// </summary>
    public class DettagliMovimentazioneGenerazioneRapportiCollaudoManager : DettagliMovimentazioneManager
    {
        /// <summary>
        /// Re-exposes the base mEntity cast to the modal entity type, so the ParametriDettagli and
        /// DettagliMovimentazione members used below are reachable.
        /// </summary>
        public new DettagliMovimentazioneModalEntity Entity { get { return (DettagliMovimentazioneModalEntity)mEntity; } }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            var riga = RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;

            switch (action)
            {
                // Opens the card matching the current row's document type, passing its
                // IdDocumento; any other document type opens nothing.
                case "CMVisualizzaDocumentoProposta":
                    switch (riga.TipoDocumento)
                    {
                        case TipologiaDocumento.OrdineDaCliente:
                            this.ClientCommand.ShowCard("OrdiniCliente", riga.IdDocumento);
                            break;
                        case TipologiaDocumento.Mps:
                            this.ClientCommand.ShowCard("MPS", riga.IdDocumento);
                            break;
                        case TipologiaDocumento.OrdineProduzione:
                            this.ClientCommand.ShowCard("OrdineProduzione", riga.IdDocumento);
                            break;
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            var riga = e.CurrentItem as RigaDettaglioMovimentazioneBase;

            // Only NumeroCampioni edits on master rows with a nonzero IdMatricola are checked,
            // since such a row may hold just 0 or 1 samples.
            if (e.DataSlave== "DettagliMovimentazione.Master" && e.Property == "NumeroCampioni" && riga.IdMatricola != 0)
			{
				if(riga.NumeroCampioni < 0 || riga.NumeroCampioni > 1)
				{
					// Entering 2, for example, restores the previous value before the info message
					// is shown.
					riga.NumeroCampioni = (int)e.OldValue;
					var messageList = new MessageList();
					messageList.Add(new MessageItem("Il Numero Campioni inserito non è ammesso per una matricola", -1, MessageType.Info));
					ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
				}
				
			}
            
        }

        protected override void AggiornaDettagliResult(List<RigaDettaglioMovimentazioneBase> dettagliResult)
        {
            //assegno progressivo riga dettaglio movimentazione per vengano successivamente caricati tutti correttamente
            dettagliResult.ForEach(a => a.NrDettaglioMovimentazione = a.NrDettaglioMovimentazione == 0 ? Entity.DettagliMovimentazione.Master.Max(b => b.NrDettaglioMovimentazione) + 1 : a.NrDettaglioMovimentazione);

            //calcolo qta in base in quanto nel cmRiportaImpegno non ho il fatt di conversione
            dettagliResult.ForEach(a => a.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(a.QtaDettaglio * a.FattoreConversione));
        }

        protected override bool FiltroDettaglioMovimentazione(RigaDettaglioMovimentazioneBase a)
        {
            // Keeps only rows belonging to the proposal requirement given in the parameters.
            return a.IdFabbisognoProposta == Entity.ParametriDettagli.IdFabbisognoProposta;
        }

        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();

            // The Contains checks keep HiddenColumns free of duplicates. When a flag is false, the
            // column visibility set by the base method stays unchanged.
            if (Entity.ParametriDettagli.GestitoLotti)
            {
                if (!RigheDettagliMaster.HiddenColumns.Contains("LottoAuto"))
                {
                    RigheDettagliMaster.HiddenColumns.Add("LottoAuto");
                }

                if (RigheDettagliMaster.HiddenColumns.Contains("Lotto"))
                {
                    RigheDettagliMaster.HiddenColumns.Remove("Lotto");
                }
            }

            // For serial-managed items, the automatic serial column is hidden and both the manual
            // and the external serial columns are shown.
            if (Entity.ParametriDettagli.GestitoMatricole)
            {
                if (!RigheDettagliMaster.HiddenColumns.Contains("MatricolaAuto"))
                {
                    RigheDettagliMaster.HiddenColumns.Add("MatricolaAuto");
                }

                if (RigheDettagliMaster.HiddenColumns.Contains("Matricola"))
                {
                    RigheDettagliMaster.HiddenColumns.Remove("Matricola");
                }

                if (RigheDettagliMaster.HiddenColumns.Contains("MatricolaEsterna"))
                {
                    RigheDettagliMaster.HiddenColumns.Remove("MatricolaEsterna");
                }
            }
        }

    }
}
