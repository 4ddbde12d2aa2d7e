/*
 * Configures the sales-document screen: it links lookup controls to their data views and filters,
 * adapts control states when a document loads, and dispatches toolbar and row actions. OnInit runs
 * once to give each lookup its view name and filter callback. OnDataLoaded runs after every load
 * and recomputes read-only, visibility and view settings from the loaded entity and licensed
 * modules. Most filter callbacks read the current Entity when a lookup opens, so they see the
 * registration date, party and settings as they are then. OnAction calls the base handler first
 * and then handles the actions specific to sales documents.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Security.Principal;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.EstroAF;
namespace Pellarex.Vendite
{
	public partial class DocumentoVenditaManager : DocumentoOperativoManager
	{
	    #region Attributi e Propeties

        /// <summary>
        /// Copied from Entity.TipoDocumentoPrepagati on each data load, so it matches the most
        /// recently loaded document.
        /// </summary>
        private TipoOrdinePrepagati mTipoDocumentiPrepagati;

        /// <summary>
        /// Casts the base mEntity to the sales entity type. The cast is a hard cast: a non-null
        /// entity of another type throws InvalidCastException, while null comes back as null.
        /// </summary>
        public DocumentoVenditaEntity Entity
        {
            get
            {
                return (DocumentoVenditaEntity)mEntity;
            }
        }

        /// <summary>
        /// OnInit gives this lookup and IdAgente2, IdCapoArea1 and IdCapoArea2 the same agents
        /// view, browser start and validity-date filter.
        /// </summary>
        public CodeControlDescriptor IdAgente { get; protected set; }

        public CodeControlDescriptor IdAgente2 { get; protected set; }

	    public CodeControlDescriptor IdCapoArea1 { get; protected set; }

	    public CodeControlDescriptor IdCapoArea2 { get; protected set; }

	    public ControlDescriptor AgentiinTesta { get; protected set; }

        public ControlDescriptor Priorita { get; protected set; }
        public ControlDescriptor SchedaDiTrasposto { get; protected set; }

        /// <summary>
        /// The owner, committente and carrier lookups get a validity filter in OnInit. IdCaricatore
        /// gets only a view name and a browser start.
        /// </summary>
        public CodeControlDescriptor IdProprietarioMerce { get; protected set; }
        public CodeControlDescriptor IdCommittente { get; protected set; }
        public CodeControlDescriptor IdVettoreSchedaTrasporto { get; protected set; }
        public CodeControlDescriptor IdCaricatore { get; protected set; }

	    public ModalControlDescriptor DettaglioAgenti { get; protected set; }

        public CodeControlDescriptor RigheDocumento_ListinoAcquisto { get; protected set; }
	    public CodeControlDescriptor RigheDocumento_RagioneSociale { get; protected set; }

	    public ControlDescriptor RiferimentiPA { get; protected set; }
        public ControlDescriptor RiferimentiPA2 { get; protected set; }
        public ControlDescriptor RiferimentiPA3 { get; protected set; }
        public ControlDescriptor RiferimentiPA4 { get; protected set; }
        public ControlDescriptor ControlliPA { get; protected set; }

        public ComboControlDescriptor StatoDocumentoPA { get; protected set; }

        public ControlDescriptor RiferimentoTipoDocumento { get; protected set; }
        public ControlDescriptor CodiceDestinatario { get; protected set; }

        public CodeControlDescriptor Opportunita { get; protected set; }
        public ControlDescriptor SoggettoARitenutaAccontoAttiva { get; protected set; }

        public CodeControlDescriptor CDTipoRitenuta { get; protected set; }
        public CodeControlDescriptor CDCausalePagamento { get; protected set; }

        public ControlDescriptor CalcoliManuali { get; protected set; }
        public ControlDescriptor RitenutaRicevutaFiscale { get; protected set; }
        public CodeControlDescriptor IdAnagraficaRiferimento { get; protected set; }
        public CodeControlDescriptor IdAnagraficaSpedizione { get; protected set; }
        public CodeControlDescriptor RiferimentoDocumento { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Iva { get; protected set; }
        public CodeControlDescriptor RigheDocumento_IdConfigurazioneSemilavorato { get; protected set; }

        public ControlDescriptor SuperBonus { get; protected set; }
        public ControlDescriptor EscludiMargine { get; protected set; }

        public NumericControlDescriptor CostoEsportato { get; protected set; }

        public ControlDescriptor CampiVettore { get; protected set; }

        #endregion

        #region Costruttori

        public DocumentoVenditaManager()
        {
        }

        #endregion

        #region Metodi virtuali

        /// <summary>
        /// Runs the base load handling first, so the settings below are applied on top of the base
        /// state rather than overwritten by it.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            mTipoDocumentiPrepagati = Entity.TipoDocumentoPrepagati;
            if (Entity != null)
            {
                // Passes the negation of the queue's AbilitaSchedaDiTrasporto setting, so the
                // argument is true when the transport sheet is not enabled.
                AbilitaControlliSchedaDiTrasporto(!Entity.CodaDocumento.AbilitaSchedaDiTrasporto);
                ImpostaViewNameSchedaDiTrasporto();
            }

            // Documents created from a template pass the credit-limit errors collected during
            // duplication on to ControlloMessaggiFidoDaDuplicazione.
            if (Entity.FromTemplate)
            {
                ControlloMessaggiFidoDaDuplicazione(Entity.ErroriFidoDaDuplicazione);
            }

            // For the BuoniOrdine prepaid type, the row article lookup searches the services view
            // instead of its default view.
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.BuoniOrdine)
                RigheDocumento_Articolo.ViewName = "AnagraficaServizi";

            ImpostaVisibilitaColonneConai();
            ImpostaTipoRiga();
            AbilitaOpportunita();
            AbilitaIntrastat();
            AbilitaControlliPA();
            AbilitaRiferimentiPA();
            AbilitaControlliSuperBonus();

            // When the Infragruppo module is not licensed, this block does not run and the
            // read-only state of ContoClienteFornitore is left as it was.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo))
            {
                // The account is locked if either the counterparty type or the party type is
                // IntercompanyAvanzata. Checking both covers documents where only one of the two
                // carries that value.
                if (Entity.TipologiaControparte == TipoAnagraficaOperativa.IntercompanyAvanzata ||
                    Entity.TipologiaAnagrafica == TipoAnagrafica.IntercompanyAvanzata)
                {
                    ContoClienteFornitore.IsReadOnly = true;
                }
                else
                {
                    // Reset explicitly, because a previously loaded intercompany document may have
                    // left the control read-only.
                    ContoClienteFornitore.IsReadOnly = false;
                }
            }

            AbilitaControlliRitenutaAcconto();
            ImpostaVisibilitaColonnaSoggettoRitenutaAcconto();
            ImpostaVisibilitaColonneAgenti();
            AbilitazioneGestioneDestini();
            AbilitaControlliFatturazioneDestini();
            AbilitazioneAgentiInTesta();
        }


        /// <summary>
        /// Calls the base initialisation first, then attaches view names and filter callbacks. The
        /// callbacks run later, each time a lookup is opened, and read Entity at that moment.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            idIndirizzoFattura.ViewName = "AnagraficaIndirizziClienti";
            idIndirizzoFattura.BrowserFilter = idIndirizzoFattura_BrowserFilter;
            IdIndirizzoMerce.ViewName = "AnagraficaIndirizziClienti";
            IdIndirizzoMerce.BrowserFilter = IdIndirizzoMerce_BrowserFilter;

            IdAgente.ViewName = "AnagraficaAgenti";
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente.BrowserFilter = IdAgente_BrowserFilter;
            IdAgente2.ViewName = "AnagraficaAgenti";
            IdAgente2.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente2.BrowserFilter = IdAgente_BrowserFilter;
            IdCapoArea1.ViewName = "AnagraficaAgenti";
            IdCapoArea1.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdCapoArea1.BrowserFilter = IdAgente_BrowserFilter;
            IdCapoArea2.ViewName = "AnagraficaAgenti";
            IdCapoArea2.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdCapoArea2.BrowserFilter = IdAgente_BrowserFilter;
            CodTipologiaFat.ViewName = "TipologieFatturazione";

            StatoOrdine.ViewName = "StatoOrdineATT";

            IdProprietarioMerce.ViewName = "AnagraficaClienti";
            IdProprietarioMerce.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdProprietarioMerce.BrowserFilter = IdProprietarioMerce_BrowserFilter;
            IdCommittente.ViewName = "AnagraficaClienti";
            IdCommittente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdCommittente.BrowserFilter = IdCommittente_BrowserFilter;
            IdVettoreSchedaTrasporto.ViewName = "AnagraficaVettori";
            IdVettoreSchedaTrasporto.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdVettoreSchedaTrasporto.BrowserFilter = IdVettoreSchedaTrasporto_BrowserFilter;
            IdCaricatore.ViewName = "AnagraficaCaricatori";
            IdCaricatore.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            // RigheDocumento_BeforeDelete is called before a document row is deleted.
            RigheDocumento.BeforeDelete = RigheDocumento_BeforeDelete;

            RigheDocumento_RagioneSociale.ViewName = "AnagraficaFornitori";
            RigheDocumento_RagioneSociale.BrowserFilter = RigheDocumento_RagioneSociale_BrowserFilter;
            RigheDocumento_ListinoAcquisto.BrowserFilter = RigheDocumento_ListinoAcquisto_BrowserFilter;
            RigheDocumento_ListinoAcquisto.ViewName = "ListinoGrigliaFornitore";

            TipoDocumentoPA.ViewName = "TipologieDocumentoPA";
            TipoDocumentoPA.BrowserFilter = TipoDocumentoPA_BrowserFilter;

            Opportunita.ViewName = "Opportunita";
            Opportunita.BrowserFilter = Opportunita_BrowserFilter;

            IdAnagraficaRiferimento.ViewName = "AnagraficaClienti";
            IdAnagraficaRiferimento.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagraficaRiferimento.BrowserFilter = IdAnagraficaRiferimento_BrowserFilter;
            IdAnagraficaSpedizione.ViewName = "AnagraficaClienti";
            IdAnagraficaSpedizione.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagraficaSpedizione.BrowserFilter = IdAnagraficaSpedizione_BrowserFilter;

            // The VAT lookup on rows gets a validity-date filter. The configuration lookup is
            // filtered by the article of the current row.
            RigheDocumento_Iva.ViewName = "AliquoteIvaNonIndetraibili";
            RigheDocumento_Iva.BrowserFilter = RigheDocumento_Iva_BrowserFilter;
            RigheDocumento_IdConfigurazioneSemilavorato.ViewName = "ConfigurazioniProdotto";
            RigheDocumento_IdConfigurazioneSemilavorato.BrowserFilter = RigheDocumento_IdConfigurazioneSemilavorato_BrowserFilter;

            // These two lookups get only a view name and no filter callback.
            CDTipoRitenuta.ViewName = "TipiRitenute";
            CDCausalePagamento.ViewName = "CausaliPagamento";
        }

        /// <summary>
        /// Applies only when validity-date management is on. The two named parameters are joined
        /// with OR through ForceWherePattern, so a VAT rate is listed if its end of validity is on
        /// or after the registration date or is empty.
        /// </summary>
        private void RigheDocumento_Iva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// New documents (state Added) get no filter. Otherwise the validity condition is appended
        /// with += to whatever pattern is already there.
        /// </summary>
        private void IdAnagraficaSpedizione_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity != null && Entity.EntityState != CardEntityState.Added)
            {
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    arg.Filters.ForceWherePattern += "(FineValidita OR FineValiditaNulla)";
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
                }
            }
        }

        /// <summary>
        /// Filters only for documents that are not in state Added. The party-link condition and the
        /// validity condition are built step by step into a single pattern.
        /// </summary>
        private void IdAnagraficaRiferimento_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity != null && Entity.EntityState != CardEntityState.Added)
            {
                if (Entity.Impostazioni.AbilitaGestioneDestini)
                {
                    // With destination management on, the list keeps parties matching either the
                    // document's own IdAnagrafica or its linked billing party.
                    arg.Filters.ForceWherePattern = "(IdAnagrafica OR IdAnagraficaFatturazione) ";
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                    arg.Filters.Add(new DataParameter("IdAnagraficaFatturazione", "IdAnagrafica", "STDAnagrafiche", DataType.Int, Operator.Equal, Entity.IdAnagraficaFatturazioneCollegata));
                }

                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    // If the destination condition was set, the validity condition is joined with
                    // AND. With both settings on, the pattern becomes "(IdAnagrafica OR
                    // IdAnagraficaFatturazione) AND (FineValidita OR FineValiditaNulla)".
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern += "AND (FineValidita OR FineValiditaNulla)";
                    }
                    else
                    {
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                    }
                    arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
                }
            }
        }

        /// <summary>
        /// When IdAnagrafica is 0, the party condition is skipped, so opportunities are limited
        /// only by party type and the date window. The window keeps opportunities whose DataInizio
        /// is on or before and whose DataFine is on or after the registration date.
        /// </summary>
        private void Opportunita_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdAnagrafica != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "CRMOpportunita", DataType.Int, Operator.Equal, Entity.TipologiaAnagrafica));
            arg.Filters.Add(new DataParameter("DataInizio", "DataInizio", "CRMOpportunita", DataType.Date, Operator.LessEqual, Entity.DataRegistrazione));
            arg.Filters.Add(new DataParameter("DataFine", "DataFine", "CRMOpportunita", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
        }

        /// <summary>
        /// Keeps goods-shipping addresses. When Entity is null, the address type is the only
        /// condition. Subclasses can override this callback, and the one below, to change the
        /// filtering.
        /// </summary>
        protected virtual void IdIndirizzoMerce_BrowserFilter(BrowserFilterArg arg)
		{
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SpedizioneMerce));
            if (Entity != null)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
        }

        /// <summary>
        /// Same as the shipping-address filter, but for billing addresses.
        /// </summary>
        protected virtual void idIndirizzoFattura_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.Fatturazione));
            if (Entity != null)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
        }

        /// <summary>
        /// Used by all four agent and area-manager lookups. It keeps agents whose end of validity
        /// is on or after the registration date or is empty.
        /// </summary>
        private void IdAgente_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual,
                    Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// The automatic-closing condition replaces the base payment filter rather than adding to
        /// it, so the base conditions are not applied in that case.
        /// </summary>
        protected override void CodPagamento_BrowserFilter(BrowserFilterArg arg)
        {
            //Se la causale è soggetta a ritenuta d'acconto allora escludo le condizioni di pagamento con chiusura automatica
            if (Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva)
                arg.Filters.Add(new DataParameter("ChiusuraAutomaticaScadenze", "ChiusuraAutomaticaScadenze", null, DataType.Boolean, Operator.Equal, false));
            else
                base.CodPagamento_BrowserFilter(arg);
        }

        /// <summary>
        /// Passes the party type configured on the document queue for the goods owner to the shared
        /// validity filter. The committente filter below does the same with its own type.
        /// </summary>
        private void IdProprietarioMerce_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraDataValiditaAnagrafica(arg, Entity.CodaDocumento.TipoProprietarioMerce);
        }

        private void IdCommittente_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraDataValiditaAnagrafica(arg, Entity.CodaDocumento.TipoCommittente);
        }

        /// <summary>
        /// Carrier lookup for the transport sheet, with the same validity pattern used for agents
        /// but applied to the carriers table.
        /// </summary>
        private void IdVettoreSchedaTrasporto_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual,
                    Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Supplier lookup on rows, with the same validity pattern applied to the suppliers table.
        /// </summary>
        private void RigheDocumento_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual,
                    Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Purchase price lists are always filtered by whether prices include VAT, using
        /// Entity.ValoreUnitarioIvato. A currency condition is then appended with AND.
        /// </summary>
        private void RigheDocumento_ListinoAcquisto_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "Ivato ";
            arg.Filters.Add(new DataParameter("Ivato", "Ivato", null, DataType.Boolean, Operator.Equal, Entity.ValoreUnitarioIvato));
            // For a document whose currency differs from the base currency, the code column is
            // qualified with the STDViewListiniTestaFornitore view. Otherwise the unqualified
            // CodDivisa is used. Both branches compare against Entity.Divisa, giving patterns
            // "Ivato AND DivisaDocumento" or "Ivato AND CodDivisa".
            if (Entity.Divisa != Entity.ValutaBase.Divisa)
            {
                arg.Filters.ForceWherePattern += "AND DivisaDocumento";
                arg.Filters.Add(new DataParameter("DivisaDocumento", "CodDivisa", "STDViewListiniTestaFornitore", DataType.String, Operator.Equal,
                    Entity.Divisa));
            }
            else
            {
                arg.Filters.ForceWherePattern += "AND CodDivisa";
                arg.Filters.Add(new DataParameter("CodDivisa", "CodDivisa", null, DataType.String, Operator.Equal, Entity.Divisa));
            }
        }

        /// <summary>
        /// Limits product configurations to the article of the grid's current row, so the result
        /// depends on which row is current when the lookup opens.
        /// </summary>
        private void RigheDocumento_IdConfigurazioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
	    {
	         RigaDocumentoOperativo riga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
            arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGConfigurazioniProdottoTeste", DataType.String, Operator.Equal,
                riga.Articolo));
        }

        /// <summary>
        /// Lists every PA document type except the six codes named here. Each code has its own
        /// NotEqual parameter, and the pattern joins them with AND.
        /// </summary>
        private void TipoDocumentoPA_BrowserFilter(BrowserFilterArg arg)
	    {
            arg.Filters.ForceWherePattern = "TD07 AND TD08 AND TD09 AND TD10 AND TD11 AND TD28";
            arg.Filters.Add(new DataParameter("TD07", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD07"));
            arg.Filters.Add(new DataParameter("TD08", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD08"));
            arg.Filters.Add(new DataParameter("TD09", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD09"));
            arg.Filters.Add(new DataParameter("TD10", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD10"));
            arg.Filters.Add(new DataParameter("TD11", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD11"));
            arg.Filters.Add(new DataParameter("TD28", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD28"));
        }


        /// <summary>
        /// The base handler runs for every action before the switch. Actions not listed here get
        /// only the base handling.
        /// </summary>
        protected override void OnAction(string action)
		{
			base.OnAction(action);
			// Read once and shared by the row-level actions (agents, CONAI, barcode, configurator,
			// bill of materials, row RAEE).
			RigaDocumentoVendita riga = RigheDocumento.CurrentItem as RigaDocumentoVendita;
			switch (action)
			{
				case "CMEsplodiContributoRAEE":
				    // Removes the existing RAEE contribution rows, sets the newly computed ones
				    // from AlbeTorVendite, and then recalculates the totals.
				    Entity.EliminaRigheContributiRaee();
					Entity.SetRigheContributiRAEE(AlbeTorVendite.GetContributiRAEEVendite(mServerCommand.AlbeTor, Entity));
                    CalcolaTotali(false);
					break;

				case "FidoCliente":
					VisualizzaFidoCliente();
					break;
				
				case "CMDettaglioAgenti":
					VisualizzaDettaglioAgenti(riga);
					break;

                case "CMDettaglioConai":
                    VisualizzaDettaglioConai(riga);
                    break;

                // Both barcode imports use the current row's id and differ only in the import
                // type: typed codes or a file.
                case "CMImportaBarCode":
                    ImportaRigheDaBarCode(riga.IdRiga, TipoImportazioneBarCode.BarCode);
                    break;

                case "CMImportaBarCodeDaFile":
                    ImportaRigheDaBarCode(riga.IdRiga, TipoImportazioneBarCode.File);
                    break;

                case "CMConfiguratoreProdotto":
                    ApriConfiguratoreProdotto(riga);
                    break;
                case "AllegaPDF":
                    ApriAllegaPDF();
                    break;
                case "SKEsplosioneDistintaBase":
                    EsplosioneDistintaBaseSK(riga);
                    break;
                case "RicercaPartitaIVA":
                    ApriModaleDigitalHub();
				    break;
                case "RegistroMovimentiIvaMargineGlobale":
                    ApriRegistrazioniMargineGlobale();
                    break;
                // Row-level variant: the current row is passed to both the delete and the set
                // call.
                case "CMRigaEsplodiRAEE":
                    Entity.EliminaRigheContributiRaee(riga);
                    Entity.SetRigheContributiRAEE(AlbeTorVendite.GetContributiRAEEVendite(mServerCommand.AlbeTor, Entity), riga);

                    break;
            }
		}

		#endregion
	}
}
