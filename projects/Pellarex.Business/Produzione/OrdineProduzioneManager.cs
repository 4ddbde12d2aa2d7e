/*
 * Drives the card of a production order: it binds lookup views and browse filters to the header
 * and grid controls, keeps their read-only state in step with the loaded entity, and reacts to
 * every edit by querying the server through the AlbeTor helpers and writing the results back into
 * OrdineProduzioneEntity. Header edits go through OnDataChanged and edits inside the legami and
 * fasi grids go through OnDataSlaveChanged. A change of QuantitaDaProdurre rescales every row in
 * proportion, and almost every path ends in CalcolaTotali. Save first shows a confirmation modal
 * whose choices are copied into OpzioniDocumento. The other actions open wizards, modals, cards or
 * reports seeded from this order. Rows from a bill-of-materials explosion are appended inside
 * RunWithoutNotification, so the per-field handlers do not fire for each inserted value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Anagrafiche;
using Pellarex.Analitica;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.ProduzioneAvanzata;
using Pellarex.Tabelle;
using Pellarex.Common;
using Pellarex.Produzione;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The control descriptor properties below are never assigned in this class; OnInit only
    /// configures them, so they must already exist when it runs. The entity itself comes from the
    /// base through mEntity.
    /// </summary>
    public class OrdineProduzioneManager : UIManagerBase
    {
        /// <summary>
        /// Typed view of the base entity; the cast throws InvalidCastException if the base ever
        /// holds an entity of another type.
        /// </summary>
        public OrdineProduzioneEntity Entity
        {
            get
            {
                return (OrdineProduzioneEntity)mEntity;
            }
        }

        /// <summary>
        /// Created once in OnInit and then used by every server lookup (AlbeTor calls and
        /// GetEntity), so a handler that ran before OnInit would find it null.
        /// </summary>
        protected CardCommand mServerCommand;
        /// <summary>
        /// Input entity of the save confirmation modal, fetched again from the server on every
        /// Save.
        /// </summary>
        protected ConfermaDocumentoEntity mConfermaDocumentoEntity;
        /// <summary>
        /// What the confirmation modal returned; a null value is handled as a cancelled save.
        /// </summary>
        protected ConfermaDocumentoEntity mConfermaDocumentoEntityResult;
        /// <summary>
        /// Holds the entity handed to the explosion modal; it is replaced on each
        /// EsplosioneDistintaBase call.
        /// </summary>
        protected EsplosioneDistintaBaseEntityBase mEsplosioneDistintaBase;
        /// <summary>
        /// When true, OnDataSlaveChanged returns at once and ignores grid edits;
        /// ImportaRigheDaFileAsync sets it back to false when it finishes.
        /// </summary>
        protected bool mImportaArticoli;

        // CARD PROPERTIES
        public CodeControlDescriptor ProdottoFinito { get; protected set; }
        /// <summary>
        /// Editable only when ParametriDistintaBase.GestioneRevisioni is on; after a product change
        /// it also needs a non-blank product that IsDistintaBase.
        /// </summary>
        public CodeControlDescriptor IdRevisioneProdottoFinito { get; protected set; }
        /// <summary>
        /// Locked by ControlloOrdineAccorpato when the head evasion details and head movement
        /// details differ in count.
        /// </summary>
        public NumericControlDescriptor QuantitaDaProdurre { get; protected set; }
        public CodeControlDescriptor CausaleCaricoVersamentoPF { get; protected set; }
        public CodeControlDescriptor CausaleCaricoPrelievoMP { get; protected set; }
        public CodeControlDescriptor CausaleScaricoPrelievoMP { get; protected set; }
        public CodeControlDescriptor CausaleScaricoMP { get; protected set; }
        public CodeControlDescriptor CausaleSfrido { get; protected set; }
        public CodeControlDescriptor DepositoEsistenza { get; protected set; }
        public CodeControlDescriptor DepositoSfrido { get; protected set; }
        /// <summary>
        /// Together with PrelievoWIP, decides whether TipoValorizzazioneConsuntivoPreliovoMP can be
        /// edited: only when both are true.
        /// </summary>
        public ControlDescriptor ValorizzaConsuntivoMP { get; protected set; }
        public ComboControlDescriptor TipoValorizzazioneConsuntivoPreliovoMP { get; protected set; }
        public CodeControlDescriptor CodClasse { get; protected set; }
        /// <summary>
        /// Read-only whenever the legami grid holds at least one row; this is recomputed on load,
        /// on each legami edit and after a row delete, and OnAfterAction overrides it.
        /// </summary>
        public ControlDescriptor PrelievoWIP { get; protected set; }
        /// <summary>
        /// Editable only while CausaleAnaliticaCommessa is set; the list of commesse is narrowed by
        /// the causale's riparto in Commessa_BrowserFilter.
        /// </summary>
        public CodeControlDescriptor Commessa { get; protected set; }
        /// <summary>
        /// Editable only while a Commessa is set; the list is restricted to that commessa.
        /// </summary>
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        /// <summary>
        /// Locked when no analitica causale is set; turning it on unlocks and resets
        /// TipoValorizzazioneAnalitica and MovimentoAnaliticoDettagliato.
        /// </summary>
        public ControlDescriptor GeneraAnaliticaComPrelVers { get; protected set; }
        public CodeControlDescriptor CausaleScaricoMateriePrime { get; protected set; }
        public CodeControlDescriptor UnitaMisura { get; protected set; }
        public CodeControlDescriptor DepositoWIP { get; protected set; }
        public ComboControlDescriptor TipoValorizzazioneAnalitica { get; protected set; }
        /// <summary>
        /// Follows the read-only state of GeneraAnaliticaComPrelVers on load and after a causale
        /// change.
        /// </summary>
        public ControlDescriptor MovimentoAnaliticoDettagliato { get; protected set; }

        //  LEGAMI PROPERTIES
        public GridControlDescriptor RigheLegami { get; protected set; }
        /// <summary>
        /// The Cliente option is removed from this combo in OnInit.
        /// </summary>
        public GraphicComboControlDescriptor RigheLegami_TipoFiglio { get; protected set; }
        public CodeControlDescriptor RigheLegami_CodiceElemento { get; protected set; }
        /// <summary>
        /// Its lookup lists only the distinta revisions whose code equals the row's Articolo, and
        /// only for Semilavorato rows.
        /// </summary>
        public CodeControlDescriptor RigheLegami_IdRevisioneSemilavorato { get; protected set; }
        /// <summary>
        /// The options of this combo are hidden or shown per row type by ImpostaRigaLegame.
        /// </summary>
        public ComboControlDescriptor RigheLegami_TipoValorizzazione { get; protected set; }
        public ComboControlDescriptor RigheLegami_TipoProvenienza { get; protected set; }
        public ComboControlDescriptor RigheLegami_TipoMovimentazione { get; protected set; }
        /// <summary>
        /// These three quantity-type descriptors are unlocked for material rows and locked for Nota
        /// rows by ImpostaRigaLegame.
        /// </summary>
        public ControlDescriptor RigheLegami_TipoQuantita { get; protected set; }
        public ControlDescriptor RigheLegami_TipoQuantitaUnitaria { get; protected set; }
        public ControlDescriptor RigheLegami_TipoQuantitaPercentuale { get; protected set; }
        /// <summary>
        /// Deposito1 and Deposito2 browsers are limited to operational depositi only when the
        /// Qualita module is licensed.
        /// </summary>
        public CodeControlDescriptor RigheLegami_Deposito1 { get; protected set; }
        public CodeControlDescriptor RigheLegami_Deposito2 { get; protected set; }
        /// <summary>
        /// Opens the FaseCollegata modal, which receives the row's current sequence and a snapshot
        /// of every fase built in RigheLegami_SequenzaFase_BeforeOpen.
        /// </summary>
        public ModalControlDescriptor RigheLegami_SequenzaFase { get; protected set; }


        // FASI PROPERTIES
        public GridControlDescriptor RigheFasi { get; protected set; }
        /// <summary>
        /// Clearing the code resets the whole fase row through PulisciRigaFase before the server
        /// lookup runs.
        /// </summary>
        public CodeControlDescriptor RigheFasi_CodiceFase { get; protected set; }
        public CodeControlDescriptor RigheFasi_UnitaMisura { get; protected set; }
        public NumericControlDescriptor RigheFasi_Quantita { get; protected set; }
        public NumericControlDescriptor RigheFasi_CostoUnitario { get; protected set; }
        public CodeControlDescriptor RigheFasi_CentriDiLavoro { get; protected set; }
        public CodeControlDescriptor RigheFasi_Macchina { get; protected set; }
        public CodeControlDescriptor RigheFasi_Personale { get; protected set; }
        /// <summary>
        /// The four time columns use the 00:00:00 mask set in OnInit; the consuntivo ones stay
        /// read-only in every row type.
        /// </summary>
        public TextControlDescriptor RigheFasi_TempoManodoperaPreventivo { get; protected set; }
        public TextControlDescriptor RigheFasi_TempoManodoperaConsuntivo { get; protected set; }
        public TextControlDescriptor RigheFasi_TempoLavorazionePreventivo { get; protected set; }
        public TextControlDescriptor RigheFasi_TempoLavorazioneConsuntivo { get; protected set; }
        /// <summary>
        /// The two preventivo cost columns are editable only for Interna and Controllo fasi, and
        /// the two consuntivo ones never are.
        /// </summary>
        public ControlDescriptor RigheFasi_CostoManodoperaPreventivo { get; protected set; }
        public ControlDescriptor RigheFasi_CostoManodoperaConsuntivo { get; protected set; }
        public ControlDescriptor RigheFasi_CostoLavorazionePreventivo { get; protected set; }
        public ControlDescriptor RigheFasi_CostoLavorazioneConsuntivo { get; protected set; }
        /// <summary>
        /// RelazioneFasi is editable for Interna, Controllo and Esterna fasi and locked for
        /// Nessuno.
        /// </summary>
        public ControlDescriptor RigheFasi_RelazioneFasi { get; protected set; }

        #region "Init/Load"

        /// <summary>
        /// Runs once before any data is shown. It creates the server command, pairs each lookup
        /// control with its view and browse filter, hooks the grid events and sets the fixed
        /// read-only flags. It never reads Entity; each filter delegate reads the entity only when
        /// it is invoked, so it reflects the rows present at that moment.
        /// </summary>
        public override void OnInit()
        {
            // Every later lookup in this class goes through this command, so it has to exist
            // before any handler fires.
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // Card
            this.ProdottoFinito.ViewName = "AnagraficaArticoli";
            // The filter excludes articles that are already Semilavorato components of this order
            // and applies validity dates when they are enabled.
            this.ProdottoFinito.BrowserFilter = this.ProdottoFinito_BrowserFilter;

            // The revision browser only filters when revisions are managed and a product with a
            // distinta is set; otherwise it lists the view unfiltered.
            this.IdRevisioneProdottoFinito.ViewName = "RevisioneDistintaBase";
            this.IdRevisioneProdottoFinito.BrowserFilter = this.IdRevisioneDistintaBase_BrowserFilter;

            // The causale controls share the CausaliMagazzino view and differ only in their
            // filters: the MovDaDepADep flag and the sign required on FlagQtaDisponibile.
            this.CausaleCaricoVersamentoPF.ViewName = "CausaliMagazzino";
            this.CausaleCaricoVersamentoPF.BrowserFilter = this.CausaleCaricoVersamentoPF_BrowserFilter;

            // The only causale filtered to MovDaDepADep true, so it lists causali that move stock
            // between depositi.
            this.CausaleCaricoPrelievoMP.ViewName = "CausaliMagazzino";
            this.CausaleCaricoPrelievoMP.BrowserFilter = this.CausaleCaricoPrelievoMP_BrowserFilter;

            this.CausaleScaricoMP.ViewName = "CausaliMagazzino";
            this.CausaleScaricoMP.BrowserFilter = this.CausaleScaricoMP_BrowserFilter;

            this.CausaleScaricoPrelievoMP.ViewName = "CausaliMagazzino";
            this.CausaleScaricoPrelievoMP.BrowserFilter = this.CausaleScaricoPrelievoMP_BrowserFilter;

            this.CausaleSfrido.ViewName = "CausaliMagazzino";
            this.CausaleSfrido.BrowserFilter = this.CausaleSfrido_BrowserFilter;

            // Sfrido depositi must not manage ubicazioni and must be of the Operativo quality
            // type.
            this.DepositoSfrido.ViewName = "Depositi";
            this.DepositoSfrido.BrowserFilter = this.DepositoSfrido_BrowserFilter;

            this.DepositoWIP.ViewName = "Depositi";
            this.DepositoWIP.BrowserFilter = this.DepositoWIP_BrowserFilter;

            // The class browser lists only the classes whose Anno equals the year of
            // DataRegistrazione.
            this.CodClasse.ViewName = "CodClasseOrdiniProduzione";
            this.CodClasse.BrowserFilter = this.CodClasse_BrowserFilter;

            this.CausaleScaricoMateriePrime.ViewName = "CausaliMagazzino";
            this.CausaleScaricoMateriePrime.BrowserFilter = this.CausaleScaricoMateriePrime_BrowserFilter;

            // No browse filter is attached here, so every deposito in the view can be chosen.
            this.DepositoEsistenza.ViewName = "Depositi";

            this.UnitaMisura.ViewName = "UnitaMisura";
            // The header unit is read-only; OnDataChanged fills UnitaMisura from the chosen
            // revision of the product.
            this.UnitaMisura.IsReadOnly = true;

            // Legami
            this.RigheLegami.BeforeDataEdit = this.RigheLegami_BeforeDataEdit;
            // After a delete, the movement details of the removed row are dropped, totals are
            // recomputed and the PrelievoWIP lock is re-evaluated.
            this.RigheLegami.AfterDelete = this.RigheLegami_AfterDelete;
            // Column editability in this grid is shared by all rows, so it is reapplied from the
            // TipoFiglio of whichever row becomes current.
            this.RigheLegami.CurrentPositionChanged = this.RigheDocumento_CurrentPositionChanged;

            this.RigheLegami_CodiceElemento.ViewName = "AnagraficaArticoli";
            this.RigheLegami_CodiceElemento.BrowserFilter = this.RigheLegami_CodiceElemento_BrowserFilter;

            this.RigheLegami_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
            this.RigheLegami_IdRevisioneSemilavorato.BrowserFilter = this.RigheLegami_IdRevisioneSemilavorato_BrowserFilter;

            // ctr dettagli
            this.RigheLegami.DetailItemName = "DettagliMovimentazione";
            // The detail name set just above is only the default; RigheLegami_OnDetailGetEntity
            // picks the detail view again each time, depending on whether Causale1 moves stock
            // between depositi.
            this.RigheLegami.OnDetailGetEntity = this.RigheLegami_OnDetailGetEntity;
            this.RigheLegami.OnDetailClose = this.RigheLegami_OnDetailClose;

            this.RigheLegami_Deposito1.ViewName = "Depositi";
            // Both deposito browsers of a row use the same license-dependent filter.
            this.RigheLegami_Deposito1.BrowserFilter = this.RigheLegami_Deposito1_BrowserFilter;

            this.RigheLegami_Deposito2.ViewName = "Depositi";
            this.RigheLegami_Deposito2.BrowserFilter = this.RigheLegami_Deposito2_BrowserFilter;

            this.RigheLegami_SequenzaFase.ModalValidation = false;
            this.RigheLegami_SequenzaFase.ItemName = "FaseCollegata";
            // Before the modal opens, the handler builds the list of fasi the legame can be linked
            // to.
            this.RigheLegami_SequenzaFase.BeforeOpen = this.RigheLegami_SequenzaFase_BeforeOpen;

            // Fasi
            this.RigheFasi.BeforeDataEdit = this.RigheFasi_BeforeDataEdit;
            // A fase cannot be deleted while a legame row holds its Sequenza in SequenzaFase.
            this.RigheFasi.BeforeDelete = this.RigheFasi_BeforeDelete;
            // As with the legami grid, fase column editability is per grid, so it is reapplied
            // from the TipoRiga of the row that becomes current.
            this.RigheFasi.CurrentPositionChanged = this.RigheFasi_CurrentPositionChanged;

            this.RigheFasi_CodiceFase.ViewName = "AnagraficaFasi";
            // A filter is applied only when validity dates are enabled; then only Lavorazione
            // articles valid at the document date are listed.
            this.RigheFasi_CodiceFase.BrowserFilter = this.RigheFasi_CodiceFase_BrowserFilter;

            this.RigheFasi_Macchina.ViewName = "Macchinari";
            // Machines and personnel are narrowed to the row's CentroLavoro when one is set.
            this.RigheFasi_Macchina.BrowserFilter = this.RigheFasi_Macchina_BrowserFilter;

            this.RigheFasi_Personale.ViewName = "Operai";
            this.RigheFasi_Personale.BrowserFilter = this.RigheFasi_Personale_BrowserFilter;

            this.RigheFasi_CentriDiLavoro.ViewName = "CentriLavoro";

            this.RigheFasi_UnitaMisura.ViewName = "UnitaMisura";

            // Each time is shown as three two-digit groups separated by colons.
            this.RigheFasi_TempoManodoperaPreventivo.Mask = "00\\:00\\:00";
            this.RigheFasi_TempoManodoperaConsuntivo.Mask = "00\\:00\\:00";

            this.RigheFasi_TempoLavorazionePreventivo.Mask = "00\\:00\\:00";
            this.RigheFasi_TempoLavorazioneConsuntivo.Mask = "00\\:00\\:00";

            // Consuntivo times and costs are never typed in this card; ImpostaRigaFase also keeps
            // them read-only in every branch.
            this.RigheFasi_TempoManodoperaConsuntivo.IsReadOnly = true;
            this.RigheFasi_TempoLavorazioneConsuntivo.IsReadOnly = true;
            this.RigheFasi_CostoManodoperaConsuntivo.IsReadOnly = true;
            this.RigheFasi_CostoLavorazioneConsuntivo.IsReadOnly = true;

            // Sezione Analitica
            this.Commessa.ViewName = "Commesse";
            // The commesse listed depend on the riparto of the analitica causale; a causale with
            // riparto Nessuno leaves the list unfiltered.
            this.Commessa.BrowserFilter = this.Commessa_BrowserFilter;

            this.Sottocommessa.ViewName = "SottoCommesse";
            // Sottocommesse are limited to the commessa currently set on the header.
            this.Sottocommessa.BrowserFilter = this.Sottocommessa_BrowserFilter;

            // Removes Cliente from the values offered for TipoFiglio.
            this.RigheLegami_TipoFiglio.HiddenValues.Add((short)TipoRigaLegameDistintaBase.Cliente);
        }

        /// <summary>
        /// Recomputes every data-dependent read-only flag after a load, then checks whether the
        /// order came from an aggregation. The base handler runs first so the entity is fully
        /// loaded before it is read.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // PrelievoWIP decides which legami columns are shown, so it is locked as soon as one
            // row exists.
            this.PrelievoWIP.IsReadOnly = this.Entity.GetRigheDocumento().Count > 0;
            // Unlocked on every load; OnAfterAction locks it again while the entity is Modified.
            this.ValorizzaConsuntivoMP.IsReadOnly = false;

            // Hides or shows the Causale1, Deposito1 and Causale2 columns according to the loaded
            // PrelievoWIP value.
            this.ImpostaVisibilitaColonneLegami();

            // Editable only when both flags are true; with PrelievoWIP true and
            // ValorizzaConsuntivoMP false, for example, it stays read-only. The same expression is
            // repeated when either flag changes.
            this.TipoValorizzazioneConsuntivoPreliovoMP.IsReadOnly = !this.Entity.PrelievoWIP || !this.Entity.ValorizzaConsuntivoMP;

            // Once a number has been assigned the class is frozen, because choosing a class is
            // what requests a new number in OnDataChanged_CodClasse.
            this.CodClasse.IsReadOnly = this.Entity.NumerazioneGiaAssegnata;

            // Analitica
            this.Commessa.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CausaleAnaliticaCommessa);
            // Sottocommessa depends on Commessa, which in turn depends on the analitica causale.
            this.Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.Commessa);

            // Generating analitica movements requires a causale, and the detailed-movement flag
            // follows the same lock.
            this.GeneraAnaliticaComPrelVers.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CausaleAnaliticaCommessa);
            this.MovimentoAnaliticoDettagliato.IsReadOnly = this.GeneraAnaliticaComPrelVers.IsReadOnly;
            // Read-only only when the causale is blank and GeneraAnaliticaComPrelVers is already
            // true; every other combination leaves it editable at load.
            this.TipoValorizzazioneAnalitica.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CausaleAnaliticaCommessa) && this.Entity.GeneraAnaliticaComPrelVers;

            // distinte base
            this.IdRevisioneProdottoFinito.IsReadOnly = !this.Entity.ParametriDistintaBase.GestioneRevisioni;

            // May show the aggregation warning on each load and locks QuantitaDaProdurre in that
            // case.
            this.ControlloOrdineAccorpato();
        }

        /// <summary>
        /// Virtual factory so a derived manager can supply its own operations object; it is used
        /// only by the Save path in OnBeforeAction.
        /// </summary>
        protected virtual OperazioniOrdineProduzione GetOperazioniDocumenti()
        {
            return new OperazioniOrdineProduzione();
        }
        #endregion

        #region Action
        /// <summary>
        /// Only Save is intercepted. The confirmation entity is fetched, filled with the operations
        /// allowed for the current state and shown modally. A cancel returns a message list with
        /// the cancellation text; a confirmation copies the five user choices into
        /// OpzioniDocumento.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Save")
            {
                // A fresh confirmation entity is requested on every save, so no choice from an
                // earlier save is carried over.
                mConfermaDocumentoEntity = mServerCommand.GetEntity<ConfermaDocumentoEntity>("ConfermaDocumentoOrdineProduzione");

                OperazioniOrdineProduzione operazioni = this.GetOperazioniDocumenti();
                // The allowed operations come from the virtual
                // ImpostaOperazioniDocumentiParamEntity; an order already Emesso, for example, is
                // offered without numbering.
                operazioni.FillOperazioniDocumenti(this.ImpostaOperazioniDocumentiParamEntity());
                mConfermaDocumentoEntity.SetOperazioniDocumenti(operazioni);

                // The result is the edited confirmation entity; null is treated as the user
                // backing out.
                mConfermaDocumentoEntityResult = ClientCommand.ShowModal<ConfermaDocumentoEntity>("ConfermaDocumentoOrdineProduzione", mConfermaDocumentoEntity, null);

                if (mConfermaDocumentoEntityResult == null)
                {
                   MessageList messages = new MessageList();

                    messages.Add(new MessageItem("Salvataggio Annullato", -1));

                    return messages;
                }

                // These flags are read after the save; StampaDocumento, for example, decides in
                // OnAfterAction whether the report is previewed.
                this.Entity.OpzioniDocumento.NumeraDocumento = mConfermaDocumentoEntityResult.NumeraDocumento;
                this.Entity.OpzioniDocumento.RegistraDocumento = mConfermaDocumentoEntityResult.RegistraDocumento;
                this.Entity.OpzioniDocumento.StampaDocumento = mConfermaDocumentoEntityResult.StampaDocumento;

                // Forcing the in-progress or closed state is passed through exactly as chosen in
                // the modal.
                this.Entity.OpzioniDocumento.ForzaStatoInCorso = mConfermaDocumentoEntityResult.ForzaStatoInCorso;
                this.Entity.OpzioniDocumento.ForzaStatoChiuso = mConfermaDocumentoEntityResult.ForzaStatoChiuso;
            }

            // No messages, both for every action other than Save and for a confirmed Save.
            return null;
        }

        /// <summary>
        /// After every action, ProdottoFinito, ValorizzaConsuntivoMP and PrelievoWIP are set
        /// read-only exactly when the entity is Modified. This replaces any value set earlier,
        /// including the row-count rule for PrelievoWIP.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            this.ProdottoFinito.IsReadOnly = Entity.EntityState == CardEntityState.Modified;
            this.ValorizzaConsuntivoMP.IsReadOnly = Entity.EntityState == CardEntityState.Modified;
            this.PrelievoWIP.IsReadOnly = Entity.EntityState == CardEntityState.Modified;

            if (action == "Save")
            {
                // The choice comes from the confirmation modal that was just copied into
                // OpzioniDocumento in OnBeforeAction.
                if (this.Entity.OpzioniDocumento.StampaDocumento)
                {
                    this.StampaDocumento();
                }
            }
        }

        private void StampaDocumento()
        {
            // Opens the RptFoglioLavorazione report in preview; no filter or parameter entity is
            // passed from here.
            base.ClientCommand.ShowReport("RptFoglioLavorazione", null, null, null, PrintAction.Preview);
        }
        #endregion
        #region Eventi dei controlli

        /// <summary>
        /// Dispatches header edits by property name after the base handler. The distinta lookup
        /// result and the message list are shared by several cases, and each case leaves through
        /// break.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            DistintaBaseInfo distintaBase;
            MessageList messages = new MessageList();

            switch (e.Property)
            {
                case nameof(OrdineProduzioneEntity.CausaleAnaliticaCommessa):
                    this.OnDataChanged_CausaleAnaliticaCommessa();
                    break;

                case nameof(OrdineProduzioneEntity.Commessa):
                    this.OnDataChanged_Commessa();
                    break;

                case nameof(OrdineProduzioneEntity.ProdottoFinito):
                    // Looks up the distinta revision of the new product for the header Deposito
                    // and DataRegistrazione, then lets the entity apply the whole product setup
                    // from it.
                    distintaBase = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.mServerCommand.AlbeTor, this.Entity.ProdottoFinito, this.Entity.Deposito, this.Entity.DataRegistrazione);
                    this.Entity.SetProdottofinitoCompleto(distintaBase);

                    // Impostazione Revisione
                    if (this.Entity.ParametriDistintaBase.GestioneRevisioni)
                    {
                        // The revision becomes editable only for a non-blank product that
                        // IsDistintaBase; clearing the product locks it again.
                        this.IdRevisioneProdottoFinito.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.ProdottoFinito) || !this.Entity.IsDistintaBase;
                    }
                    else
                    {
                        this.IdRevisioneProdottoFinito.IsReadOnly = true;
                    }

                    // The base unit is taken from the revision found above.
                    this.Entity.UnitaMisuraBase = distintaBase.UnitaMisura;

                    // Head movement details recorded for this document are dropped, so details
                    // entered for the previous product do not remain on the new one.
                    this.Entity.DettagliMovimentazioneTesta.RemoveAll(a => a.IdDocumento == this.Entity.IdDocumento);
                    break;

                case nameof(OrdineProduzioneEntity.IdRevisioneProdottoFinito):
                    // With an explicit revision id, unit and valuation are taken only when the
                    // lookup IsValid; the header Deposito is filled only if it is blank, so a
                    // deposito the user already chose is kept.
                    distintaBase = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.mServerCommand.AlbeTor, this.Entity.ProdottoFinito, this.Entity.IdRevisioneProdottoFinito);
                    if (distintaBase.IsValid)
                    {
                        this.Entity.UnitaMisura = distintaBase.UnitaMisura;
                        this.Entity.TipoValorizzazioneProdottoFinito = distintaBase.TipoValorizzazioneProdottoFinito;

                        if (string.IsNullOrWhiteSpace(this.Entity.Deposito))
                            this.Entity.Deposito = distintaBase.Deposito;
                    }

                    break;
                
                case nameof(OrdineProduzioneEntity.QuantitaDaProdurre):
                    // A zero quantity is replaced with 1. When the user enters 0 over an old value
                    // of 10, the rows are then rescaled by 1/10 rather than wiped.
                    if (this.Entity.QuantitaDaProdurre == decimal.Zero)
                    {
                        this.Entity.QuantitaDaProdurre = decimal.One;
                    }

                    // When the origin document was force-closed in production, a saved order may
                    // not change its quantity. The old value is restored, a warning is shown and
                    // the rescaling below is skipped.
                    if (this.Entity.EntityState == CardEntityState.Modified &&
                        this.Entity.BloccataDaChiusuraProduzioneOrigine &&
                        this.Entity.QuantitaDaProdurre != this.Entity.OldQuantitaDaProdurre)
                    {
                        messages.Add(new MessageItem($"La quantità da produrre del prodotto finito {this.Entity.ProdottoFinito} non può essere modificata perché al documento di origine è stata forzata la chiusura in produzione", -1, nameof(OrdineProduzioneEntity.QuantitaDaProdurre)));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messages);

                        this.Entity.QuantitaDaProdurre = this.Entity.OldQuantitaDaProdurre;
                        break;
                    }

                    // e.OldValue is the quantity before this edit; it is the divisor of the
                    // proportional rescale of every legami and fase row.
                    this.OnDataChanged_Quantita((decimal)e.OldValue);

                    break;

                case nameof(OrdineProduzioneEntity.PrelievoWIP):
                    // PrelievoWIP changes which legami columns are visible and whether the
                    // consuntivo valuation type can be edited.
                    this.ImpostaVisibilitaColonneLegami();

                    this.TipoValorizzazioneConsuntivoPreliovoMP.IsReadOnly = !this.Entity.PrelievoWIP || !this.Entity.ValorizzaConsuntivoMP;

                    break;

                case nameof(OrdineProduzioneEntity.ValorizzaConsuntivoMP):
                    this.TipoValorizzazioneConsuntivoPreliovoMP.IsReadOnly = !this.Entity.PrelievoWIP || !this.Entity.ValorizzaConsuntivoMP;

                    break;

                // Refreshes the causale flags that the detail rules depend on.
                case nameof(OrdineProduzioneEntity.CausaleMagazzino):
                    this.OnDataChanged_CausaleMagazzino();
                    break;

                case nameof(OrdineProduzioneEntity.Deposito):
                    // Refreshes the deposito's ubicazioni settings, which AbilitaDettagliTesta
                    // reads.
                    this.OnDataChanged_Deposito();
                    break;

                case nameof(OrdineProduzioneEntity.ClasseOrdine):
                    // Choosing a class on a new order fetches a new document number.
                    this.OnDataChanged_CodClasse();
                    break;

                case nameof(OrdineProduzioneEntity.TipoValorizzazioneProdottoFinito):
                    // The only caller that passes true, so the product unit value is fetched again
                    // for the stock-cost valuation methods.
                    this.CalcolaTotali(true);
                    break;

                case nameof(OrdineProduzioneEntity.NumeroDocumento):
                    // Numbers are checked only when a numbering object exists, numbering is not
                    // manual and the new value is not blank.
                    if (this.Entity.NumerazioneDocumentoEDI == null)
                        break;

                    if (this.Entity.NumerazioneDocumentoEDI.NumerazioneManuale || string.IsNullOrWhiteSpace(this.Entity.NumeroDocumento))
                        break;

                    // The typed value is stored as the complete number, then validated;
                    // CheckNumeroDocumento adds to messages when it is invalid.
                    this.Entity.NumerazioneDocumentoEDI.NumeroCompleto = this.Entity.NumeroDocumento;
                    this.Entity.NumerazioneDocumentoEDI.CheckNumeroDocumento(messages);

                    // On an invalid number the previous value is restored on both the entity and
                    // the numbering object, so the two stay equal.
                    if (!messages.IsEmpty)
                    {
                        messages.Add(new MessageItem("Numero documento non valido", -1, nameof(OrdineProduzioneEntity.NumeroDocumento)));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messages);
                        this.Entity.NumeroDocumento = (string)e.OldValue;
                        this.Entity.NumerazioneDocumentoEDI.NumeroCompleto = this.Entity.NumeroDocumento;
                        break;
                    }

                    // Removes the prefix and suffix to keep only the numeric part. With a prefix
                    // of 2 characters, a suffix of 1 and the 7-character value AB0042Z,
                    // Substring(2, 7 - 2 - 1) yields 0042.
                    var numeroDocumento = this.Entity.NumeroDocumento.Substring(this.Entity.NumerazioneDocumentoEDI.Prefisso.Length,
                        this.Entity.NumeroDocumento.Length -
                        this.Entity.NumerazioneDocumentoEDI.Prefisso.Length -
                        this.Entity.NumerazioneDocumentoEDI.Suffisso.Length);

                    // Reformats the numeric part and records it as a manual number.
                    this.NumeroModificato(numeroDocumento);

                    break;

                case nameof(OrdineProduzioneEntity.GeneraAnaliticaComPrelVers):
                    // Turning generation on unlocks both dependent controls and resets them to
                    // Nessuno and false; turning it off only locks MovimentoAnaliticoDettagliato
                    // and keeps the current values.
                    if (this.Entity.GeneraAnaliticaComPrelVers)
                    {
                        this.TipoValorizzazioneAnalitica.IsReadOnly = false;
                        this.Entity.TipoValorizzazioneAnalitica = Pellarex.Enum.TipoValorizzazioneAnalitica.Nessuno;
                        this.MovimentoAnaliticoDettagliato.IsReadOnly = false;
                        this.Entity.MovimentoAnaliticoDettagliato = false;
                    }
                    else
                    {
                        this.MovimentoAnaliticoDettagliato.IsReadOnly = true;
                    }

                    break;

            }
        }

        /// <summary>
        /// Handles edits inside the two grids: e.DataSlave names the collection, e.Property the
        /// edited column and e.CurrentItem the row. Legami edits mostly refresh the row from the
        /// server and recompute quantities; fasi edits refresh costs, and totals are always
        /// recomputed after a fasi edit.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // While the flag is set, grid edits are ignored entirely, base handling included.
            if (mImportaArticoli)
                return;

            base.OnDataSlaveChanged(e);

            RigaFaseOrdineProduzione rigaFase;
            MessageList messages;
            switch (e.DataSlave)
            {
                case nameof(OrdineProduzioneEntity.RigheDocumento):
                    // Re-evaluated on every legami edit, so the first inserted row locks
                    // PrelievoWIP at once.
                    this.PrelievoWIP.IsReadOnly = this.Entity.GetRigheDocumento().Count > 0;
                    RigaLegamiDocumentoOrdineProduzione rigaLegame = e.CurrentItem as RigaLegamiDocumentoOrdineProduzione;
                    switch (e.Property)
                    {
                        case nameof(RigaLegamiDocumentoOrdineProduzione.TipoFiglio):
                            // A type change reconfigures the columns for the new type and
                            // reapplies the row with no server result.
                            this.ImpostaRigaLegame(rigaLegame);
                            this.Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, null);

                            break;
                        // Only Semilavorato rows fetch the distinta data; for other types the
                        // columns are reconfigured and nothing else changes.
                        case nameof(RigaLegamiDocumentoOrdineProduzione.IdDistintaSemilavorato):
                            this.ImpostaRigaLegame(rigaLegame);

                            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                            {
                                RigaDocumentoOrdineProduzioneLegamiResult result = AlbeTorProduzione.GetRigaDocumentoOrdineProduzioneResult(this.mServerCommand.AlbeTor, this.Entity, rigaLegame);
                                this.Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, result);
                            }

                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.IdRevisioneSemilavorato):
                            this.ImpostaRigaLegame(rigaLegame);

                            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                            {
                                RigaDocumentoOrdineProduzioneLegamiResult result = AlbeTorProduzione.GetRigaDocumentoOrdineProduzioneResult(this.mServerCommand.AlbeTor, this.Entity, rigaLegame);
                                this.Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, result);
                            }

                            break;

                        // Material, semilavorato, external-work and cost rows get their data from
                        // the server; any other type, such as Nota, is reapplied with a null
                        // result.
                        case nameof(RigaLegamiDocumentoOrdineProduzione.Articolo):
                            this.ImpostaRigaLegame(rigaLegame);

                            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima ||
                                rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato ||
                                rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.LavorazioneEsterna ||
                                rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Costo)
                            {
                                RigaDocumentoOrdineProduzioneLegamiResult result = AlbeTorProduzione.GetRigaDocumentoOrdineProduzioneResult(this.mServerCommand.AlbeTor, this.Entity, rigaLegame);
                                this.Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, result);
                            }
                            else
                                this.Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, null);
                            break;

                        // A new unit drops the row's movement details, warning only when the
                        // article tracks details, ubicazioni or variants. The conversion factor is
                        // then fetched and QuantitaBase recomputed; 12 units with factor 0.5 give
                        // 6.
                        case nameof(RigaLegamiDocumentoOrdineProduzione.UnitaMisura):
                            messages = new MessageList();
                            this.Entity.CancellaDettagliMovimentazione(rigaLegame);

                            if (rigaLegame.GestitoDettagliOrUbicazioni || rigaLegame.GestitoVarianti)
                            {
                                messages.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                            }

                            FattoreConversioneResult fattoreConversioneEDI = Common.AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, rigaLegame.Articolo, rigaLegame.UnitaMisura);
                            rigaLegame.FattoreConversione = fattoreConversioneEDI.FattoreConversione;
                            rigaLegame.QuantitaBase = ProdottiBase.ArrotondaQuantita((rigaLegame.Quantita * fattoreConversioneEDI.FattoreConversione));

                            this.CalcolaTotali(false);
                            break;

                        // Delegated to the virtual OnDataSlaveChanged_Quantita, which also
                        // enforces whole quantities for matricole articles.
                        case nameof(RigaLegamiDocumentoOrdineProduzione.Quantita):
                            OnDataSlaveChanged_Quantita(e);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.QuantitaBase):
                            // An edited base quantity updates the factor instead: base 6 over
                            // quantity 12 gives 0.5. With quantity 0, the factor becomes 1 and
                            // Quantita is set equal to QuantitaBase.
                            if (rigaLegame.Quantita != 0)
                                rigaLegame.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione(rigaLegame.QuantitaBase / rigaLegame.Quantita);
                            else
                            {
                                rigaLegame.FattoreConversione = decimal.One;
                                rigaLegame.Quantita = rigaLegame.QuantitaBase;
                            }

                            // The row total is recomputed before the header totals that add it up.
                            this.Entity.CalcolaTotaleRigaLegame(rigaLegame);
                            CalcolaTotali(false);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.FattoreConversione):
                            // An edited factor keeps Quantita and recomputes QuantitaBase; 8 × 1.5
                            // gives 12.
                            rigaLegame.QuantitaBase = ProdottiBase.ArrotondaQuantita((rigaLegame.Quantita * rigaLegame.FattoreConversione));
                            CalcolaTotali(false);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.Deposito1):
                            this.OnDataSlaveChanged_Deposito1(rigaLegame);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.Deposito2):
                            // Without PrelievoWIP the Deposito1 column is hidden, so Deposito2 is
                            // the visible field and is copied into Deposito1, which then gets the
                            // full Deposito1 handling.
                            if (this.Entity.PrelievoWIP)
                                this.OnDataSlaveChanged_Deposito2(rigaLegame);
                            else
                            {
                                rigaLegame.Deposito1 = rigaLegame.Deposito2;
                                this.OnDataSlaveChanged_Deposito1(rigaLegame);
                            }

                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.Causale1):
                            this.OnDataSlaveChanged_Causale1(rigaLegame);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.Causale2):
                            this.OnDataSlaveChanged_Causale2(rigaLegame);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.ValoreUnitario):
                            // A manual unit value sets the row total directly, for example 2.5 × 4
                            // = 10.
                            rigaLegame.Totale = rigaLegame.ValoreUnitario * rigaLegame.Quantita;
                            this.CalcolaTotali(false);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.TipoValorizzazione):
                            // Material is valued on Deposito2 under PrelievoWIP and on Deposito1
                            // otherwise, matching the deposito each mode treats as the source.
                            string deposito = this.Entity.PrelievoWIP ? rigaLegame.Deposito2 : rigaLegame.Deposito1;
                            // The unit value is fetched for the row's type, article, revision and
                            // valuation method at DataRegistrazione.
                            ValoreUnitarioMaterialeResult valore = AlbeTorProduzione.GetValoreUnitarioMateriale(this.mServerCommand.AlbeTor, rigaLegame.TipoFiglio, rigaLegame.Articolo, rigaLegame.IdRevisioneSemilavorato, rigaLegame.TipoValorizzazione, deposito, this.Entity.DataRegistrazione);
                            rigaLegame.ValoreUnitario = valore.ValoreUnitario;
                            rigaLegame.Totale = rigaLegame.ValoreUnitario * rigaLegame.Quantita;
                            this.CalcolaTotali(false);
                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.CausaleScaricoMateriePrime):
                            // Without PrelievoWIP the Causale1 column is hidden, so this causale
                            // is copied into Causale1 and processed as such; under PrelievoWIP
                            // this edit triggers nothing here.
                            if (!this.Entity.PrelievoWIP)
                            {

                                rigaLegame.Causale1 = rigaLegame.CausaleScaricoMateriePrime;
                                this.OnDataSlaveChanged_Causale1(rigaLegame);
                            }

                            break;

                        case nameof(RigaLegamiDocumentoOrdineProduzione.SequenzaFase):
                            // Legami are linked to fasi by Sequenza value; if no fase has that
                            // sequence, null is passed to the entity.
                            RigaFaseOrdineProduzione righaFase = this.Entity.GetRigheFasi<RigaFaseOrdineProduzione>().Where(a => a.Sequenza == rigaLegame.SequenzaFase).FirstOrDefault();
                            this.Entity.SetRigaLegameSequenzaFase(rigaLegame, righaFase);
                            break;
                    }

                    break;
                case nameof(OrdineProduzioneEntity.RigheFasi):

                    // Every fasi edit ends in a totals recompute, whichever property changed.
                    rigaFase = e.CurrentItem as RigaFaseOrdineProduzione;
                    messages = new MessageList();
                    switch (e.Property)
                    {
                        case nameof(RigaFaseOrdineProduzione.TipoRiga):
                            this.ImpostaRigaFase(rigaFase);
                            break;

                        case nameof(RigaFaseOrdineProduzione.CodiceFase):
                            //Controllo Base di svuotare la riga delle fasi se codice fase è vuoto
                            if (string.IsNullOrWhiteSpace(rigaFase.CodiceFase))
                                this.PulisciRigaFase(rigaFase);

                            if (e.Property == nameof(RigaFaseOrdineProduzione.CodiceFase))
                            {
                                // A blank code has already been cleared to type Nessuno, so it
                                // still takes the lookup path with Nessuno and an empty code.
                                if (rigaFase.TipoRiga == TipoFaseProduzione.Nessuno ||
                                rigaFase.TipoRiga == TipoFaseProduzione.Interna ||
                                rigaFase.TipoRiga == TipoFaseProduzione.Esterna ||
                                rigaFase.TipoRiga == TipoFaseProduzione.Controllo)
                                {
                                    RigaFaseDistintaBaseResult result = AlbeTorProduzione.GetRigaFaseOrdineProduzioneResult(this.mServerCommand.AlbeTor, rigaFase.TipoRiga, rigaFase.CodiceFase);
                                    this.Entity.SetRigaFasiDocumentoOrdineProduzione(rigaFase, result);
                                    // Column editability is reapplied after the entity has filled
                                    // the row from the lookup result.
                                    this.ImpostaRigaFase(rigaFase);
                                }
                            }
                            break;

                        case nameof(RigaFaseOrdineProduzione.CentroLavoro):
                            // The centro's data is looked up with the row's CostiOrari and applied
                            // to the internal fase, and the same is done for the machine and
                            // personnel edits below.
                            var centroLavoro = AlbeTorTabelle.GetCentroLavoroResult(this.mServerCommand.AlbeTor, rigaFase.CentroLavoro, rigaFase.CostiOrari);
                            this.Entity.SetCentroLavoroFasiInterne(rigaFase, centroLavoro);
                            break;

                        case nameof(RigaFaseOrdineProduzione.Macchina):
                            var macchina = AlbeTorTabelle.GetMacchinario(this.mServerCommand.AlbeTor, rigaFase.Macchina, rigaFase.CostiOrari);
                            this.Entity.SetMacchinarioFasiInterne(rigaFase, macchina);
                            break;

                        case nameof(RigaFaseOrdineProduzione.Personale):
                            var personale = AlbeTorAnagrafica.GetPersonale(this.mServerCommand.AlbeTor, rigaFase.Personale, rigaFase.CostiOrari);
                            this.Entity.SetPersonaleFasiInterne(rigaFase, personale);
                            break;

                        case nameof(RigaFaseOrdineProduzione.TempoManodoperaPreventivo):
                            // Times are stored as integers; the previous time is passed so the
                            // entity can recompute the manodopera cost from the change.
                            this.Entity.SetCostoManodopera(rigaFase, (int)e.OldValue);
                            break;

                        case nameof(RigaFaseOrdineProduzione.TempoLavorazionePreventivo):
                            // Same as above for the lavorazione time and cost.
                            this.Entity.SetCostoLavorazione(rigaFase, (int)e.OldValue);
                            break;

                    }

                    this.CalcolaTotali(false);

                    break;
            }
        }

        /// <summary>
        /// Decides whether each action is enabled. rigaLegame is null when the legami grid has no
        /// current row, and the row-based checks test for that; actions not listed here go to the
        /// base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione;

            switch (action)
            {
                //TOP
                case "EsplosioneDistintaBase":
                    // Explosion needs an order being edited whose product has a distinta.
                    return this.AbilitaEsplosioneDistintaBase();

                case "ApriDistintaBase":
                    return this.Entity.IsDistintaBase;

                case "CMDistintaBase": // Context menu "Apri distinta base" del legame
                    // Needs a current row with an article and a non-zero IdDistintaSemilavorato.
                    return rigaLegame != null && !string.IsNullOrWhiteSpace(rigaLegame.Articolo) && rigaLegame.IdDistintaSemilavorato != 0;

                case "CMDettagliMovimentazioneTesta":
                    return this.AbilitaDettagliTesta();

                //Prelievo
                case "PrelievoMateriale":
                    // Withdrawals require a saved and unmodified order that is not closed and that
                    // uses PrelievoWIP.
                    return this.Entity.EntityState == CardEntityState.None && this.Entity.StatoOrdine != StatoChiusuraDocumento.Chiuso && this.Entity.PrelievoWIP;

                //Versamento
                case "VersamentoProdottoFinito":
                    // Same as the withdrawal, without the PrelievoWIP requirement.
                    return this.Entity.EntityState == CardEntityState.None && this.Entity.StatoOrdine != StatoChiusuraDocumento.Chiuso;

                //Avanzamento
                case "AvanzamentoMultiploFasi":
                    // Also needs at least one fase row.
                    return this.Entity.EntityState == CardEntityState.None && this.Entity.StatoOrdine != StatoChiusuraDocumento.Chiuso && this.Entity.RigheFasi.Count > 0;

                //Controllo Avanzamento Produzione
                case "ControlloAvanzamentoProduzione":
                    return this.Entity.EntityState == CardEntityState.None;

                case "SKEsplosioneDistintaBase": //Esplosione kit (SI)
                    // The kit explosion is available only while the order is being edited and a
                    // product is set.
                    return this.Entity.EntityState != CardEntityState.None && !string.IsNullOrWhiteSpace(this.Entity.ProdottoFinito);

                #region "RIGHE LEGAL DI PRODUZIONE"
                case "CMOrdineSemilavorato": //Apri ordine collegato
                    // Only rows already linked to a child order can open it.
                    return rigaLegame != null && rigaLegame.IdDocFiglio != 0;

                case "AssociaOrdineProduzioneImpegni":
                    return this.Entity.EntityState != CardEntityState.None && !string.IsNullOrWhiteSpace(this.Entity.ProdottoFinito);

                case "CMInfoArticolo":
                    // Enabled only for Semilavorato, MateriaPrima or Cliente rows, and never when
                    // the grid is empty or has no current row.
                    if (Entity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Count() == 0 || rigaLegame == null)
                    {
                        return false;
                    }
                    else if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato ||
                             rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima ||
                             rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Cliente)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                #endregion

                default:
                    // Every action not handled above keeps the base decision.
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Runs the base action first, then the order-specific ones. Context-menu cases read the
        /// current legami row captured at the start.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaLegamiDocumentoOrdineProduzione rigaLegame = this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione;
            
            switch (action)
            {
                #region "TOP"
                case "EsplosioneDistintaBase":
                    this.EsplosioneDistintaBase();
                    break;
                
                case "CMDettagliMovimentazioneTesta":
                    this.VisualizzaDettagliTesta();
                    break;
                
                    #endregion
                #region "MENU GESTIONE"
                case "PrelievoMateriale":
                    this.PrelievoMateriale();
                    break;

                case "VersamentoProdottoFinito":
                    this.VersamentoProdottoFinito();
                    break;

                case "AvanzamentoMultiploFasi":
                    this.AvanzamentoMultiploFasi();
                    break;

                case "ControlloAvanzamentoProduzione":
                    this.ControlloAvanzamentoProduzione();
                    break;

                case "SKEsplosioneDistintaBase": //Esplosione Kit (SI)
                    // The kit explosion works on a head row that the entity builds from the header
                    // product.
                    RigaLegamiDocumentoOrdineProduzione rigaTesta = this.Entity.PreparaRigaLegameTesta();
                    this.EsplosioneDistintaBaseSK(rigaTesta);
                    break;
                #endregion
                #region "RIGHE LEGAL DI PRODUZIONE"

                case "AssociaOrdineProduzioneImpegni":
                    this.ApriAssociazioneImpegni();
                    break;

                case "ApriDistintaBase": // Context menu "Apri distinta base" della testata
                    // The header opens the distinta through the product and its revision; the
                    // legame version below opens it directly by id.
                    this.ApriDistintaBase(TipoDistintaBase.Prodotto, Entity.ProdottoFinito, Entity.IdRevisioneProdottoFinito);
                    break;

                case "CMDistintaBase": // Context menu "Apri distinta base" del legame
                    this.ApriDistintaBase(TipoDistintaBase.Prodotto, rigaLegame.IdDistintaSemilavorato);
                    break;

                case "CMInserisciNoteProdotto":
                    // Notes configured for the row's article are inserted at the row's position
                    // when the lookup returns any.
                    List<Nota> note = Common.AlbeTorCommon.GetNotaArray(this.mServerCommand.AlbeTor, TipoNote.DistintaBaseProduzione, this.Entity.TipoDocumento, rigaLegame.Articolo);
                    if (note != null)
                        this.Entity.InserisciNote(note, rigaLegame.NumeroRiga, rigaLegame.IdRiga);
                    break;

                case "CMCruscottoArticoliPF":
                    // Both date arguments are DataRegistrazione; the entity decides which
                    // calculation date results.
                    this.ApriCruscottoArticoli(this.Entity.ProdottoFinito, this.Entity.Deposito, this.Entity.DeterminaDataCalcolo(this.Entity.DataRegistrazione, this.Entity.DataRegistrazione));
                    break;

                case "CMCruscottoArticoli":
                    this.ApriCruscottoArticoli(rigaLegame.Articolo, rigaLegame.Deposito1, this.Entity.DeterminaDataCalcolo(this.Entity.DataRegistrazione, this.Entity.DataRegistrazione));
                    break;

                case "CMArticoliEquivalenti":
                    ArticoliEquivalentiParamEntity articoliEquivalentiParams = new ArticoliEquivalentiParamEntity();

                    articoliEquivalentiParams.Articolo = rigaLegame.Articolo;
                    articoliEquivalentiParams.Deposito = rigaLegame.Deposito1;
                    articoliEquivalentiParams.UnitaMisuraBase = rigaLegame.UnitaMisuraBase;

                    // Availability is computed at DataDocumento when it is set, otherwise at
                    // DataRegistrazione.
                    if (!DBHelper.IsNullDate(this.Entity.DataDocumento))
                    {
                        articoliEquivalentiParams.DataCalcoloDisponibile = this.Entity.DataDocumento;
                    }
                    else
                    {
                        articoliEquivalentiParams.DataCalcoloDisponibile = this.Entity.DataRegistrazione;
                    }

                    // The modal returns the code of the chosen equivalent, or null when none was
                    // picked and the row stays unchanged.
                    string articoloEquivalente = this.ClientCommand.ShowModal<string>("ArticoliEquivalenti", null, null, articoliEquivalentiParams);
                    
                    if (articoloEquivalente != null)
                    {
                        rigaLegame.Articolo = articoloEquivalente;
                    }
                    break;

                case "CMClientiArticolo":
                    this.ClientCommand.ShowActiveCard("ProdottiClienti", rigaLegame.Articolo);
                    break;

                case "CMFornitoriArticolo":
                    this.ClientCommand.ShowActiveCard("ProdottiFornitori", rigaLegame.Articolo);
                    break;

                #endregion
                #region "RIGHE LEGAL DI AVA"
                case "CMOrdineSemilavorato": // Apri Ordine Collegato al Semilavorato"
                     // Opens the child order whose id was recorded on the legame row.
                     this.ClientCommand.ShowCard("OrdineProduzione", rigaLegame.IdDocFiglio);
                    break;

                #endregion

            }
        }

        #region "Metodi degli eventi OnAllowAction/OnAction"

        /// <summary>
        /// Builds what the confirmation modal may offer. Numbering and registration start as true;
        /// an order already Emesso cannot be numbered again, so NumeraDocumento becomes false. The
        /// forced-state flags come straight from the entity.
        /// </summary>
        protected virtual OperazioniOrdineProduzioneParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniOrdineProduzioneParamEntity param = new OperazioniOrdineProduzioneParamEntity();

            param.DocumentoEmesso = this.Entity.Emesso;
            param.DocumentoRegistrato = this.Entity.Registrato;

            param.NumeraDocumento = true;
            param.RegistraDocumento = true;

            if (this.Entity.Emesso)
                param.NumeraDocumento = false;

            param.ForzaStatoInCorso = this.Entity.ForzaInCorso;
            param.ForzaStatoChiuso = this.Entity.ForzaChiusura;

            return param;
        }

        /// <summary>
        /// Explodes the kit for the given row. The valuation enum is converted by numeric value
        /// into the report enum, so the two must share values. A null result imports nothing;
        /// otherwise the rows are appended to the existing ones.
        /// </summary>
        protected virtual void EsplosioneDistintaBaseSK(RigaLegamiDocumentoOrdineProduzione riga)
        {
            EsplosioneDistintaBaseEntityDataInfoProduzione result = AlbeTorProduzione.GetEsplosioneDistintaBase(this.mServerCommand.AlbeTor, this.Entity, riga, (TipoValorizzazioneProdottoFinitoSemilavoratiReport)(short)(int)Entity.TipoValorizzazioneProdottoFinito);
            if (result != null)
                this.ImportaRigheDaFileAsync(result.RigheDocumentoResult.Cast<RigaDocumentoOrdineProduzioneLegamiResult>().ToList(), result.RigheFaseDocumentoResult.Cast<RigaFaseDistintaBaseResult>().ToList(), TipoImportazione.EsplosioneDistintaBase);
        }

        /// <summary>
        /// Compares the count of head evasion details with the count of head movement details. With
        /// 3 evasion details and 1 movement detail, for example, and DisattivaSostituzioneDettagli
        /// off, the quantity is locked and the warning shown; equal counts, or the switch on,
        /// unlock it.
        /// </summary>
        protected virtual void ControlloOrdineAccorpato()
        {
            // Se sono nella condizione per cui ho impostato un accorpamento, il sistema blocca la modifica della qta da produrre, così da non perdere il legame con il documento di origine
            if (Entity.DettaglioEvasioneTesta.Count() != Entity.DettagliMovimentazioneTesta.Count() && !Entity.DisattivaSostituzioneDettagli)
            {
                QuantitaDaProdurre.IsReadOnly = true;
                MessageList messaggio = new MessageList();

                messaggio.Add(new MessageItem("La Quantità da Produrre non è modificabile in quanto l'Ordine è stato generato da un accorpamento. L'accorpamento può essere stato impostato manualmente in Elaborazione MRP oppure dovuto da logica di approvvigionamento oppure da lotti di produzione.", -1, MessageType.Warning));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messaggio);

            }
            else
            {
                QuantitaDaProdurre.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Fetches the MonitorArticoli entity for the article, deposito and date given, and shows
        /// it as a data view.
        /// </summary>
        protected virtual void ApriCruscottoArticoli(string articolo, string deposito, DateTime dataCalcolo)
        {
            CruscottoArticoliParamEntity paramEntity = new CruscottoArticoliParamEntity();
            paramEntity.Articolo = articolo;
            paramEntity.Deposito = deposito;
            paramEntity.DataCalcolo = dataCalcolo;

            // Prendo il monitor dei depositi
            CruscottoArticoliEntity cruscottoEntity = this.mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", paramEntity);

            this.ClientCommand.ShowDataView("MonitorArticoli", cruscottoEntity);
        }

        /// <summary>
        /// Sets the fase columns for the row's type; the descriptors are shared by the grid, so
        /// this runs on every row change. Interna and Controllo unlock centro, machine, personnel
        /// and preventivo values; Esterna unlocks only unit, quantity and unit cost. A type not in
        /// this switch leaves the flags as they were.
        /// </summary>
        private void ImpostaRigaFase(RigaFaseOrdineProduzione rigaFase)
        {
            switch (rigaFase.TipoRiga)
            {
                case TipoFaseProduzione.Nessuno:
                    this.RigheFasi_UnitaMisura.IsReadOnly = true;
                    this.RigheFasi_Quantita.IsReadOnly = true;
                    this.RigheFasi_CostoUnitario.IsReadOnly = true;
                    this.RigheFasi_CentriDiLavoro.IsReadOnly = true;
                    this.RigheFasi_Macchina.IsReadOnly = true;
                    this.RigheFasi_Personale.IsReadOnly = true;
                    this.RigheFasi_TempoManodoperaPreventivo.IsReadOnly = true;
                    this.RigheFasi_TempoManodoperaConsuntivo.IsReadOnly = true;
                    this.RigheFasi_TempoLavorazionePreventivo.IsReadOnly = true;
                    this.RigheFasi_TempoLavorazioneConsuntivo.IsReadOnly = true;
                    this.RigheFasi_CostoManodoperaPreventivo.IsReadOnly = true;
                    this.RigheFasi_CostoManodoperaConsuntivo.IsReadOnly = true;
                    this.RigheFasi_CostoLavorazionePreventivo.IsReadOnly = true;
                    this.RigheFasi_CostoLavorazioneConsuntivo.IsReadOnly = true;
                    this.RigheFasi_RelazioneFasi.IsReadOnly = true;

                    break;
                case TipoFaseProduzione.Interna:
                case TipoFaseProduzione.Controllo:
                    this.RigheFasi_UnitaMisura.IsReadOnly = true;
                    this.RigheFasi_Quantita.IsReadOnly = true;
                    this.RigheFasi_CostoUnitario.IsReadOnly = true;
                    this.RigheFasi_CentriDiLavoro.IsReadOnly = false;
                    this.RigheFasi_Macchina.IsReadOnly = false;
                    this.RigheFasi_Personale.IsReadOnly = false;
                    this.RigheFasi_TempoManodoperaPreventivo.IsReadOnly = false;
                    this.RigheFasi_TempoManodoperaConsuntivo.IsReadOnly = true;
                    this.RigheFasi_TempoLavorazionePreventivo.IsReadOnly = false;
                    this.RigheFasi_TempoLavorazioneConsuntivo.IsReadOnly = true;
                    this.RigheFasi_CostoManodoperaPreventivo.IsReadOnly = false;
                    this.RigheFasi_CostoManodoperaConsuntivo.IsReadOnly = true;
                    this.RigheFasi_CostoLavorazionePreventivo.IsReadOnly = false;
                    this.RigheFasi_CostoLavorazioneConsuntivo.IsReadOnly = true;
                    this.RigheFasi_RelazioneFasi.IsReadOnly = false;

                    break;

                case TipoFaseProduzione.Esterna:
                    this.RigheFasi_UnitaMisura.IsReadOnly = false;
                    this.RigheFasi_Quantita.IsReadOnly = false;
                    this.RigheFasi_CostoUnitario.IsReadOnly = false;
                    this.RigheFasi_CentriDiLavoro.IsReadOnly = true;
                    this.RigheFasi_Macchina.IsReadOnly = true;
                    this.RigheFasi_Personale.IsReadOnly = true;
                    this.RigheFasi_TempoManodoperaPreventivo.IsReadOnly = true;
                    this.RigheFasi_TempoManodoperaConsuntivo.IsReadOnly = true;
                    this.RigheFasi_TempoLavorazionePreventivo.IsReadOnly = true;
                    this.RigheFasi_TempoLavorazioneConsuntivo.IsReadOnly = true;
                    this.RigheFasi_CostoManodoperaPreventivo.IsReadOnly = true;
                    this.RigheFasi_CostoManodoperaConsuntivo.IsReadOnly = true;
                    this.RigheFasi_CostoLavorazionePreventivo.IsReadOnly = true;
                    this.RigheFasi_CostoLavorazioneConsuntivo.IsReadOnly = true;
                    this.RigheFasi_RelazioneFasi.IsReadOnly = false;
                    break;
            }
        }

        /// <summary>
        /// Resets a fase row to type Nessuno with empty resources and zero costs, times and
        /// relation. The quantities go back to 1, not 0, matching the neutral value used elsewhere
        /// for quantities.
        /// </summary>
        private void PulisciRigaFase(RigaFaseOrdineProduzione rigaFase)
        {
            rigaFase.TipoRiga = TipoFaseProduzione.Nessuno;
            rigaFase.CostoLavorazionePreventivo = decimal.Zero;
            rigaFase.CostoLavorazioneConsuntivo = decimal.Zero;
            rigaFase.CostoManodoperaPreventivo = decimal.Zero;
            rigaFase.CostoManodoperaConsuntivo = decimal.Zero;
            rigaFase.CostoUnitario = decimal.Zero;
            rigaFase.DeltaFase = 0;
            rigaFase.Macchina = "";
            rigaFase.Personale = "";
            rigaFase.CentroLavoro = "";
            rigaFase.UnitaMisura = "";
            rigaFase.QuantitaDaLavorare = decimal.One;
            rigaFase.QuantitaLavorata = decimal.One;
            rigaFase.RelazioneFasi = 0;
            rigaFase.TempoLavorazionePreventivo = 0;
            rigaFase.TempoLavorazioneConsuntivo = 0;
            rigaFase.TempoManodoperaPreventivo = 0;
            rigaFase.TempoManodoperaConsuntivo = 0;
        }

        private void OnDataChanged_Quantita(decimal oldValue)
        {
            this.RicalcolaRigheDistintaBase(oldValue);
        }

        /// <summary>
        /// Rescales every row by the ratio of the new quantity to the old one. The assignments run
        /// inside RunWithoutNotification, so the per-row change handlers do not fire for them, and
        /// totals are recomputed once at the end.
        /// </summary>
        private void RicalcolaRigheDistintaBase(decimal oldValue)
        {
            base.RunWithoutNotification(() =>
            {
                // An old value of 0 is treated as 1, so the division below never fails.
                oldValue = oldValue != decimal.Zero ? oldValue : decimal.One;
                // From 10 to 25 the coefficient is 2.5, so a row of 4 becomes 10.
                decimal coefficiente = this.Entity.QuantitaDaProdurre / oldValue;

                foreach (RigaLegamiDocumentoOrdineProduzione riga in this.Entity.RigheDocumento)
                {
                    // Quantita is scaled without rounding, while QuantitaBase is rounded after the
                    // factor is applied.
                    riga.Quantita = riga.Quantita * coefficiente;
                    riga.QuantitaBase = ProdottiBase.ArrotondaQuantita((riga.Quantita * riga.FattoreConversione));
                    this.Entity.CalcolaTotaleRigaLegame(riga);
                }

                // Controllo fasi keep their quantities, times and costs.
                foreach (RigaFaseOrdineProduzione riga in this.Entity.RigheFasi.Where(a => a.TipoRiga != TipoFaseProduzione.Controllo))
                {
                    riga.QuantitaDaLavorare = riga.QuantitaDaLavorare * coefficiente;
                    // Times are integers: Convert.ToInt32 rounds the decimal to the nearest
                    // integer, with halves going to the even one, so 2.5 × 3 = 7.5 gives 8 and 2.5
                    // × 5 = 12.5 gives 12.
                    riga.TempoManodoperaPreventivo = Convert.ToInt32(coefficiente * riga.TempoManodoperaPreventivo);
                    riga.TempoLavorazionePreventivo = Convert.ToInt32(coefficiente * riga.TempoLavorazionePreventivo);
                    riga.CostoManodoperaPreventivo = coefficiente * riga.CostoManodoperaPreventivo;
                    riga.CostoLavorazionePreventivo = coefficiente * riga.CostoLavorazionePreventivo;
                    // The state is recomputed from progress: with 10 to work and 4 worked it is
                    // Avviata, with 0 worked NonIniziata, and with 10 or more worked it stays
                    // Chiusa.
                    riga.StatoFase = StatoFaseProduzione.Chiusa;

                    if (riga.QuantitaLavorata > decimal.Zero && riga.QuantitaLavorata < riga.QuantitaDaLavorare)
                    {
                        riga.StatoFase = StatoFaseProduzione.Avviata;
                    }
                    if (riga.QuantitaLavorata == decimal.Zero)
                    {
                        riga.StatoFase = StatoFaseProduzione.NonIniziata;
                    }
                }

                this.CalcolaTotali(false);
            });
        }

        /// <summary>
        /// Flags are refreshed only for a non-blank causale that the server finds valid; otherwise
        /// the previous flags stay.
        /// </summary>
        private void OnDataChanged_CausaleMagazzino()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino))
            {
                CausaliMagazzino result = Common.AlbeTorCommon.GetCausaliMagazzino(this.mServerCommand.AlbeTor, this.Entity.CausaleMagazzino);
                if (result.IsValid)
                {
                    this.Entity.CausaleMagazzino_FlagQtaDisponibile = result.FlagQtaDisponibile;
                    this.Entity.CausaleMagazzino_MovimentoDaDepositoADeposito = result.MovimentoDaDepositoADeposito;
                }
            }
        }

        /// <summary>
        /// Same rule for the deposito: the ubicazioni settings change only when a valid deposito is
        /// found.
        /// </summary>
        private void OnDataChanged_Deposito()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.Deposito))
            {
                Deposito result = Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, this.Entity.Deposito);
                if (result.IsValid)
                {
                    this.Entity.Deposito_GestisceUbicazioni = result.GestisceUbicazioni;
                    this.Entity.Deposito_NumeroCoordinate = result.NumeroCoordinate;
                    this.Entity.Deposito_UbicazioniFacoltative = result.UbicazioniFacoltative;
                }
            }
        }

        /// <summary>
        /// A set causale applies its defaults, then the commessa is kept only if its riparto fits:
        /// Entrambi always fits, Costi needs a Costo causale and Ricavi a Ricavo causale. A Ricavi
        /// commessa under a Costo causale, for example, is cleared. A blank causale clears
        /// commessa, sottocommessa and every analitica option.
        /// </summary>
        private void OnDataChanged_CausaleAnaliticaCommessa()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.CausaleAnaliticaCommessa))
            {
                CausaleMovimentoAnalitico causaleMovimentoAnalitico = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.mServerCommand.AlbeTor, this.Entity.CausaleAnaliticaCommessa);
                this.Entity.SetDefaultCausaleAnalitica(causaleMovimentoAnalitico);

                // Se il riparto della commessa non è compatibile con quello della causale analitica svuoto le commesse/sottocommesse
                if (!(this.Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Entrambi || (this.Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo) ||
                     (this.Entity.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo)))
                {
                    this.Entity.Commessa = string.Empty;
                    this.Entity.SottoCommessa = string.Empty;
                }
            }
            else
            {
                this.Entity.Commessa = string.Empty;
                this.Entity.SottoCommessa = string.Empty;
                this.Entity.GeneraAnaliticaComPrelVers = false;
                this.Entity.MovimentoAnaliticoDettagliato = false;
                this.Entity.TipoValorizzazioneAnalitica = Pellarex.Enum.TipoValorizzazioneAnalitica.Nessuno;
            }

            // Locks are recomputed from the values just written, so a cleared commessa also locks
            // Sottocommessa.
            this.Commessa.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CausaleAnaliticaCommessa);
            this.Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.Commessa);

            this.GeneraAnaliticaComPrelVers.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CausaleAnaliticaCommessa);
            this.MovimentoAnaliticoDettagliato.IsReadOnly = this.GeneraAnaliticaComPrelVers.IsReadOnly;
            this.TipoValorizzazioneAnalitica.IsReadOnly = this.GeneraAnaliticaComPrelVers.IsReadOnly;
        }

        /// <summary>
        /// A valid commessa brings its default sottocommessa, or empties it, and records its
        /// riparto for the compatibility check done when the causale changes.
        /// </summary>
        private void OnDataChanged_Commessa()
        {
            this.Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.Commessa);

            if (!string.IsNullOrWhiteSpace(this.Entity.Commessa))
            {
                Commessa commessa = AlbeTorAnalitica.GetCommessa(this.mServerCommand.AlbeTor, this.Entity.Commessa);
                if (commessa.IsValid)
                {
                    if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                        this.Entity.SottoCommessa = commessa.SottoCommessaDefault;
                    else
                        this.Entity.SottoCommessa = string.Empty;

                    this.Entity.TipoRipartoCommessa = commessa.TipoRiparto;
                }
            }
            else
            {
                this.Entity.SottoCommessa = string.Empty;
            }
        }

        /// <summary>
        /// Only a new order with a class gets a number from this path, so saved orders keep theirs.
        /// </summary>
        private void OnDataChanged_CodClasse()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.ClasseOrdine) && this.Entity.EntityState == CardEntityState.Added)
                this.Entity.NumeroDocumento = this.GetNumeroDocumento();
        }

        /// <summary>
        /// Edits on a row without an article are ignored. A matricole article accepts only whole
        /// quantities: 2.5 % 1 is 0.5, so the old value is restored with an error. Base quantity,
        /// row total and totals are then recomputed, after any restore.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Quantita(DataSlaveChangedEventArgs e)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = (RigaLegamiDocumentoOrdineProduzione)e.CurrentItem;

            if (!string.IsNullOrWhiteSpace(rigaLegame.Articolo))
            {
                if (rigaLegame.GestitoMatricole && rigaLegame.Quantita % decimal.One != decimal.Zero)
                {
                    MessageList messages = new MessageList();
                    messages.Add(new MessageItem("L'articolo è gestito a matricole, pertanto sono ammesse solo quantità intere", 
                                                   -1,
                                                    nameof(rigaLegame.Quantita),
                                                    MessageType.Error));

                    this.ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a matricole: ", -1), messages);
                    rigaLegame.Quantita = (decimal)e.OldValue;
                }

                rigaLegame.QuantitaBase = ProdottiBase.ArrotondaQuantita((rigaLegame.Quantita * rigaLegame.FattoreConversione));
                this.Entity.CalcolaTotaleRigaLegame(rigaLegame);
                this.CalcolaTotali(false);
            }
        }

        /// <summary>
        /// A blank deposito does nothing. Otherwise the row's details are dropped, with a warning
        /// for tracked articles. Without PrelievoWIP this is the valuation deposito, so the unit
        /// value is fetched with it; under PrelievoWIP only the deposito's data is applied.
        /// </summary>
        private void OnDataSlaveChanged_Deposito1(RigaLegamiDocumentoOrdineProduzione rigaLegame)
        {
            if (!string.IsNullOrWhiteSpace(rigaLegame.Deposito1))
            {
                MessageList messages = new MessageList();
                this.Entity.CancellaDettagliMovimentazione(rigaLegame);
                if (rigaLegame.GestitoDettagliOrUbicazioni || rigaLegame.GestitoVarianti)
                {
                    messages.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                }

                if (!this.Entity.PrelievoWIP)
                {
                    ValorizzazioneMaterialeDepositoResult valorizzazione = AlbeTorProduzione.GetValorizzazioneMaterialeDeposito(this.mServerCommand.AlbeTor, rigaLegame.Deposito1, rigaLegame.TipoFiglio, rigaLegame.Articolo, rigaLegame.IdRevisioneSemilavorato, rigaLegame.TipoValorizzazione, this.Entity.DataRegistrazione);
                    Deposito deposito = valorizzazione.Deposito;
                    this.Entity.SetDeposito1(rigaLegame, deposito);
                    rigaLegame.ValoreUnitario = valorizzazione.ValoreUnitarioMateriale;
                    this.Entity.CalcolaTotaleRigaLegame(rigaLegame);
                    // The entity totals are computed with no unit-value result before the
                    // manager's own CalcolaTotali runs.
                    this.Entity.CalcolaTotali(null);
                    CalcolaTotali(false);
                }
                else
                {
                    Deposito deposito = Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, rigaLegame.Deposito1);
                    this.Entity.SetDeposito1(rigaLegame, deposito);
                }
            }
        }

        /// <summary>
        /// Mirror of the Deposito1 handling: under PrelievoWIP, Deposito2 is the one that values
        /// the material.
        /// </summary>
        private void OnDataSlaveChanged_Deposito2(RigaLegamiDocumentoOrdineProduzione rigaLegame)
        {
            if (!string.IsNullOrWhiteSpace(rigaLegame.Deposito2))
            {
                MessageList messages = new MessageList();
                this.Entity.CancellaDettagliMovimentazione(rigaLegame);
                if (rigaLegame.GestitoDettagliOrUbicazioni || rigaLegame.GestitoVarianti)
                {
                    messages.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                }

                if (this.Entity.PrelievoWIP)
                {
                    ValorizzazioneMaterialeDepositoResult valorizzazione = AlbeTorProduzione.GetValorizzazioneMaterialeDeposito(this.mServerCommand.AlbeTor, rigaLegame.Deposito2, rigaLegame.TipoFiglio, rigaLegame.Articolo, rigaLegame.IdRevisioneSemilavorato, rigaLegame.TipoValorizzazione, this.Entity.DataRegistrazione);
                    Deposito deposito = valorizzazione.Deposito;
                    this.Entity.SetDeposito2(rigaLegame, deposito);
                    rigaLegame.ValoreUnitario = valorizzazione.ValoreUnitarioMateriale;
                    this.Entity.CalcolaTotaleRigaLegame(rigaLegame);
                    this.Entity.CalcolaTotali(null);
                }
                else
                {
                    Deposito deposito = Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, rigaLegame.Deposito2);
                    this.Entity.SetDeposito2(rigaLegame, deposito);
                }
            }
        }

        /// <summary>
        /// A non-blank Causale1 drops the row's details, then the causale result valid at
        /// DataRegistrazione is applied to the row's deposito settings.
        /// </summary>
        private void OnDataSlaveChanged_Causale1(RigaLegamiDocumentoOrdineProduzione rigaLegame)
        {
            if (!string.IsNullOrWhiteSpace(rigaLegame.Causale1))
            {
                MessageList messages = new MessageList();
                this.Entity.CancellaDettagliMovimentazione(rigaLegame);
                if (rigaLegame.GestitoDettagliOrUbicazioni || rigaLegame.GestitoVarianti)
                {
                    messages.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                }

                CausaleMagazzinoResult causaleMagazzino = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(this.mServerCommand.AlbeTor, rigaLegame.Causale1, this.Entity.DataRegistrazione, false);
                this.Entity.SetCausale1DepositoRiga(rigaLegame, causaleMagazzino);
            }
        }

        /// <summary>
        /// Causale2 follows the same steps but uses the plain causale record, without the date.
        /// </summary>
        private void OnDataSlaveChanged_Causale2(RigaLegamiDocumentoOrdineProduzione rigaLegame)
        {
            if (!string.IsNullOrWhiteSpace(rigaLegame.Causale2))
            {
                MessageList messages = new MessageList();
                this.Entity.CancellaDettagliMovimentazione(rigaLegame);
                if (rigaLegame.GestitoDettagliOrUbicazioni || rigaLegame.GestitoVarianti)
                {
                    messages.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                }

                CausaliMagazzino causaleMagazzino = Common.AlbeTorCommon.GetCausaliMagazzino(this.mServerCommand.AlbeTor, rigaLegame.Causale2);
                this.Entity.SetCausale2Magazzino(rigaLegame, causaleMagazzino);
            }
        }

        /// <summary>
        /// Fetches the numbering for the document type, date, family, register and numbering code,
        /// stores it on the entity and returns the complete number.
        /// </summary>
        protected string GetNumeroDocumento()
        {
            NumerazioneDocumento numerazioneEDI = Common.AlbeTorCommon.GetNumerazioneDocumento(this.mServerCommand.AlbeTor, this.Entity.TipoDocumento, this.Entity.DataRegistrazione, this.Entity.TipoFamiglia, this.Entity.TipoRegistro, this.Entity.CodiceNumerazione);
            this.Entity.SetNumerazioneDocumento(numerazioneEDI, true, false);

            return numerazioneEDI.NumeroCompleto;
        }

        /// <summary>
        /// Configures the shared legami columns for the row's TipoFiglio. The hidden lists of
        /// provenance and valuation are cleared first; the movement-type list is only added to or
        /// removed from. Types without a case, and Costo for most columns, keep whatever the
        /// previous call set.
        /// </summary>
        protected void ImpostaRigaLegame(RigaLegamiDocumentoOrdineProduzione rigaLegame)
        {
            this.RigheLegami_TipoProvenienza.HiddenValues.Clear();
            this.RigheLegami_TipoValorizzazione.HiddenValues.Clear();
            switch (rigaLegame.TipoFiglio)
            {
                // Semilavorato rows may use every valuation method and both movement types and
                // pick from the semilavorato view.
                case TipoRigaLegameDistintaBase.Semilavorato:
                    //testata
                    this.RigheLegami_CodiceElemento.IsReadOnly = false;
                    this.RigheLegami_CodiceElemento.ViewName = "AnagraficaSemilavorati3";
                    //riga
                    this.RigheLegami_TipoValorizzazione.IsReadOnly = false;
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoFasi);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoDistinta);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoArticolo);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoUltimoAcquisto);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoUltimoMovimento);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoUltimaVendita);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoMateriali);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Remove((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoLavorazioni);
                    this.RigheLegami_TipoProvenienza.IsReadOnly = false;
                    this.RigheLegami_TipoProvenienza.HiddenValues.Clear();
                    this.RigheLegami_TipoMovimentazione.HiddenValues.Remove((short)TipoMovimentazioneSemilavorati.Carico);
                    this.RigheLegami_TipoMovimentazione.HiddenValues.Remove((short)TipoMovimentazioneSemilavorati.Scarico);
                    this.RigheLegami_TipoQuantita.IsReadOnly = false;
                    break;

                // Materials and external work hide the methods that only make sense for items with
                // a distinta, hide both movement types and the kit provenance, and pick from the
                // article view.
                case TipoRigaLegameDistintaBase.MateriaPrima:
                case TipoRigaLegameDistintaBase.LavorazioneEsterna:
                    //testata
                    this.RigheLegami_CodiceElemento.IsReadOnly = false;
                    this.RigheLegami_CodiceElemento.ViewName = "AnagraficaArticoli";
                    //riga
                    this.RigheLegami_TipoValorizzazione.IsReadOnly = false;
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoFasi);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoDistinta);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoArticolo);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoUltimoAcquisto);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoUltimoMovimento);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoUltimaVendita);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoMateriali);
                    this.RigheLegami_TipoValorizzazione.HiddenValues.Add((short)TipoValorizzazioneProdottoFinitoSemilavorati.CostoLavorazioni);
                    this.RigheLegami_TipoProvenienza.IsReadOnly = false;
                    this.RigheLegami_TipoProvenienza.HiddenValues.Add((short)TipoDistintaBase.DistintaBaseKit);
                    this.RigheLegami_TipoMovimentazione.HiddenValues.Add((short)TipoMovimentazioneSemilavorati.Carico);
                    this.RigheLegami_TipoMovimentazione.HiddenValues.Add((short)TipoMovimentazioneSemilavorati.Scarico);
                    this.RigheLegami_TipoProvenienza.IsReadOnly = false;
                    this.RigheLegami_TipoProvenienza.HiddenValues.Add((short)TipoMovimentazioneSemilavorati.Carico);
                    this.RigheLegami_TipoProvenienza.HiddenValues.Add((short)TipoDistintaBase.DistintaBaseKit);
                    this.RigheLegami_TipoQuantita.IsReadOnly = false;

                    break;

                // Cost rows only switch the code lookup to the costs view.
                case TipoRigaLegameDistintaBase.Costo:
                    //testata
                    this.RigheLegami_CodiceElemento.IsReadOnly = false;
                    this.RigheLegami_CodiceElemento.ViewName = "AnagraficaCosti";

                    break;

                // Note rows lock the code, provenance, valuation and every quantity type.
                case TipoRigaLegameDistintaBase.Nota:
                    //testata
                    this.RigheLegami_CodiceElemento.IsReadOnly = true;
                    //riga
                    this.RigheLegami_TipoProvenienza.IsReadOnly = true;
                    this.RigheLegami_TipoValorizzazione.IsReadOnly = true;

                    this.RigheLegami_TipoProvenienza.IsReadOnly = true;
                    this.RigheLegami_TipoQuantita.IsReadOnly = true;
                    this.RigheLegami_TipoQuantitaUnitaria.IsReadOnly = true;
                    this.RigheLegami_TipoQuantitaPercentuale.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// An unmodified order cannot be exploded, and otherwise the product must have a distinta.
        /// </summary>
        private bool AbilitaEsplosioneDistintaBase()
        {
            if (this.Entity.EntityState == CardEntityState.None)
            {
                return false;
            }

            return this.Entity.IsDistintaBase;
        }

        /// <summary>
        /// The wizard's number and date ranges both start and end at this order, so it opens
        /// focused on this document alone; the three methods below do the same for their wizard or
        /// view.
        /// </summary>
        private void PrelievoMateriale()
        {
            PrelievoMaterialiEntity alimentaMagazzinoProduzioneEntity = this.mServerCommand.GetEntity<PrelievoMaterialiEntity>("PrelievoMateriali");

            alimentaMagazzinoProduzioneEntity.NumeroDocumentoDa = this.Entity.NumeroDocumento;
            alimentaMagazzinoProduzioneEntity.NumeroDocumentoA = this.Entity.NumeroDocumento;
            alimentaMagazzinoProduzioneEntity.DataRegistrazioneDa = this.Entity.DataRegistrazione;
            alimentaMagazzinoProduzioneEntity.DataRegistrazioneA = this.Entity.DataRegistrazione;

            this.ClientCommand.ShowWizard("PrelievoMateriali", alimentaMagazzinoProduzioneEntity, null);
        }

        private void VersamentoProdottoFinito()
        {
            VersamentoProdottiFinitiEntity versamentoProdottoFinitoEntity = this.mServerCommand.GetEntity<VersamentoProdottiFinitiEntity>("VersamentoProdottiFiniti");

            versamentoProdottoFinitoEntity.NumeroDocumentoDa = this.Entity.NumeroDocumento;
            versamentoProdottoFinitoEntity.NumeroDocumentoA = this.Entity.NumeroDocumento;
            versamentoProdottoFinitoEntity.DataRegistrazioneDa = this.Entity.DataRegistrazione;
            versamentoProdottoFinitoEntity.DataRegistrazioneA = this.Entity.DataRegistrazione;

            this.ClientCommand.ShowWizard("VersamentoProdottiFiniti", versamentoProdottoFinitoEntity, null);
        }

        private void AvanzamentoMultiploFasi()
        {
            AvanzamentoMultiploFasiEntity avanzamentoMultiploFasiEntity = this.mServerCommand.GetEntity<AvanzamentoMultiploFasiEntity>("AvanzamentoMultiploFasi");

            avanzamentoMultiploFasiEntity.NumeroDocumentoDa = this.Entity.NumeroDocumento;
            avanzamentoMultiploFasiEntity.NumeroDocumentoA = this.Entity.NumeroDocumento;
            avanzamentoMultiploFasiEntity.DataRegistrazioneDa = this.Entity.DataRegistrazione;
            avanzamentoMultiploFasiEntity.DataRegistrazioneA = this.Entity.DataRegistrazione;

            this.ClientCommand.ShowWizard("AvanzamentoMultiploFasi", avanzamentoMultiploFasiEntity, null);
        }

        private void ControlloAvanzamentoProduzione()
        {
            ControlloAvanzamentoProduzioneEntity avanzamentoMultiploFasiEntity = this.mServerCommand.GetEntity<ControlloAvanzamentoProduzioneEntity>("ControlloAvanzamentoProduzione");

            avanzamentoMultiploFasiEntity.NumeroDocumentoDa = this.Entity.NumeroDocumento;
            avanzamentoMultiploFasiEntity.NumeroDocumentoA = this.Entity.NumeroDocumento;
            avanzamentoMultiploFasiEntity.DataRegistrazioneDa = this.Entity.DataRegistrazione;
            avanzamentoMultiploFasiEntity.DataRegistrazioneA = this.Entity.DataRegistrazione;

            this.ClientCommand.ShowDataView("ControlloAvanzamentoProduzione", avanzamentoMultiploFasiEntity);
        }

        /// <summary>
        /// Sends the explosion parameters and the head row to the modal, passing whether the order
        /// is unmodified as its extra argument. On a result, the product, revision, quantity,
        /// valuation and the lot, matricole and variant settings are copied to the header, then the
        /// exploded rows are appended.
        /// </summary>
        private void EsplosioneDistintaBase()
        {
            this.mEsplosioneDistintaBase = this.mServerCommand.GetEntity<EsplosioneDistintaBaseEntity>("EsplosioneDistintaBaseProduzione", this.Entity.GeneraParametriEsplosioneDistinta());
            this.mEsplosioneDistintaBase.RigaDocumentoEsplosioneDistinta = this.Entity.GeneraParametriEsplosioneDistintaRigaDocumento();

            EsplosioneDistintaBaseResultProduzione returnentity = this.ClientCommand.ShowModal<EsplosioneDistintaBaseResultProduzione>("EsplosioneDistintaBaseProduzione", this.mEsplosioneDistintaBase, this.Entity.EntityState == CardEntityState.None);
           
            if (returnentity != null)
            {
                this.Entity.ProdottoFinito = returnentity.ProdottoFinito;
                this.Entity.IdRevisioneProdottoFinito = returnentity.IdRevisione;
                this.Entity.QuantitaDaProdurre = returnentity.Quantita;
                this.Entity.TipoValorizzazioneProdottoFinito = returnentity.TipoValorizzazioneProdottoFinito;

                this.Entity.GestitoLotti = returnentity.GestitoLotti;
                this.Entity.LottiAutomatici = returnentity.LottiAutomatici;
                this.Entity.GeneraCodiceLottoPreSalvataggio = returnentity.GeneraCodiceLottoPreSalvataggio;
                this.Entity.ClasseNumerazioneLotti = returnentity.ClasseNumerazioneLotti;
                this.Entity.GestitoMatricole = returnentity.GestitoMatricole;
                this.Entity.MatricoleAutomatiche = returnentity.MatricoleAutomatiche;
                this.Entity.GeneraCodiceMatricolaPreSalvataggio = returnentity.GeneraCodiceMatricolaPreSalvataggio;
                this.Entity.ClasseNumerazioneMatricole = returnentity.ClasseNumerazioneMatricole;

                this.Entity.GestitoVarianti = returnentity.GestitoVarianti;
                this.Entity.NumeroVarianti = returnentity.NumeroVarianti;

                // Sezione Lotti/Matricole Automatiche
                this.Entity.LottiCaricoAutomatico = returnentity.LottiCaricoAutomatico;
                this.Entity.LottiScaricoAutomatico = returnentity.LottiScaricoAutomatico;
                this.Entity.MatricoleCaricoAutomatico = returnentity.MatricoleCaricoAutomatico;
                this.Entity.MatricoleScaricoAutomatico = returnentity.MatricoleScaricoAutomatico;

                this.ImportaRigheDaFileAsync(returnentity.RigheLegamiProduzioneResult.Cast<RigaDocumentoOrdineProduzioneLegamiResult>().ToList(), returnentity.RigheFasiProduzioneResult.Cast<RigaFaseDistintaBaseResult>().ToList(), TipoImportazione.EsplosioneDistintaBase);
            }
        }

        /// <summary>
        /// Only product distinte are opened this way, resolving the revision first to get the
        /// distinta id; other types do nothing.
        /// </summary>
        protected virtual void ApriDistintaBase(TipoDistintaBase tipoDistinta, string prodottoFinito, int idRevisioneProdottoFinito)
        {
            if (tipoDistinta == TipoDistintaBase.Prodotto)
            {
                var distinta = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.mServerCommand.AlbeTor, prodottoFinito, idRevisioneProdottoFinito);
                this.ClientCommand.ShowCard("GestioneDistintaBase", distinta.IdDistinta);
            }
        }

        /// <summary>
        /// Opens the card that matches the distinta type; a type not listed opens nothing.
        /// </summary>
        protected virtual void ApriDistintaBase(TipoDistintaBase tipoDistinta, int idDistinta)
        {
            switch (tipoDistinta)
            {
                case TipoDistintaBase.Prodotto:
                    this.ClientCommand.ShowCard("GestioneDistintaBase", idDistinta);
                    break;
                case TipoDistintaBase.DistintaBaseKit:
                    this.ClientCommand.ShowCard("GestioneDistintaBaseKit", idDistinta);
                    break;
                case TipoDistintaBase.DistintaBaseBundle:
                    this.ClientCommand.ShowCard("GestioneDistintaBaseBundle", idDistinta);
                    break;
                case TipoDistintaBase.DistintaBaseNeutra:
                    this.ClientCommand.ShowCard("GestioneDistintaBaseNeutra", idDistinta);
                    break;
            }
        }

        /// <summary>
        /// Appends one legami row per result and then one fase row per result, synchronously and
        /// inside RunWithoutNotification. If messages is non-empty, a title matching the import
        /// type is shown. Finally the import flag is cleared and totals are recomputed once.
        /// </summary>
        private void ImportaRigheDaFileAsync(List<RigaDocumentoOrdineProduzioneLegamiResult> righeLegamiResult, List<RigaFaseDistintaBaseResult> righeFasiResult, TipoImportazione tipoImportazione)
        {
            base.RunWithoutNotification(() =>
            {
                MessageList messages = new MessageList();

                //Importo Righe
                RigaLegamiDocumentoOrdineProduzione rigaLegame = null;

                for (int i = 0; i <= righeLegamiResult.Count() - 1; i++)
                {
                    // Each row is created by the collection, filled, then added. Nota rows get
                    // only their type and description; every other row is filled by the entity
                    // from the result.
                    rigaLegame = (RigaLegamiDocumentoOrdineProduzione)this.Entity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().CreateRow();

                    if (righeLegamiResult[i].TipoFiglio == TipoRigaLegameDistintaBase.Nota)
                    {
                        rigaLegame.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                        rigaLegame.Descrizione = righeLegamiResult[i].Descrizione;
                    }
                    else
                    {
                        this.Entity.SetRigaLegamiDocumentoOrdineProduzione(rigaLegame, righeLegamiResult[i]);
                    }

                    this.Entity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Add(rigaLegame);

                        if (righeLegamiResult != null)
                    {
                        // Notes of the result are attached using the new row's Sequenza and
                        // IdRiga.
                        this.Entity.InserisciNote(righeLegamiResult[i].Note, rigaLegame.Sequenza, rigaLegame.IdRiga);
                    }
                }

                //Importo Fasi
                RigaFaseOrdineProduzione rigaFase = null;

                for (int i = 0; i <= righeFasiResult.Count() - 1; i++)
                {
                    // Fase rows are added before being filled, the reverse of the legami order
                    // above.
                    rigaFase = (RigaFaseOrdineProduzione)this.Entity.GetRigheFasi<RigaFaseOrdineProduzione>().CreateRow();
                    this.Entity.GetRigheFasi<RigaFaseOrdineProduzione>().Add(rigaFase);

                    this.Entity.SetRigaFasiDocumentoOrdineProduzione(rigaFase, righeFasiResult[i]);
                }

                if (messages.Count != 0)
                {
                    switch (tipoImportazione)
                    {
                        case TipoImportazione.Documento:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file", -1), messages);
                            break;

                        case TipoImportazione.EsplosioneDistintaBase:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione distinta base", -1), messages);
                            break;

                        case TipoImportazione.EsplosioneKit:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione kit", -1), messages);
                            break;

                        case TipoImportazione.EsplosioneBundle:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione bundle", -1), messages);
                            break;
                    }
                }

                this.mImportaArticoli = false;
                this.CalcolaTotali(false);
            });
        }

        /// <summary>
        /// Head details need a product, a causale and a deposito, then at least one of: lots,
        /// matricole, variants, or a deposito that manages ubicazioni with a non-zero number of
        /// coordinates.
        /// </summary>
        private bool AbilitaDettagliTesta()
        {
            if (string.IsNullOrWhiteSpace(this.Entity.ProdottoFinito) ||
                string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino) ||
                string.IsNullOrWhiteSpace(this.Entity.Deposito))
            {
                return false;
            }

            return (this.Entity.GestitoLotti || this.Entity.GestitoMatricole || this.Entity.GestitoVarianti
                    || (this.Entity.Deposito_GestisceUbicazioni && this.Entity.Deposito_NumeroCoordinate != 0));
        }

        /// <summary>
        /// Two regimes depending on whether the header causale moves stock between depositi. Both
        /// causali and both depositi must then be set, and the row is allowed unless nothing is
        /// tracked on either side. Otherwise article, Causale1 and Deposito1 are required, plus
        /// tracking or ubicazioni on Deposito1.
        /// </summary>
        private bool AbilitaDettagliRiga(RigaLegamiDocumentoOrdineProduzione rigaLegame)
        {
            if (rigaLegame != null)
            {
                if (this.Entity.CausaleMagazzinoEDI != null && this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {
                    if (!string.IsNullOrWhiteSpace(rigaLegame.Articolo) && !string.IsNullOrWhiteSpace(rigaLegame.Causale1) && !string.IsNullOrWhiteSpace(rigaLegame.Deposito1) && !string.IsNullOrWhiteSpace(rigaLegame.Causale2) && !string.IsNullOrWhiteSpace(rigaLegame.Deposito2))
                    {
                        if (!rigaLegame.GestitoDettagliOrUbicazioni && !rigaLegame.GestitoVarianti)
                        {
                            // Returns false only when the article tracks nothing and neither
                            // deposito has ubicazioni with coordinates; a row whose Deposito2 has
                            // 3 coordinates, for example, still opens.
                            if (!rigaLegame.Deposito1_GestisceUbicazioni || rigaLegame.Deposito1_NumeroCoordinate == 0)
                            {
                                if (!rigaLegame.Deposito2_GestisceUbicazioni || rigaLegame.Deposito2_NumeroCoordinate == 0)
                                {
                                    return false;
                                }
                            }
                        }

                        return true;
                    }

                    return false;
                }
                else
                {
                    return !string.IsNullOrWhiteSpace(rigaLegame.Articolo) && !string.IsNullOrWhiteSpace(rigaLegame.Causale1) && !string.IsNullOrWhiteSpace(rigaLegame.Deposito1) && (rigaLegame.GestitoDettagliOrUbicazioni || rigaLegame.GestitoVarianti || (rigaLegame.Deposito1_GestisceUbicazioni && rigaLegame.Deposito1_NumeroCoordinate != 0));
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the movement details of the order's head row. It carries over the dummy-detail
        /// flag and any link to the origin document, then passes the modal result and the quantity
        /// seen before opening to AggiornaDettagliTesta.
        /// </summary>
        private void VisualizzaDettagliTesta()
        {
            RigaLegamiDocumentoOrdineProduzione rigaTesta = this.Entity.PreparaRigaLegameTesta();

            if (rigaTesta != null)
            {
                // Only the first detail of the head row, NrDettaglio 1, is read to carry its dummy
                // flag.
                RigaDettaglioMovimentazioneBase dettaglioTesta = this.Entity.DettagliMovimentazioneTesta.Where(a => a.IdRiga == rigaTesta.IdRiga && a.NrDettaglio == 1).FirstOrDefault();
                if (dettaglioTesta != null)
                {
                    rigaTesta.DettaglioFittizio = dettaglioTesta.IsDettaglioFittizio;
                }

                // The second argument is true only for an imported head row that already has a
                // first detail in DettagliMovimentazione.
                ParametriDettagli parametri = this.Entity.GeneraParametriDettagliTesta(rigaTesta, rigaTesta.RigaImportata && this.Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaTesta.IdRiga && a.NrDettaglio == 1).Count() > 0);

                DettagliMovimentazioneModalEntity paramEntity = this.mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", parametri);

                // The origin link comes from the first evasion detail with the same IdRiga. It is
                // set after the server call, so it reaches the modal only through the
                // ParametriDettagli assignment below.
                if (dettaglioTesta != null && Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == dettaglioTesta.IdRiga).Count() > 0)
                {
                    parametri.IdDocumentoCollegato = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == dettaglioTesta.IdRiga).FirstOrDefault().IdDocumentoCollegato;
                    parametri.IdRigaDocumentoCollegata = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == dettaglioTesta.IdRiga).FirstOrDefault().IdRigaDocumentoCollegato;
                    parametri.TipoDocumentoCollegato = Entity.DettaglioEvasioneTesta.Where(a => a.IdRiga == dettaglioTesta.IdRiga).FirstOrDefault().TipoDocumentoCollegato;
                }
                paramEntity.ParametriDettagli = parametri;

                List<RigaDettaglioMovimentazioneBase> dettagliInseriti = null;
                // Remembered before the modal because the detail update may change
                // QuantitaDaProdurre.
                decimal qtaPrecedente = this.Entity.QuantitaDaProdurre;
                dettagliInseriti = this.ClientCommand.ShowModal<List<RigaDettaglioMovimentazioneBase>>("DettagliMovimentazione", paramEntity, paramEntity.CodiciCategorieVarianti, null, this.Entity.EntityState == CardEntityState.None);

                this.AggiornaDettagliTesta(dettagliInseriti, rigaTesta, qtaPrecedente);
            }
        }

        /// <summary>
        /// A null list means the modal closed without changes. Otherwise the entity updates the
        /// details without notifications. If ModificaQtaRigaQtaDettagli allows it, the quantity
        /// follows the details and, when it changed, for example from 10 to 12, every row is
        /// rescaled by 1.2; if not, the old quantity is restored and a warning is shown.
        /// </summary>
        protected virtual void AggiornaDettagliTesta(List<RigaDettaglioMovimentazioneBase> dettagliInseriti, RigaLegamiDocumentoOrdineProduzione rigaTesta, decimal oldQtaProdotta)
        {
            if (dettagliInseriti != null)
            {
                bool aggiornaDettagli = false;

                base.RunWithoutNotification(() =>
                {
                    aggiornaDettagli = this.Entity.AggiornaDettagliTesta(rigaTesta, dettagliInseriti, true);
                });

                if (aggiornaDettagli)
                {
                    if (this.Entity.ModificaQtaRigaQtaDettagli)
                    {
                        if(oldQtaProdotta != Entity.QuantitaDaProdurre)
                        {
                            this.OnDataChanged_Quantita(oldQtaProdotta);
                        }
                        MessageList messages = new MessageList();
                        messages.Add(new MessageItem("La quantità da produrre è stata modificata in base alle quantità dei dettagli", -1, MessageType.Warning));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                    }
                    else
                    {
                        this.Entity.QuantitaDaProdurre = oldQtaProdotta;
                        MessageList messages = new MessageList();
                        messages.Add(new MessageItem("La quantità da produrre è diversa dalla quantità dei dettagli", -1, MessageType.Warning));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the product, revision, quantity and current links to the modal. On a result, one
        /// modified link is mirrored, the manual links not marked modified are dropped, and the
        /// returned links not yet present are added. QuantitaImpegniLinkati ends at the returned
        /// value, or at 0 when the returned list is empty.
        /// </summary>
        private void ApriAssociazioneImpegni()
        {
            ParametriAssociaOrdineProduzioneImpegni param = new ParametriAssociaOrdineProduzioneImpegni();

            param.Articolo = this.Entity.ProdottoFinito;
            param.IdRevisione = this.Entity.IdRevisioneProdottoFinito;
            param.QtaDaProdurre = this.Entity.QuantitaDaProdurre;
            param.DocumentiLink.AddRange(this.Entity.DocumentiLink);

            AssociaOrdineProduzioneImpegniModalOutput result = ClientCommand.ShowModal<AssociaOrdineProduzioneImpegniModalOutput>("AssociaOrdineProduzioneImpegni", null, null, param);

            if (result != null && result.listOrdineProduzioneDocumentiLink != null)
            {
                // Only the first returned link flagged Modificato is copied onto the matching
                // existing link.
                var uncheckedLink = result.listOrdineProduzioneDocumentiLink.Where(a => a.Modificato == true).FirstOrDefault();
                if (uncheckedLink != null)
                {
                    var link = this.Entity.DocumentiLink.Where(a => a.IdDocumentoLink == uncheckedLink.IdDocumentoLink && a.IdRigaLink == uncheckedLink.IdRigaLink).FirstOrDefault();
                    if (link != null)
                    {
                        link.Modificato = true;
                        link.IsSelected = uncheckedLink.IsSelected;
                    }
                }

                // Runs after the copy above, so a link marked modified just now survives the
                // removal.
                this.Entity.DocumentiLink.RemoveAll(a => a.LinkManuale == true && a.Modificato == false);

                Entity.QuantitaImpegniLinkati = 0;
            }

            if (result != null && result.listOrdineProduzioneDocumentiLink != null && result.listOrdineProduzioneDocumentiLink.Count() > 0)
            {
                foreach (var link in result.listOrdineProduzioneDocumentiLink)
                {
                    // A link is identified by IdDocumentoLink together with IdRigaLink, so a pair
                    // already present is not added twice.
                    if (this.Entity.DocumentiLink.Where(a => a.IdDocumentoLink == link.IdDocumentoLink && a.IdRigaLink == link.IdRigaLink).FirstOrDefault() == null)
                    {
                        this.Entity.DocumentiLink.Add(link);
                    }
                }

                Entity.QuantitaImpegniLinkati = result.QuantitaImpegniLinkati;
            }
        }
        /// <summary>
        /// Returns the first reason the details cannot open, or null when they can; a null row
        /// passes unless the document comes from conversion. The checks run in order: conversion,
        /// article, tracking, Causale1, Deposito1, and for moves between depositi also Causale2 and
        /// Deposito2.
        /// </summary>
        protected virtual MessageItem GetMessaggioAbilitazioneDettagli(RigaLegamiDocumentoOrdineProduzione riga)
        {
            if (this.Entity.DaConversione)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: documento derivante da conversione.", -1);

            }

            if (riga != null)
            {
                if (this.Entity.CausaleMagazzinoEDI != null && this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {

                    if (string.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.", -1);
                    }

                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
                    }

                    if (string.IsNullOrWhiteSpace(riga.Causale1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.", -1);
                    }

                    if (string.IsNullOrWhiteSpace(riga.Deposito1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.", -1);
                    }

                    if (string.IsNullOrWhiteSpace(riga.Causale2))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 2 non presente.", -1);
                    }

                    if (string.IsNullOrWhiteSpace(riga.Deposito2))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 2 non presente.", -1);
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.", -1);
                    }

                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);
                    }

                    if (string.IsNullOrWhiteSpace(riga.Causale1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.", -1);
                    }

                    if (string.IsNullOrWhiteSpace(riga.Deposito1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.", -1);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Without PrelievoWIP only the Deposito2 column of the pair stays visible, which is why
        /// the Deposito2 and CausaleScaricoMateriePrime edits copy into the hidden fields.
        /// </summary>
        private void ImpostaVisibilitaColonneLegami()
        {
            if (!this.Entity.PrelievoWIP)
            {
                this.RigheLegami.HiddenColumns.Add(nameof(RigaLegamiDocumentoOrdineProduzione.Causale1));
                this.RigheLegami.HiddenColumns.Add(nameof(RigaLegamiDocumentoOrdineProduzione.Deposito1));
                this.RigheLegami.HiddenColumns.Add(nameof(RigaLegamiDocumentoOrdineProduzione.Causale2));
            }
            else
            {
                this.RigheLegami.HiddenColumns.Remove(nameof(RigaLegamiDocumentoOrdineProduzione.Causale1));
                this.RigheLegami.HiddenColumns.Remove(nameof(RigaLegamiDocumentoOrdineProduzione.Deposito1));
                this.RigheLegami.HiddenColumns.Remove(nameof(RigaLegamiDocumentoOrdineProduzione.Causale2));
            }
        }

        /// <summary>
        /// Formats the numeric part with the numbering rules, stores it as the document number and
        /// marks it as changed by hand. The last number and Protocollo are then taken from
        /// GetUltimoNumero of the updated numbering.
        /// </summary>
        private void NumeroModificato(string numeroDocumento)
        {
            var numeroDocumentoFormattato = this.Entity.NumerazioneDocumentoEDI.FormattaNumeroDocumento(numeroDocumento);

            this.Entity.NumeroDocumento = numeroDocumentoFormattato;
            this.Entity.NumeroDocumentoModificato = true;

            this.Entity.NumerazioneDocumentoEDI.NumeroCompleto = numeroDocumentoFormattato;
            this.Entity.NumerazioneDocumentoEDI.UltimoNumero = this.Entity.NumerazioneDocumentoEDI.GetUltimoNumero();

            this.Entity.Protocollo = this.Entity.NumerazioneDocumentoEDI.GetUltimoNumero();
        }
        #endregion
        #endregion

        #region "Filtri controlli"

        /// <summary>
        /// Lists production finished products that are not variant bases and are stock articles.
        /// ForceWherePattern joins named parameters, and each Semilavorato row with an article adds
        /// a CodArt&lt;n&gt; parameter that excludes that code. n counts every Semilavorato row,
        /// blank ones included: rows A, blank, B produce CodArt0 and CodArt2, which is why the
        /// index is counted the same way in all three loops.
        /// </summary>
        private void ProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            string filterFieldArticolo = "CodArt";
            int indexProdottoLegame = 0;

            if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
            {

                // With validity dates on, an article must also end its validity on or after the
                // document date, or have no end date.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND BaseVariante AND NoMagazzino";

                foreach (RigaLegamiDocumentoOrdineProduzione rigaLegame in this.Entity.RigheDocumento.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato))
                {
                    if (!string.IsNullOrWhiteSpace(rigaLegame.Articolo))
                    {
                        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + " AND " + filterFieldArticolo + indexProdottoLegame.ToString();
                    }
                    indexProdottoLegame++;
                }

                // The validity date is DataDocumento unless it holds the null date, in which case
                // DataRegistrazione is used.
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, this.Entity.DataDocumento != DBHelper.NullDateValue ? this.Entity.DataDocumento : this.Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
            else
            {
                arg.Filters.ForceWherePattern = "TipoArticoloProduzione AND BaseVariante AND NoMagazzino";
                
                foreach (RigaLegamiDocumentoOrdineProduzione rigaLegame in this.Entity.RigheDocumento.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato))
                {
                    if (!string.IsNullOrWhiteSpace(rigaLegame.Articolo))
                    {
                        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + " AND " + filterFieldArticolo + indexProdottoLegame.ToString();
                    }
                    indexProdottoLegame++;
                }
            }

            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.ProdottoFinito));
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("NoMagazzino", "NoMagazzino", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));

            // Reset so the parameter names added here match the CodArt<n> placeholders written
            // into the pattern above.
            indexProdottoLegame = 0;
            foreach (RigaLegamiDocumentoOrdineProduzione rigaLegame in this.Entity.RigheDocumento.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato))
            {
                if (!string.IsNullOrWhiteSpace(rigaLegame.Articolo))
                {
                    arg.Filters.Add(new DataParameter(filterFieldArticolo + indexProdottoLegame.ToString(), "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.NotEqual, rigaLegame.Articolo));
                }
                indexProdottoLegame++;
            }
        }

        /// <summary>
        /// Filters only when revisions are managed and a product with a distinta is set. Revisions
        /// match either the product's own code or its neutral code, with type Prodotto or
        /// DistintaBaseNeutra.
        /// </summary>
        private void IdRevisioneDistintaBase_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.ParametriDistintaBase.GestioneRevisioni && !string.IsNullOrWhiteSpace(this.Entity.ProdottoFinito) && this.Entity.IsDistintaBase)
            {
                arg.Filters.ForceWherePattern = "(CodDistinta OR CodDistintaNeutra) AND (TipoDistintaBase OR TipoDistintaBaseNeutra)";
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, this.Entity.ProdottoFinito));
                arg.Filters.Add(new DataParameter("CodDistintaNeutra", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, this.Entity.ProdottoFinitoNeutra));
                arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.Prodotto));
                arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBaseNeutra));
            }
        }

        /// <summary>
        /// Causali with no counterpart, no move between depositi and a positive sign on the
        /// available quantity.
        /// </summary>
        protected void CausaleCaricoVersamentoPF_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(nameof(CausaliMagazzino.TipoControparte), nameof(CausaliMagazzino.TipoControparte), null, DataType.Int, Operator.Equal, TipoControparte.Nessuno));
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter(nameof(CausaliMagazzino.FlagQtaDisponibile), nameof(CausaliMagazzino.FlagQtaDisponibile), null, DataType.Int, Operator.Equal, (int)Segno.Positivo));
        }

        /// <summary>
        /// Causali that move between depositi with a positive sign.
        /// </summary>
        protected void CausaleCaricoPrelievoMP_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter(nameof(CausaliMagazzino.FlagQtaDisponibile), nameof(CausaliMagazzino.FlagQtaDisponibile), null, DataType.Int, Operator.Equal, (int)Segno.Positivo));
        }

        /// <summary>
        /// Causali with a negative sign that do not move between depositi; the two filters that
        /// follow use the same conditions, except Sfrido, which requires a positive sign.
        /// </summary>
        protected void CausaleScaricoMP_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter(nameof(CausaliMagazzino.FlagQtaDisponibile), nameof(CausaliMagazzino.FlagQtaDisponibile), null, DataType.Int, Operator.Equal, (int)Segno.Negativo));
        }

        protected void CausaleScaricoPrelievoMP_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter(nameof(CausaliMagazzino.FlagQtaDisponibile), nameof(CausaliMagazzino.FlagQtaDisponibile), null, DataType.Int, Operator.Equal, (int)Segno.Negativo));
        }

        protected void CausaleSfrido_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            
            arg.Filters.Add(new DataParameter(nameof(CausaliMagazzino.FlagQtaDisponibile), nameof(CausaliMagazzino.FlagQtaDisponibile), null, DataType.Int, Operator.Equal, (int)Segno.Positivo));
        }

        protected void DepositoSfrido_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(nameof(Deposito.GestisceUbicazioni), nameof(Deposito.GestisceUbicazioni), null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter(nameof(Deposito.TipologiaDepositoQualita), nameof(Deposito.TipologiaDepositoQualita), null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
        }

        protected void DepositoWIP_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(nameof(Deposito.TipologiaDepositoQualita), nameof(Deposito.TipologiaDepositoQualita), null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
        }

        /// <summary>
        /// Classes are kept per year, so only those of the registration year are listed.
        /// </summary>
        protected void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
        }

        protected void CausaleScaricoMateriePrime_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter(nameof(CausaliMagazzino.FlagQtaDisponibile), nameof(CausaliMagazzino.FlagQtaDisponibile), null, DataType.Int, Operator.Equal, (int)Segno.Negativo));
        }

        /// <summary>
        /// A non-null CancelMessage stops the detail from opening. Otherwise the detail view is
        /// chosen from Causale1 of the current row, and the server entity built from the row's
        /// parameters is passed in, with its variant category codes as the client parameter.
        /// </summary>
        protected void RigheLegami_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione;
            arg.CancelMessage = this.GetMessaggioAbilitazioneDettagli(rigaLegame);

            if (arg.CancelMessage == null)
            {
                if (rigaLegame.Causale1_MovimentoDaDepositoADeposito)
                {
                    this.RigheLegami.DetailItemName = "DettagliMovimentazioneDepADep";
                }
                else
                {
                    this.RigheLegami.DetailItemName = "DettagliMovimentazione";
                }

                ParametriDettagli parametri = this.Entity.GeneraParametriDettagli(rigaLegame, true);
                DettagliMovimentazioneModalEntity paramEntity = this.mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", parametri);
                
                arg.InputEntity = paramEntity;
                arg.ClientParam = paramEntity.CodiciCategorieVarianti;
            }
        }
        /// <summary>
        /// On a returned list, the entity updates the details without notifications, using the
        /// quantities saved beforehand. If ModificaQtaRigaQtaDettagli allows it, the new quantity
        /// stays and a warning is shown. If not, Quantita and QuantitaBase are restored, with a
        /// warning only when Quantita had actually changed.
        /// </summary>
        private void RigheLegami_OnDetailClose(object result)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione;

            var dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;
            if (dettagliInseriti != null)
            {
                decimal qta = rigaLegame.Quantita;
                decimal qtaBase = rigaLegame.QuantitaBase;

                bool aggiornaDettagli = false;
                this.RunWithoutNotification(() =>   {
                    aggiornaDettagli = this.Entity.AggiornaDettagli(rigaLegame, dettagliInseriti, true);
                });

                if (aggiornaDettagli)
                {
                    if (this.Entity.ModificaQtaRigaQtaDettagli)
                    {
                        MessageList messages = new MessageList();
                        messages.Add(new MessageItem("La quantità di riga è stata modificata in base alle quantità dei dettagli", -1, MessageType.Warning));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                    }
                    else
                    {
                        bool messaggio = false;
                        if (rigaLegame.Quantita != qta) { messaggio = true; }
                        rigaLegame.Quantita = qta;
                        rigaLegame.QuantitaBase = qtaBase;
                        if (messaggio)
                        {
                            MessageList messages = new MessageList();
                            messages.Add(new MessageItem($"La quantità della riga {rigaLegame.NumeroRiga} è diversa dalla quantità dei dettagli", -1, MessageType.Warning));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messages);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each check that fails sets CancelMessage, and a later check can replace an earlier one.
        /// TipoFiglio is editable only on LavorazioneEsterna rows, and unit columns are locked for
        /// matricole articles. The per-type rules follow: a Costo row may edit only a fixed list of
        /// columns, and a Nota row only type, sequence and description. Column settings are
        /// reapplied at the end.
        /// </summary>
        protected virtual void RigheLegami_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione;

            if (arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.TipoFiglio) && rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.LavorazioneEsterna)
            {
                arg.CancelMessage = new TextItem("Campo non editabile", -1);
                return;
            }
            else if (arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.UnitaMisuraBase) || arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.UnitaMisura))
            {
                if (rigaLegame.GestitoMatricole)
                {
                    arg.CancelMessage = new TextItem("Campo non editabile: articolo gestito a matricole", -1);
                }
            }

            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.MateriaPrima:
                    if (arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.IdRevisioneSemilavorato) || arg.Property == "StopEsplosione")
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile per le materie prime", -1);
                    }

                    // The factor and base quantity can be edited only when the row's unit differs
                    // from the base unit and the article's factor is variable.
                    if (arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.FattoreConversione) || arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.QuantitaBase))
                    {
                        if (rigaLegame.UnitaMisura == rigaLegame.UnitaMisuraBase)
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile: articolo in unità di misura base", -1);
                        }
                        else if (!rigaLegame.FattoreConversioneVariabile)
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile: fattore di conversione non variabile per l'articolo", -1);
                        }
                    }

                    if (arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.PercentualeSfrido) && rigaLegame.GestitoMatricole)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile per articoli gestiti a matricole", -1);
                    }
                    break;

                case TipoRigaLegameDistintaBase.Semilavorato:
                    if (arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.FattoreConversione) || arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.QuantitaBase))
                    {
                        if (rigaLegame.UnitaMisura == rigaLegame.UnitaMisuraBase)
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile: articolo in unità di misura base", -1);
                        }
                        else if (!rigaLegame.FattoreConversioneVariabile)
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile: fattore di conversione non variabile per l'articolo", -1);
                        }
                    }

                    if (arg.Property == nameof(RigaLegamiDocumentoOrdineProduzione.PercentualeSfrido) && rigaLegame.GestitoMatricole)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile per articoli gestiti a matricole", -1);
                    }
                    break;

                case TipoRigaLegameDistintaBase.Costo:
                    // Whitelist for cost rows: any column outside these names is refused.
                    if (arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.TipoFiglio) &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.Sequenza) &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.Articolo) &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.Descrizione) &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.Quantita) &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.ValoreUnitario) &&
                        arg.Property != "DataInizioValidita" &&
                        arg.Property != "DataFineValidita" &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.Nota))
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile per i costi", -1);
                    }

                    break;

                case TipoRigaLegameDistintaBase.Nota:
                    if (arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.TipoFiglio) &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.Sequenza) &&
                        arg.Property != nameof(RigaLegamiDocumentoOrdineProduzione.Descrizione))
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile per le note", -1);
                    }

                    break;
            }

            // Runs even when the edit was refused, so the column settings always match the current
            // row.
            this.ImpostaRigaLegame(rigaLegame);
        }

        /// <summary>
        /// The removed row's movement details are dropped before totals are recomputed; an empty
        /// grid unlocks PrelievoWIP again.
        /// </summary>
        private void RigheLegami_AfterDelete(AfterDeleteArg arg)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = arg.CurrentItem as RigaLegamiDocumentoOrdineProduzione;

            this.Entity.CancellaDettagliMovimentazione(rigaLegame);
            this.CalcolaTotali(false);
            this.PrelievoWIP.IsReadOnly = this.Entity.GetRigheDocumento().Count > 0;
        }

        protected virtual void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione;

            this.ImpostaRigaLegame(rigaLegame);
        }
        /// <summary>
        /// The lookup depends on the current row's type. Semilavorati come from the semilavorato
        /// view with a Prodotto or neutral distinta, excluding the header product so it cannot be
        /// its own component. Materials and external work come from materia prima articles that are
        /// not variant bases. Costs and other types get no filter.
        /// </summary>
        private void RigheLegami_CodiceElemento_BrowserFilter(BrowserFilterArg arg)
        {
            switch ((this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione).TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Semilavorato:
                    {
                        arg.Filters.ForceWherePattern = "(TipoDistintaBase OR TipoDistintaBaseNeutra) ";
                        if (!string.IsNullOrWhiteSpace(this.Entity.ProdottoFinito))
                        {
                            arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + " AND CodArt ";
                            arg.Filters.Add(new DataParameter("CodArt", "CodArt", "PRDSemilavoratiDistinta", DataType.String, Operator.NotEqual, Entity.ProdottoFinito));
                        }
                        if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
                            {
                            // Validity dates apply here with the same rule as the product filter:
                            // end on or after the document date, or no end.
                            arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + " AND (DataFineValidita OR FineValiditaNulla) ";
                            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.GreatEqual, this.Entity.DataDocumento != DBHelper.NullDateValue ? this.Entity.DataDocumento : this.Entity.DataRegistrazione));
                            arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));
                            }

                        arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.Prodotto));
                        arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBaseNeutra));

                        break;
                    }
                case TipoRigaLegameDistintaBase.MateriaPrima:
                case TipoRigaLegameDistintaBase.LavorazioneEsterna:
                    {
                        arg.Filters.ForceWherePattern = "TipoArticoloProduzione AND BaseVariante ";
                        if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
                    {
                            arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + " AND (DataFineValidita OR FineValiditaNulla) ";
                            arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, this.Entity.DataDocumento != DBHelper.NullDateValue ? this.Entity.DataDocumento : this.Entity.DataRegistrazione));
                            arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
                        }

                        arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, (int)TipoArticoloProduzione.MateriaPrima));
                        arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));
                        break;
                    }

                case TipoRigaLegameDistintaBase.Costo:
                    {
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        private void RigheLegami_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {
            RigaLegamiDocumentoOrdineProduzione rigaLegame = this.RigheLegami.CurrentItem as RigaLegamiDocumentoOrdineProduzione;

            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
            {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, rigaLegame.Articolo));
            }
        }

        /// <summary>
        /// The modal receives the sequence the legame is linked to now and, for every fase, its
        /// sequence, code, description, row id and type, so it can offer them as link targets.
        /// </summary>
        protected virtual void RigheLegami_SequenzaFase_BeforeOpen(BeforeOpenArg arg)
        {
            RigaLegamiDocumentoOrdineProduzione riga = arg.CurrentItem as RigaLegamiDocumentoOrdineProduzione;

            FaseCollegataParamEntity param = new FaseCollegataParamEntity();

            param.SequenzaFaseLegame = riga.SequenzaFase;
            param.RigheLavorazioni = new List<RigaLavorazione>();

            foreach (RigaFaseOrdineProduzione rigaFase in Entity.GetRigheFasi<RigaFaseOrdineProduzione>())
            {
                param.RigheLavorazioni.Add(new RigaLavorazione()
                {
                    Sequenza = rigaFase.Sequenza,
                    CodiceFase = rigaFase.CodiceFase,
                    Descrizione = rigaFase.Descrizione,
                    IdRiga = rigaFase.IdRiga,
                    TipoFase = rigaFase.TipoRiga,
                });
            }

            FaseCollegataEntity result = this.mServerCommand.GetEntity<FaseCollegataEntity>("FaseCollegata", param);
            arg.InputEntity = result;
        }
        #endregion
        #region Eventi righe fasi
        /// <summary>
        /// Interna and Controllo fasi refuse unit, quantity and unit cost; Esterna fasi refuse
        /// machine, personnel, centro, times and preventivo costs. The type is frozen once a code
        /// or description is set. Sequenza and CodiceFase are frozen while a legame refers to the
        /// fase's sequence, since legami are matched to fasi by that number.
        /// </summary>
        private void RigheFasi_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaFaseOrdineProduzione rigaFase = this.RigheFasi.CurrentItem as RigaFaseOrdineProduzione;

            TipoFaseProduzione tipoFase = rigaFase.TipoRiga;
            switch (tipoFase)
            {
                case TipoFaseProduzione.Interna:
                case TipoFaseProduzione.Controllo:
                    {
                        if (arg.Property == nameof(RigaFaseOrdineProduzione.UnitaMisura))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni interne", -1);
                        }

                        if (arg.Property == nameof(RigaFaseOrdineProduzione.QuantitaDaLavorare))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni interne", -1);
                        }

                        if (arg.Property == nameof(RigaFaseOrdineProduzione.CostoUnitario))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni interne", -1);
                        }

                        break;
                    }
                case TipoFaseProduzione.Esterna:
                    {
                        if (arg.Property == nameof(RigaFaseOrdineProduzione.Macchina))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne", -1);
                        }

                        if (arg.Property == nameof(RigaFaseOrdineProduzione.Personale))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne", -1);
                        }

                        if (arg.Property == nameof(RigaFaseOrdineProduzione.CentroLavoro))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne", -1);
                        }

                        // The time columns are edited through their formatted columns, whose names
                        // differ from the stored time properties.
                        if (arg.Property == "TempoManodoperaFormat")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne", -1);
                        }

                        if (arg.Property == "TempoLavorazioneFormat")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne", -1);
                        }

                        if (arg.Property == nameof(RigaFaseOrdineProduzione.CostoLavorazionePreventivo))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne", -1);
                        }

                        if (arg.Property == nameof(RigaFaseOrdineProduzione.CostoManodoperaPreventivo))
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne", -1);
                        }

                        break;
                    }
            }

            if (arg.Property == nameof(RigaFaseOrdineProduzione.TipoRiga))
            {
                if (!string.IsNullOrWhiteSpace(rigaFase.CodiceFase) || !string.IsNullOrWhiteSpace(rigaFase.Descrizione))
                {
                    arg.CancelMessage = new TextItem("Campo non editabile", -1);
                }
            }

            if (arg.Property == nameof(RigaFaseOrdineProduzione.Sequenza) || arg.Property == nameof(RigaFaseOrdineProduzione.CodiceFase))
            {
                RigaLegamiDocumentoOrdineProduzione rigaLegameCollegato = this.Entity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Where(a => a.SequenzaFase == rigaFase.Sequenza).FirstOrDefault();
                if (rigaLegameCollegato != null)
                {
                    arg.CancelMessage = new TextItem("Campo non editabile perché collegata ad almeno un Legame", -1);
                }
            }
        }

        /// <summary>
        /// Checks the legami for the fase's Sequenza, so a fase still referenced cannot leave a
        /// legame pointing to a missing sequence.
        /// </summary>
        private void RigheFasi_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaFaseOrdineProduzione rigaFase = arg.CurrentItem as RigaFaseOrdineProduzione;


            RigaLegamiDocumentoOrdineProduzione rigaLegameCollegato = this.Entity.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Where(a => a.SequenzaFase == rigaFase.Sequenza).FirstOrDefault();
            if (rigaLegameCollegato != null)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare la Lavorazione perché collegata ad almeno un Legame", -1);
            }
        }

        /// <summary>
        /// The operational-deposito restriction applies only when the Qualita module is enabled;
        /// without it every deposito is listed.
        /// </summary>
        protected virtual void RigheLegami_Deposito1_BrowserFilter(BrowserFilterArg arg)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                arg.Filters.Add(new DataParameter(nameof(Deposito.TipologiaDepositoQualita), nameof(Deposito.TipologiaDepositoQualita), null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
            }
        }

        protected virtual void RigheLegami_Deposito2_BrowserFilter(BrowserFilterArg arg)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                arg.Filters.Add(new DataParameter(nameof(Deposito.TipologiaDepositoQualita), nameof(Deposito.TipologiaDepositoQualita), null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
            }
        }

        /// <summary>
        /// Without validity dates no filter is added, so any fase in the view can be chosen.
        /// </summary>
        private void RigheFasi_CodiceFase_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticolo";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, this.Entity.DataDocumento != DBHelper.NullDateValue ? this.Entity.DataDocumento : this.Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
                arg.Filters.Add(new DataParameter("TipoArticolo", "TipoArticolo", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, (int)TipoArticolo.Lavorazione));
            }
        }

        private void RigheFasi_Macchina_BrowserFilter(BrowserFilterArg arg)
        {
            RigaFaseOrdineProduzione rigaFase = this.RigheFasi.CurrentItem as RigaFaseOrdineProduzione;
            if (!string.IsNullOrWhiteSpace(rigaFase.CentroLavoro))
            {
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, rigaFase.CentroLavoro));
            }
        }

        /// <summary>
        /// A Costo causale lists Costi and Entrambi commesse, and any other causale except Nessuno
        /// lists Ricavi and Entrambi; with Nessuno the list is unfiltered.
        /// </summary>
        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, this.Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, this.Entity.Commessa));
            }
        }

        /// <summary>
        /// Deactivated operators are always excluded; the centro restriction applies only when the
        /// row has one.
        /// </summary>
        private void RigheFasi_Personale_BrowserFilter(BrowserFilterArg arg)
        {
            RigaFaseOrdineProduzione rigaFase = this.RigheFasi.CurrentItem as RigaFaseOrdineProduzione;
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
            if (!string.IsNullOrWhiteSpace(rigaFase.CentroLavoro))
            {
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, rigaFase.CentroLavoro));
            }
        }

        /// <summary>
        /// Starts from an empty unit-value result. Only when asked, and when the product's
        /// valuation is standard, FIFO, LIFO or average cost, it fetches the product's unit value
        /// as a Semilavorato on the header deposito at DataRegistrazione. Either result is passed
        /// to the entity's totals.
        /// </summary>
        private void CalcolaTotali(bool ricalcolaCriterioSemplice = false)
        {
            var lastEsplosioneDistintaBaseResult = new ValoreUnitarioMaterialeResult();

            if (ricalcolaCriterioSemplice)
            {
                if (this.Entity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard
                    || this.Entity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.CostoFIFO
                    || this.Entity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.CostoLIFO
                    || this.Entity.TipoValorizzazioneProdottoFinito == TipoValorizzazioneProdottoFinitoSemilavorati.CostoMedio)
                {
                    lastEsplosioneDistintaBaseResult = AlbeTorProduzione.GetValoreUnitarioMateriale(this.mServerCommand.AlbeTor, TipoRigaLegameDistintaBase.Semilavorato, this.Entity.ProdottoFinito, this.Entity.IdRevisioneProdottoFinito, this.Entity.TipoValorizzazioneProdottoFinito, this.Entity.Deposito, this.Entity.DataRegistrazione);
                }
            }

            this.Entity.CalcolaTotali(lastEsplosioneDistintaBaseResult);
        }

        /// <summary>
        /// The column settings are reapplied only when the new current row is a fase row.
        /// </summary>
        protected virtual void RigheFasi_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaFaseOrdineProduzione rigaFase = this.RigheFasi.CurrentItem as RigaFaseOrdineProduzione;
            if (rigaFase != null)
            {
                this.ImpostaRigaFase(rigaFase);
            }
        }
        #endregion
    }
}
