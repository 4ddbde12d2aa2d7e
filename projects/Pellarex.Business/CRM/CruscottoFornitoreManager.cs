/*
 * Extends the shared counterparty dashboard for suppliers. On init it points the anagrafica lookup
 * at supplier records, turns on the payments-in-progress list and wires the
 * documents-with-due-dates list to open a linked due-dates detail. When the anagrafica id changes,
 * the base handling runs first, then the supplier's currency and company name are fetched through
 * the server command. Clearing the cached detail lists and setting discount column visibility
 * extend the base hooks, each calling the base version first. Actions not handled here go on to
 * the base class.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.CRM
{
    /// <summary>
    /// Supplier dashboard. Adds payments in progress, purchase discount columns and supplier
    /// currency and name to the shared counterparty dashboard.
    /// </summary>
    public class CruscottoFornitoreManager : CruscottoControparteManager
    {
        #region Attributi
        /// <summary>
        /// True only between the two assignments in OnDataLoaded, so anything running inside
        /// base.OnDataLoaded sees true and everything after it sees false.
        /// </summary>
        private bool mFirstTime;
        #endregion

        #region implementazione proprietà
        /// <summary>
        /// Hides the base Entity with the supplier type. The cast throws if mEntity holds any other
        /// entity type.
        /// </summary>
        public new CruscottoFornitoreEntity Entity
        {
            get
            {
                return (CruscottoFornitoreEntity)mEntity;
            }
        }

        /// <summary>
        /// Payments in progress exist only on this supplier dashboard, and
        /// VisualizzaDocumentoPagamentiInCorso reads its current row.
        /// </summary>
        public ListViewControlDescriptor DettaglioPagamentiInCorso { get; set; }

        #endregion

        #region Costruttori/Distruttori
        public CruscottoFornitoreManager()
            : base()
        {


        }
        #endregion

        #region Serivces Impl
        public override void OnInit()
        {
            base.OnInit();

            this.DettaglioPagamentiInCorso.AllowFilterBar = true;

            this.DettaglioTesteDocumentiConScadenze.DetailItemName = "ScadenzeCollegate";
            // The detail named ScadenzeCollegate gets its input entity from this handler rather
            // than from the grid row itself.
            this.DettaglioTesteDocumentiConScadenze.OnDetailGetEntity = DettaglioTesteDocumentiConScadenze_OnDetailGetEntity;

            // Restricts the base anagrafica lookup to suppliers.
            this.IdAnagrafica.ViewName = "AnagraficaFornitori";
        }

        /// <summary>
        /// The flag is raised before the base load and lowered right after it, so the initial load
        /// is the only time it reads true.
        /// </summary>
        protected override void OnDataLoaded()
        {
            mFirstTime = true;

            base.OnDataLoaded();

            mFirstTime = false;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Base handling runs first, and then the supplier's currency and company name are
            // loaded for the new id.
            base.OnDataChanged(e);

            // Only IdAnagrafica needs extra work here, and every other property is fully handled
            // by the base call above.
            switch (e.Property)
            {
                case "IdAnagrafica":
                    OnDataChanged_IdAnagrafica();
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            return base.OnBeforeAction(action);
        }


        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "CMVisualizzaDocumentoPagamentiInCorso":
                    VisualizzaDocumentoPagamentiInCorso();
                    break;

                default:
                    // Actions not handled here fall through to the shared dashboard.
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// The base version is called first, then the supplier-only lists below are set to null.
        /// </summary>
        protected override void AzzeraTmpDynamic()
        {
            // The base lists are cleared first, then the supplier-only detail lists, so nothing
            // from the previous supplier survives.
            base.AzzeraTmpDynamic();

            Entity.DettaglioDDTEmessiFornitore = null;
            Entity.DettaglioDDTEmessiFornitoreRighe = null;
            Entity.DettaglioDDTRicevuti = null;
            Entity.DettaglioDDTRicevutiRighe = null;
            Entity.DettaglioFattureRicevute = null;
            Entity.DettaglioFattureRicevuteRighe = null;
            Entity.DettaglioNoteCreditoRicevute = null;
            Entity.DettaglioNoteCreditoRicevuteRighe = null;
            Entity.DettaglioOrdiniFornitore = null;
            Entity.DettaglioOrdiniFornitoreRighe = null;
            Entity.DettaglioOrdiniLavorazione = null;
            Entity.DettaglioOrdiniLavorazioneRighe = null;
            Entity.DettaglioPagamentiInCorso = null;
            Entity.DettaglioRichiesteOffertaFornitore = null;
            Entity.DettaglioScadenze = null;
            Entity.DettaglioPNDocumentoFatture = null;
            Entity.DettaglioPNDocumentoNoteCredito = null;
        }

        /// <summary>
        /// Sconto1 to Sconto4 are first hidden on all three lists, then Sconto1 up to
        /// NumeroScontiAcquisti are shown again. For example, with 2 purchase discounts Sconto1 and
        /// Sconto2 are visible and Sconto3 and Sconto4 stay hidden. With 0, all four stay hidden.
        /// </summary>
        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();

            // colonne nascoste sempre
            for (int conta = 1; conta <= 4; conta++)
            {
                this.DettaglioTesteDocumentiConScadenzeSoloRighe.HiddenColumns.Add("Sconto" + conta);
            }

            for (int conta = 1; conta <= 4; conta++)
            {
                this.DettaglioDocumentiSoloRighe.HiddenColumns.Add("Sconto" + conta);
            }

            for (int conta = 1; conta <= 4; conta++)
            {
                this.DettaglioPrezziArticoli.HiddenColumns.Add("Sconto" + conta);
            }

            // colonne mostrate dinamicamente
            for (int conta = 1; conta <= Entity.NumeroScontiAcquisti; conta++)
            {
                this.DettaglioTesteDocumentiConScadenzeSoloRighe.HiddenColumns.Remove("Sconto" + conta);
            }

            for (int conta = 1; conta <= Entity.NumeroScontiAcquisti; conta++)
            {
                this.DettaglioDocumentiSoloRighe.HiddenColumns.Remove("Sconto" + conta);
            }

            for (int conta = 1; conta <= Entity.NumeroScontiAcquisti; conta++)
            {
                this.DettaglioPrezziArticoli.HiddenColumns.Remove("Sconto" + conta);
            }
        }

        /// <summary>
        /// Copies the supplier's currency and company name onto the entity, so the dashboard header
        /// matches the newly selected id.
        /// </summary>
        private void OnDataChanged_IdAnagrafica()
        {
            AnagraficaFornitore anagraficaFornitore;

            // The supplier record is read through the same server command created in the base
            // init, using the id just set.
            anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(mServerCommand.AlbeTor, Entity.IdAnagrafica);
            Entity.Divisa = anagraficaFornitore.Divisa;
            Entity.RagioneSociale = anagraficaFornitore.RagioneSociale;
        }

        private void VisualizzaDocumentoPagamentiInCorso()
        {
            TestaPagamentiInCorsoCruscottoFornitore riga;

            riga = this.DettaglioPagamentiInCorso.CurrentItem as TestaPagamentiInCorsoCruscottoFornitore;

            if (riga != null)
            {
                // A payment in progress always opens as a goods valuation card, whatever document
                // produced it.
                ClientCommand.ShowActiveCard(ItemName.GetItemName(TipologiaDocumento.ValorizzazioneMerce), riga.IdDocumento);
            }
        }

        /// <summary>
        /// Builds the input for the ScadenzeCollegate detail from the current header row. It pairs
        /// that row's document id with the purchase family, fetches the entity through the server
        /// command and hands it back through arg.InputEntity.
        /// </summary>
        private void DettaglioTesteDocumentiConScadenze_OnDetailGetEntity(OpenDetailArg arg)
        {
            TestaDocumentoCommonCruscottoControparte row;
            ScadenzeCollegateParamEntity parametriRichiesta;
            ScadenzeCollegateEntity entity;

            row = this.DettaglioTesteDocumentiConScadenze.CurrentItem as TestaDocumentoCommonCruscottoControparte;

            // Supplier documents always belong to the purchase family.
            parametriRichiesta = new ScadenzeCollegateParamEntity(row.IdDocumento, TipoFamigliaDocumento.CicloPassivo);
            entity = mServerCommand.GetEntity<ScadenzeCollegateEntity>("ScadenzeCollegate", parametriRichiesta);

            arg.InputEntity = entity;
        }
        #endregion
    }
}
