/*
 * Sets up the card used to edit an operational document. OnInit creates the server command and
 * wires each header field, row-grid column and transport-service column to its lookup view,
 * browser filter and grid event handlers. OnDataLoaded runs on each load. It binds the view names
 * that depend on the concrete document type, then recalculates which columns, values and fields
 * are hidden or read-only from the loaded entity and its settings. It also records the stock
 * reason code and property code as they were loaded. The browser filters read Entity each time a
 * lookup opens, so they reflect the document's current values rather than those at initialisation.
 */
namespace Pellarex.Operativi
{
    using Pellarex.Common;
    using Pellarex.DistintaBase;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Contabilita;
    using Pellarex.Anagrafiche;
    using Pellarex.Analitica;
    using Pellarex.Vendite;
    using Pellarex.Entity;
    using Pellarex.Produzione;

    public abstract partial class DocumentoOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit through CreateCommand before any control is wired.
        /// </summary>
        protected CardCommand mServerCommand;
        protected ControparteResult mControparteResult;
        protected ConfermaDocumentoEntity mConfermaDocumentoEntity;
        protected ConfermaDocumentoEntity mConfermaDocumentoEntityResult;

        protected SelezioneSchemaImportazioneFileEntity mSelezioneSchemaImportazioneFileEntity;

        /// <summary>
        /// Empty by default. OnDataLoaded copies it into CodProprieta.ViewName on every load, so a
        /// derived manager that does not override it leaves the property lookup without a view
        /// name.
        /// </summary>
        protected virtual string GetViewNameProprietaDocumento => "";

        /// <summary>
        /// Empty by default. OnDataLoaded copies it into IdAnagrafica.ViewName on every load, the
        /// same way as the property view name.
        /// </summary>
        protected virtual string GetViewNameAnagrafica => "";

        protected EsplosioneDistintaBaseEntityBase mEsplosioneDistintaBase;
        protected EsplosioneDistintaBaseParamEntity mParametriDistinta;
        protected string xmlDistintaBaseEsplosa;
        /// <summary>
        /// Empty by default, for derived managers to override.
        /// </summary>
        protected virtual string GetItemNameStampa => "";

        protected ImportazioneNoteFileEntity mImportazioneNoteFileEntity;

        protected string mDecodifica;

        protected bool mImportaArticoli;

        protected bool mCercaArtAnagrafica;

        /// <summary>
        /// Set in OnDataLoaded to the entity's CausaleMagazzino as loaded, so a later value can be
        /// compared against it.
        /// </summary>
        protected string mOldCausaleMagazzino1;
        /// <summary>
        /// Set in OnDataLoaded to the entity's CodiceProprieta as loaded.
        /// </summary>
        protected string mOldProprieta;
        protected bool mOldSoggettoDichiarazioneIntento;
        protected int mOldIdAnagrafica;
        protected bool mNonChiedereAggiornamentoDataDocumento = false;
        /// <summary>
        /// Reset to false on every OnDataLoaded, so a request from the previous document does not
        /// carry over to the next one.
        /// </summary>
        private bool mRileggiScadenze = false;
        private bool mInCalcolaTotali;
        #region Controldescriptor

        /// <summary>
        /// These descriptors have protected setters and are dereferenced in OnInit and OnDataLoaded
        /// without null checks, so each one used there must already be assigned when those methods
        /// run.
        /// </summary>
        public ControlDescriptor TotaliDocumento { get; protected set; }
        public ControlDescriptor Fixing { get; protected set; }
        public ControlDescriptor SpeseBolli { get; protected set; }
        public ControlDescriptor SpeseIncasso { get; protected set; }
        public ControlDescriptor SpeseSpedizione { get; protected set; }
        public ControlDescriptor Acconto { get; protected set; }
        public ControlDescriptor Abbuono { get; protected set; }
        public ControlDescriptor NumeroDocumento { get; protected set; }
        public NumericControlDescriptor Imballaggio { get; protected set; }
        public ControlDescriptor AccontoInCassa { get; protected set; }
        public ControlDescriptor DataEvasioneRichiesta { get; protected set; }
        public ControlDescriptor DataEvasione { get; protected set; }
        public ControlDescriptor Riferimento { get; protected set; }
        public ControlDescriptor DataIva { get; protected set; }
        public ControlDescriptor Partita { get; protected set; }
        public ControlDescriptor DataCompetenza { get; protected set; }
        public ControlDescriptor Protocollo { get; protected set; }
        public ControlDescriptor StatoChiusura { get; protected set; }
        public ControlDescriptor CodiceCIG { get; protected set; }
        public ControlDescriptor CodiceCUP { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor ContoClienteFornitore { get; protected set; }
        public CodeControlDescriptor IdBanca { get; protected set; }
        public CodeControlDescriptor CodProprieta { get; protected set; }
        public CodeControlDescriptor CodPagamento { get; protected set; }
        public CodeControlDescriptor CodCausale { get; protected set; }
        public CodeControlDescriptor CodDep { get; protected set; }
        public CodeControlDescriptor CodCausale2 { get; protected set; }
        public CodeControlDescriptor CodDep2 { get; protected set; }
        public CodeControlDescriptor idIndirizzoFattura { get; protected set; }
        public CodeControlDescriptor IdIndirizzoMerce { get; protected set; }
        public CodeControlDescriptor CodClasse { get; protected set; }
        public CodeControlDescriptor StatoOrdine { get; protected set; }
        public CodeControlDescriptor CodTipologiaFat { get; protected set; }
        public CodeControlDescriptor IdVettore { get; protected set; }
        public CodeControlDescriptor IdStatoOfferta { get; protected set; }
        public CodeControlDescriptor CodCausaleIntra { get; protected set; }
        public CodeControlDescriptor IdBancaDitta { get; protected set; }
        public CodeControlDescriptor SezionaleIva { get; protected set; }
        public CodeControlDescriptor IncludiElenco { get; protected set; }
        public ChecklistControlDescriptor OperazioniDocumento { get; protected set; }
        public ChecklistControlDescriptor OpzioniContabili { get; protected set; }
        public ChecklistControlDescriptor OpzioniIntrastat { get; protected set; }
        public ChecklistControlDescriptor OpzioniScadenze { get; protected set; }
        public ChecklistControlDescriptor OpzioniDDT { get; protected set; }
        public CodeControlDescriptor CentroDiCosto { get; protected set; }
        public CodeControlDescriptor SottocentroDiCosto { get; protected set; }
        public ControlDescriptor DettagliCdc { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        public CodeControlDescriptor TipologiaTariffario { get; protected set; }
        public CodeControlDescriptor Network { get; protected set; }
        public GridControlDescriptor RigheDocumento { get; protected set; }
        public GraphicComboControlDescriptor RigheDocumento_TipoRiga { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Articolo { get; protected set; }
        public CodeControlDescriptor RigheDocumento_CausaleMagazzino { get; protected set; }
        public CodeControlDescriptor RigheDocumento_CausaleMagazzino2 { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Deposito1 { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Deposito2 { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Listino { get; protected set; }
        public CodeControlDescriptor RigheDocumento_ContoContabile { get; protected set; }
        public ModalControlDescriptor RigheDocumento_ValoreUnitario { get; protected set; }
        public ModalControlDescriptor RigheDocumento_Sconti { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Commessa { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Sottocommessa { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Cdc { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Sottocentro { get; protected set; }
        public CodeControlDescriptor RigheDocumento_IdRevisioneSemilavorato { get; protected set; }
        public CodeControlDescriptor RigheDocumento_UnMis { get; protected set; }
        public NumericControlDescriptor RigheDocumento_QtaNonFatturata { get; protected set; }
        public CodeControlDescriptor DichiarazioneIntenti { get; protected set; }
        public CodeControlDescriptor DichiarazioneIntenti2 { get; protected set; }
        public CodeControlDescriptor TipoDocumentoPA { get; protected set; }
        public CodeControlDescriptor RigheDocumento_ContoAnaliticoCOM { get; protected set; }
        public CodeControlDescriptor RigheDocumento_ContoAnaliticoCDC { get; protected set; }
        public CodeControlDescriptor RigheDocumento_CausaleAnalitica { get; protected set; }
        public CodeControlDescriptor RigheDocumento_UnitaBusiness { get; protected set; }
        public CodeControlDescriptor RigheDocumento_LineaProdotto { get; protected set; }
        public GridControlDescriptor RigheUtentiAut { get; protected set; }
        public CodeControlDescriptor RigheServiziTrasporto_Servizio { get; protected set; }
        public GridControlDescriptor RigheServiziTrasporto { get; protected set; }

        #endregion
        /// <summary>
        /// Restituisce l'entity
        /// </summary>
        public new DocumentoOperativoEntity Entity => (DocumentoOperativoEntity)mEntity;

        /// <summary>
        /// Runs the one-time wiring: the view name, mask, browser start and filter callback for
        /// each lookup, plus the grid and modal handlers. View names for the property and registry
        /// lookups are deliberately left to OnDataLoaded.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<CardCommand>();

            //anagrafica
            IdBanca.BrowserFilter = IdBanca_BrowserFilter;
            // Customer banks and the company's own banks (IdBancaDitta) use separate views, each
            // with its own filter callback.
            IdBanca.ViewName = "BancheClienti";
            IdBancaDitta.ViewName = "BancheDitta";
            IdBancaDitta.BrowserFilter = IdBancaDitta_BrowserFilter;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            ContoClienteFornitore.ViewName = "PianoDeiContiSoloSottoconti";
            // The account mask comes from resolving the "$MaskConto" formula in the current user
            // context. The same formula is used for the row account column, so header and row
            // accounts share one format.
            ContoClienteFornitore.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
            ContoClienteFornitore.BrowserStart = UIUtility.BrowserStartPDC;
            ContoClienteFornitore.BrowserFilter = ContoClienteFornitore_BrowserFilter;
            CodCausale.ViewName = "CausaliMagazzino";
            CodCausale.BrowserFilter = CodCausale_BrowserFilter;
            CodDep.ViewName = "Depositi";
            CodCausale2.ViewName = "CausaliMagazzino";
            CodCausale2.BrowserFilter = Causale2_BrowserFilter;
            CodDep2.ViewName = "Depositi";
            CodPagamento.ViewName = "CondizioniPagamento";
            CodPagamento.BrowserFilter = CodPagamento_BrowserFilter;
            // Also called again in OnDataLoaded, so the document flags are reset both at
            // initialisation and after each load.
            this.DisabilitaFlagDocumento();
            // The closure state is display-only and cannot be edited by the user.
            this.StatoChiusura.IsReadOnly = true;
            this.IdVettore.ViewName = "AnagraficaVettori";
            this.IdVettore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.IdVettore.BrowserFilter = IdVettore_BrowserFilter;
            this.CodCausaleIntra.ViewName = "CausaliIntra";
            this.SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
            //trasporti
            this.TipologiaTariffario.ViewName = "TariffarioVettore";
            this.TipologiaTariffario.BrowserFilter = TipologiaTariffario_BrowserFilter;
            this.Network.ViewName = "NetworkVettore";
            this.Network.BrowserFilter = Network_BrowserFilter;
            //righe
            RigheDocumento.BeforeDataEdit = RigheDocumento_BeforeDataEdit;
            // BeforeDelete and AfterDelete bracket the removal of a row, so handling can happen
            // both before it is allowed and after it has happened.
            RigheDocumento.BeforeDelete = RigheDocumento_BeforeDelete;
            RigheDocumento.AfterDelete = RigheDocumento_AfterDelete;
            RigheDocumento.CurrentPositionChanged = RigheDocumento_CurrentPositionChanged;
            // Row details open the "DettagliMovimentazione" item. The entity it shows comes from
            // RigheDocumento_OnDetailGetEntity, and RigheDocumento_OnDetailClose runs when it
            // closes.
            RigheDocumento.DetailItemName = "DettagliMovimentazione";
            RigheDocumento.OnDetailGetEntity = RigheDocumento_OnDetailGetEntity;
            RigheDocumento.OnDetailClose = RigheDocumento_OnDetailClose;

            this.RigheDocumento_ValoreUnitario.BeforeOpen = RigheDocumento_ValoreUnitario_BeforeOpen;
            // With ModalValidation set to false, the unit-value modal ("PrezziArticolo") returns
            // its values without running its own validation. The discount modal ("ScontiArticolo")
            // is configured the same way.
            this.RigheDocumento_ValoreUnitario.ModalValidation = false;
            this.RigheDocumento_ValoreUnitario.ItemName = "PrezziArticolo";
            this.RigheDocumento_Sconti.BeforeOpen = RigheDocumento_Sconti_BeforeOpen;
            this.RigheDocumento_Sconti.ModalValidation = false;
            this.RigheDocumento_Sconti.ItemName = "ScontiArticolo";

            this.RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServizi";
            this.RigheDocumento_Articolo.BrowserFilter = RigheDocumento_Articolo_BrowserFilter;
            
           
            // Row accounts use the same sub-account view, mask formula and browser start as the
            // header ContoClienteFornitore, but with a row-specific filter.
            this.RigheDocumento_ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
            this.RigheDocumento_ContoContabile.Mask = (string)UserContext.Current.ResolveFormula("$MaskConto");
            this.RigheDocumento_ContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
            this.RigheDocumento_ContoContabile.BrowserFilter = RigheDocumento_ContoContabile_BrowserFilter;

            this.RigheDocumento_Listino.ViewName = "ListinoGriglia";
            this.RigheDocumento_Listino.BrowserFilter = RigheDocumento_Listino_BrowserFilter;
            this.RigheDocumento_Commessa.ViewName = "Commesse";
            this.RigheDocumento_Commessa.BrowserFilter = RigheDocumento_Commessa_BrowserFilter;
            this.RigheDocumento_Sottocommessa.ViewName = "SottoCommesse";
            this.RigheDocumento_Sottocommessa.BrowserFilter = RigheDocumento_Sottocommessa_BrowserFilter;
            this.RigheDocumento_Cdc.ViewName = "CentriCosto";
            this.RigheDocumento_Cdc.BrowserFilter = RigheDocumento_Cdc_BrowserFilter;
            this.RigheDocumento_Sottocentro.ViewName = "SottoCentriDiCosto";
            this.RigheDocumento_Sottocentro.BrowserFilter = RigheDocumento_Sottocentro_BrowserFilter;
            // The revision lookup only matters when revisions are managed. OnDataLoaded hides the
            // IdRevisioneSemilavorato column when GestioneRevisioni is off.
            this.RigheDocumento_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
            RigheDocumento_IdRevisioneSemilavorato.BrowserFilter = RigheDocumento_IdRevisioneSemilavorato_BrowserFilter;
            // The first row stock reason gets only a filter here, not a view name. The second one
            // is bound to the "CausaliMagMovimentiNODepToDep" view.
            this.RigheDocumento_CausaleMagazzino.BrowserFilter = RigheDocumento_CausaleMagazzino_BrowserFilter;
            RigheDocumento_Deposito1.ViewName = "Depositi";
            RigheDocumento_Deposito1.BrowserFilter = RigheDocumento_Deposito1_BrowserFilter;
            RigheDocumento_Deposito2.ViewName = "Depositi";
            RigheDocumento_Deposito2.BrowserFilter = RigheDocumento_Deposito2_BrowserFilter;
            this.RigheDocumento_CausaleMagazzino2.ViewName = "CausaliMagMovimentiNODepToDep";
            RigheDocumento_CausaleMagazzino2.BrowserFilter = RigheDocumento_CausaleMagazzino2_BrowserFilter;
            this.RigheDocumento_UnMis.ViewName = "UnitaMisura";

            DichiarazioneIntenti.ViewName = "DichiarazioniIntento";
            DichiarazioneIntenti.BrowserFilter = DichiarazioneIntenti_BrowserFilter;
            DichiarazioneIntenti2.ViewName = "DichiarazioniIntento";
            DichiarazioneIntenti2.BrowserFilter = DichiarazioneIntenti2_BrowserFilter;

            TipoDocumentoPA.ViewName = "TipologieDocumentoPA";

            RigheDocumento_ContoAnaliticoCOM.ViewName = "PianoContiAnaliticoSott";
            // The analytic accounts for jobs (COM) and cost centres (CDC) share the same view,
            // mask, browser start and validity-date filter.
            RigheDocumento_ContoAnaliticoCOM.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigheDocumento_ContoAnaliticoCOM.BrowserStart = UIUtility.BrowserStartPDCA;
            RigheDocumento_ContoAnaliticoCOM.BrowserFilter = RigheDocumento_ContoAnalitico_BrowserFilter;

            RigheDocumento_ContoAnaliticoCDC.ViewName = "PianoContiAnaliticoSott";
            RigheDocumento_ContoAnaliticoCDC.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigheDocumento_ContoAnaliticoCDC.BrowserStart = UIUtility.BrowserStartPDCA;
            RigheDocumento_ContoAnaliticoCDC.BrowserFilter = RigheDocumento_ContoAnalitico_BrowserFilter;

            RigheDocumento_CausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
            RigheDocumento_CausaleAnalitica.BrowserFilter = RigheDocumento_CausaleAnalitica_BrowserFilter;

            RigheDocumento_UnitaBusiness.ViewName = "UnitaBusiness";
            // Business unit and product line are shown on the rows but are always read-only.
            RigheDocumento_UnitaBusiness.IsReadOnly = true;

            RigheDocumento_LineaProdotto.ViewName = "LineeProdotto";
            RigheDocumento_LineaProdotto.IsReadOnly = true;

            this.RigheServiziTrasporto_Servizio.ViewName = "ServiziSpedizione";
            this.RigheServiziTrasporto_Servizio.BrowserFilter = RigheServiziTrasporto_Servizio_BrowserFilter;


            // The cost-centre and job controls are configured last, after all the shared wiring
            // above.
            OnInit_CentriDiCosto();
            OnInit_Commesse();
        }

        /// <summary>
        /// Applies only when AbilitaGestioneDateValidita is on. It adds two parameters on
        /// ANAPianoConti.FineValidita: one for "on or after the user context's DataApplicazione"
        /// and one for "null". ForceWherePattern joins them with OR, so an account with no end date
        /// is still offered. For example, an account whose FineValidita is earlier than
        /// DataApplicazione is excluded, while one with an empty FineValidita is kept. When the
        /// setting is off, no filter is added and every account is listed.
        /// </summary>
        private void RigheDocumento_ContoAnalitico_BrowserFilter( BrowserFilterArg arg )
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// An IdCategoriaVettore of 0 adds no filter, so every tariff type is listed. Any other
        /// value limits the list to types associated with that carrier category in
        /// TRATariffarioVettoriAssociati.
        /// </summary>
        private void TipologiaTariffario_BrowserFilter( BrowserFilterArg arg )
        {
            if (Entity.IdCategoriaVettore != 0)
                arg.Filters.Add(new DataParameter("IdCategoriaVettori", "IdCategoriaVettori", "TRATariffarioVettoriAssociati", DataType.Decimal, Operator.Equal, Entity.IdCategoriaVettore));
        }

        /// <summary>
        /// Works the same way as the tariff filter, but matches the carrier category against
        /// TRANetworkVettoriAssociati.
        /// </summary>
        private void Network_BrowserFilter( BrowserFilterArg arg )
        {
            if (Entity.IdCategoriaVettore != 0)
                arg.Filters.Add(new DataParameter("IdCategoriaVettori", "IdCategoriaVettori", "TRANetworkVettoriAssociati", DataType.Decimal, Operator.Equal, Entity.IdCategoriaVettore));
        }

        /// <summary>
        /// The filter is added unconditionally. Analytic reasons are matched on TipoRipartizione
        /// equal to the entity's TipoRipartoCausaleAnalitica, even when that value is 0.
        /// </summary>
        private void RigheDocumento_CausaleAnalitica_BrowserFilter( BrowserFilterArg arg )
        {
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Decimal, Operator.Equal, Entity.TipoRipartoCausaleAnalitica));
        }

        /// <summary>
        /// Metodo per la visualizzazione dei dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            // The view names are taken from the derived manager's properties on every load and
            // assigned before the base processing runs.
            CodProprieta.ViewName = this.GetViewNameProprietaDocumento;
            this.IdAnagrafica.ViewName = this.GetViewNameAnagrafica;

            base.OnDataLoaded();

            this.DisabilitaFlagDocumento();
            // The exchange rate is set up right after the flags are reset and before any column
            // visibility is computed.
            this.ImpostaCambio();

            // Columns are first shown or hidden according to the property, then by document type,
            // then for row stock fields, and finally the due-date fields are adjusted.
            this.ImpostaVisibilitaColonneDaProprieta();

            this.ImpostaVisibilitaColonneDocumento();
            this.ImpostaVisibilitaColonneMagazzinoSulleRighe();
            this.ImpostaVisibilitaCampiScadenze();


            // The packaging value is limited to a range from 0 up to 99999999999, so negative
            // amounts are out of range.
            this.Imballaggio.MinValue = 0m;
            this.Imballaggio.MaxValue = 99999999999;

            // This snapshot, together with mOldProprieta below, is taken after the visibility
            // setup and describes the document exactly as loaded.
            this.mOldCausaleMagazzino1 = this.Entity.CausaleMagazzino;

            // Only a document created from a template carries ErroriAnagraficaDaDuplicazione. For
            // those documents, the messages are checked at load time.
            if (Entity.FromTemplate)
                this.ControlloMessaggiAnagraficaDaDuplicazione(Entity.ErroriAnagraficaDaDuplicazione);

            this.mOldProprieta = this.Entity.CodiceProprieta;

            mRileggiScadenze = false;

            ImpostaViewNameSezionale();

            // Header stock reasons and warehouses are enabled only for accounting documents, while
            // the second reason and warehouse pair is handled for every document.
            if (Entity.DocumentoContabile)
            {
                AbilitaCausaliDepositi();
            }
            AbilitaCausaliDepositi2();

            // Any document type other than OrdineProduzione hides the Produzione row type from the
            // row-type combo.
            if (Entity.TipoDocumento != Enum.TipologiaDocumento.OrdineProduzione)
                this.RigheDocumento_TipoRiga.HiddenValues.Add((int)Enum.TipoRigaDocumento.Produzione);

            AbilitaIvaEsigibiltaDifferita();

            // The second declaration of intent is editable only when a main declaration is set and
            // its type is Importo. For example, IdDichiarazione 0 gives true, so the field is
            // read-only. IdDichiarazione 7 with type Importo gives false, so the field is
            // editable. IdDichiarazione 7 with any other type gives true, so it is read-only
            // again.
            this.DichiarazioneIntenti2.IsReadOnly = (Entity.IdDichiarazione == 0 || (Entity.IdDichiarazione != 0 && Entity.TipoDichiarazionePrincipale != Enum.TipoDichiarazioneIntento.Importo));

            // Analytic enabling is set first, followed by the job column visibility and then the
            // cost-centre column visibility.
            ImpostaAbilitazioneAnalitica();

            ImpostaVisibilitaColonneCommessa();

            ImpostaVisibilitaColonneCDC();
            if (!Entity.Impostazioni.GestioneRevisioni)
                this.RigheDocumento.HiddenColumns.Add("IdRevisioneSemilavorato");
            
            // Editing of the not-yet-invoiced row quantity follows the entity's
            // AbilitaEditingQuantitaNonFatturata flag, which is re-read on each load.
            RigheDocumento_QtaNonFatturata.IsReadOnly = !Entity.AbilitaEditingQuantitaNonFatturata;

            ImpostaVisibilitaColonneRateiRisconti();
            
            // The authorised-users grid is always read-only. Its two signature columns are also
            // hidden when the SignBook module is not licensed.
            RigheUtentiAut.IsReadOnly = true;
            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.SignBook))
            {
                RigheUtentiAut.HiddenColumns.Add( "FirmaSignBook");
                RigheUtentiAut.HiddenColumns.Add( "TipoFirmatarioSignBook");
            }

            // The carrier fields are enabled as the final step, after all other visibility and
            // read-only settings have been applied.
            AbilitaCampiVettore();
        }
    }
}
