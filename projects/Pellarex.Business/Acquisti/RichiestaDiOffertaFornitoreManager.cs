 /*
  * Runs the form for a supplier request-for-offer document on top of the purchase-document
  * manager, supplying its view names, row type and form hooks. On init it limits both class
  * lookups to the document's registration year and points the status lookups at request-for-offer
  * views. On load it hides or locks accounting, warehouse and numbering fields. Changing the offer
  * class renumbers a new document, and choosing a supplier checks the supplier's qualification
  * class. Row quantities are rounded up to the supplier's minimum multiple, and saving a new
  * document stamps the emission offer state from its EDI properties.
  */
 using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;
using Pellarex.Magazzino;
using System.Data.Common;
using Pellarex.Qualita;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    public class RichiestaDiOffertaFornitoreManager : DocumentoAcquistoManager
    {
        public RichiestaDiOffertaFornitoreManager()
		{
		}
	
		protected override string GetViewNameProprietaDocumento
        {
            get { return "ProprietaRichOffertaAFornitore"; }
        }
	
		protected override string GetItemNameStampa
        {
			get { return "RptStampaRichOffertaFornitore"; }
		}
	
		protected override string GetViewNameAnagrafica
        {
			get { return "AnagraficaFornitori"; }
		}
	
		/// <summary>
		/// Supplies the row type for this document; OnDataSlaveChanged casts the current row back
		/// to this same type to read GestisciMultipli.
		/// </summary>
		protected override RigaDocumentoAcquisto CreateRiga()
        {
			return new RigaDocumentoRichiestaDiOffertaFornitore();
		}

        /// <summary>
        /// Typed view of the inherited mEntity; the explicit cast throws if a different entity type
        /// is loaded and yields null when none is.
        /// </summary>
        public RichiestaDiOffertaFornitoreEntity Entity
		{
			get { return (RichiestaDiOffertaFornitoreEntity)mEntity; }
		}

        /// <summary>
        /// Offer class and row offer-state descriptors are dereferenced in OnInit, so they have to
        /// be assigned before it runs.
        /// </summary>
        public CodeControlDescriptor CodClasseOfferta
		{
			get;
			protected set;
		}

        public CodeControlDescriptor RigheDocumento_StatoOfferta
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// Adds an equality filter on Anno with the registration year, so the lookup lists only
		/// offer classes of the document's year; with no entity the filters are left unchanged.
		/// </summary>
		private void CodClasseOfferta_BrowserFilter(BrowserFilterArg filters)
		{
			if (this.Entity != null)
			{
				filters.Filters.Add(new DataParameter("Anno" , "Anno", null, DataType.Int , Operator.Equal, this.Entity.DataRegistrazione.Year));
			}
		}
		
		/// <summary>
		/// Same year restriction as CodClasseOfferta_BrowserFilter, applied to the purchase-order
		/// class lookup.
		/// </summary>
		private void CodClasse_BrowserFilter(BrowserFilterArg filters)
		{
			if (this.Entity != null)
			{
				filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, this.Entity.DataRegistrazione.Year));
			}

		}

		/// <summary>
		/// Attaches the year filters to both class lookups and sets their views, then points the
		/// header and row offer-state lookups at their views; the row column's browser start is
		/// delegated to UIUtility.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			this.CodClasseOfferta.BrowserFilter = CodClasseOfferta_BrowserFilter;
			this.CodClasseOfferta.ViewName = "CodClasseRichOfferteForn";
			this.CodClasse.BrowserFilter = CodClasse_BrowserFilter;
			this.CodClasse.ViewName = "CodClasseOrdiniPassivi";
			this.IdStatoOfferta.ViewName = "StatoRichiestaOffertaFornitore";
            this.RigheDocumento_StatoOfferta.ViewName = "StatoOffertaFornitoreGriglia";
            this.RigheDocumento_StatoOfferta.BrowserStart = RigheDocumento_StatoOfferta_BrowserStart;
        }

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			this.ImpostaVisibilitaCampiRichiestaDiOffertaAFornitore();
            // Once numbering is assigned the offer class is locked, so a later class change cannot
            // reach the renumbering in OnDataChanged_CodClasseOfferta.
            this.CodClasseOfferta.IsReadOnly = this.Entity.NumerazioneGiaAssegnata;
        }

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

            // A class change renumbers a new document, and a supplier change runs the
            // qualification check; if clearing the supplier there raises this event again, the
            // check exits because the id is no longer positive.
            switch (e.Property)
            {
                case "ClasseOfferta":
                    this.OnDataChanged_CodClasseOfferta();
                    break;
                case "IdAnagrafica":
                    this.CheckClasseQualificazione();
                    break;
                default:
                    break;
            }
		}

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "TrasformaOfferta":
                    // Blocks transformation while authorization is pending, rejected or awaiting
                    // signature, and while the entity is new or has unsaved changes; any other
                    // state on a stored, unchanged document allows it.
                    if (this.Entity.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare || this.Entity.StatoAutorizzazione == StatoAutorizzazione.Rifiutato || this.Entity.StatoAutorizzazione == StatoAutorizzazione.PerLaFirma || this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified) return false;
                   else
                    {
                       return true;
                    }
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
		{
            // The base handler runs first for every action, and the local cases below run after
            // it.
            base.OnAction(action);

            switch (action)
            {
                case "ImportatoreRichiesteDiAcquisto":
                    this.ApriImportatore("ImportatoreRichiesteDiAcquisto", TipologiaDocumento.RichiestaDiOffertaFornitore, false);
                    break;
                case "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore":
                    this.ApriImportatore("ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore", TipologiaDocumento.OffertaDiVendita, false);
                    break;
                case "TrasformaOfferta":
                    // The server builds the transformation entity from the document's property
                    // code and order class; the offer id and property are then copied onto the
                    // returned entity before the modal opens.
                    GenericParamEntity param = new GenericParamEntity();
                    param.Parameters.Add(new DataParameter("ProprietaOfferta", DataType.String, this.Entity.CodiceProprieta));
                    param.Parameters.Add(new DataParameter("ClasseOrdine", DataType.String, this.Entity.ClasseOrdine));
                    
                 
                    TrasformaRichiestaOffertaFornitoreEntity trsEntity = this.mServerCommand.GetEntity<TrasformaRichiestaOffertaFornitoreEntity>("TrasformaRichiestaOffertaFornitore", param);
                    trsEntity.IdOfferta = this.Entity.IdDocumento;
                    trsEntity.ProprietaOfferta = this.Entity.CodiceProprieta;
                    ResultEntity result = this.ClientCommand.ShowModal<ResultEntity>("TrasformaRichiestaOffertaFornitore", trsEntity, null, null, false);
                    // Only a non-null result carrying info messages marks the document closed with
                    // zero quantity and shows those messages; otherwise the document is left as it
                    // was.
                    if (result != null && result.MessageList.HasInfos)
                    {
                        this.Entity.StatoChiusura = StatoChiusuraDocumento.ZeroQuantita;

                        this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata", -1), result.MessageList);
                    }
                    break;
                default:
                    break;
            }
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			switch (e.DataSlave)
			{
				case "RigheDocumento":
                    RigaDocumentoRichiestaDiOffertaFornitore row = e.CurrentItem as RigaDocumentoRichiestaDiOffertaFornitore;
                    // For rows with multiples management, a warning is shown and the quantity is
                    // rounded up before the base handler sees the change. The warning appears even
                    // when the entered quantity is already a multiple.
                    if (e.Property == "Quantita")
                    {
                        if (row.GestisciMultipli)
                        {
                            MessageList messages = new MessageList();
                            messages.Add(new MessageItem("Esiste la Gestione Multipli per questo articolo. E' stata cambiata la quantità al multiplo superiore", -1, MessageType.Warning));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);
                            row.Quantita = CalcoloMultiplo(row.Articolo, this.Entity.IdAnagrafica, row.Quantita);
                        }
                        base.OnDataSlaveChanged(e);
                    }
                    else
                        base.OnDataSlaveChanged(e);


					break;
				case "CodaOfferta":
                    // The header offer state's browser description is pushed to the rows through
                    // SetStatoOffertaRighe, or an empty string when there is no browser result.
                    // Changes on CodaOfferta never reach the base handler.
                    if (e.Property == "IdStatoOfferta")
                    {
                        if (this.IdStatoOfferta.LastBrowserResult != null)
                        {
                            this.Entity.SetStatoOffertaRighe(this.IdStatoOfferta.LastBrowserResult.Description);   
                        }
                        else
                            this.Entity.SetStatoOffertaRighe(string.Empty);
                    }
                    break;
				default:
					base.OnDataSlaveChanged(e);
					break;

			}
		}

        private void RigheDocumento_StatoOfferta_BrowserStart(BrowserStartArg arg)
        {
            UIUtility.BrowserStartStatoOfferte(arg);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                // Both importers need a supplier: an error tied to IdAnagrafica is added when it
                // is 0. A null base list is replaced so the error can be added.
                case "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore":
                case "ImportatoreRichiesteDiAcquisto":
                    MessageList list = base.OnBeforeAction(action);
                    if (list == null)
                        list = new MessageList();

                    if (this.Entity.IdAnagrafica == 0)
                    {
                        MessageItem item = new MessageItem("Impostare il fornitore", -1, "IdAnagrafica", MessageType.Error);
                        list.Add(item);
                    }
                    return list;
                case "Save":
                    // The offer state is filled in before the base save checks run, so those
                    // checks see the updated header and rows.
                    this.AggiornaStatoOfferta();
                    return base.OnBeforeAction(action);
                default:
                    return base.OnBeforeAction(action);
            }
        }

        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity param = base.ImpostaOperazioniDocumentiParamEntity();

            // Forces numbering on whatever the base parameters hold.
            param.NumeraDocumento = true;

            return param;
        }

        /// <summary>
        /// Runs only when the Quality module is licensed and a supplier is set. If the supplier's
        /// class is valid and does not admit requests for offer, an error is shown and the supplier
        /// is cleared.
        /// </summary>
        protected virtual void CheckClasseQualificazione()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && this.Entity.IdAnagrafica > 0)
            {
                AnagraficaFornitore anFornitore = AlbeTorCommon.GetAnagraficaFornitore(this.mServerCommand.AlbeTor, this.Entity.IdAnagrafica);
                if (anFornitore.IsValid)
                {
                    ClasseQualificazioneFornitore classe = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(this.mServerCommand.AlbeTor, anFornitore.CodClasseQualificazione);
                    if (classe.IsValid && !classe.AmmetteRDO)
                    {
                        MessageList messages = new MessageList();
                        messages.Add(new MessageItem("Il fornitore ha una classe di qualificazione che non permette l'emissione di una richiesta di offerta.", -1, MessageType.Error));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);
                        this.Entity.IdAnagrafica = 0;
                    }
                }
            }
        }

        private void OnDataChanged_CodClasseOfferta()
        {
            // Only new documents get a number here; stored documents keep theirs.
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                this.Entity.NumeroDocumento = this.GetNumeroDocumento();   
            }
        }

        private void ImpostaVisibilitaCampiRichiestaDiOffertaAFornitore()
        {
            // Locks or hides the order state, warehouse, registration, print, invoicing, due-date,
            // reference, batch, VAT date, accrual date and protocol fields.
            this.StatoOrdine.IsReadOnly = true;
            this.OperazioniDocumento.HiddenValues.Add("Magazzino");
            this.OperazioniDocumento.HiddenValues.Add("Registrato");
            this.OperazioniDocumento.HiddenValues.Add("Stampato");
            this.OpzioniContabili.HiddenValues.Add("SegueFattura");
            this.OpzioniContabili.HiddenValues.Add("Accompagnatoria");
            this.OpzioniScadenze.ReadonlyValues.Add("ScadenzeManuali");
            this.OpzioniScadenze.ReadonlyValues.Add("ScadenzeModificate");
            this.Riferimento.IsReadOnly = true;
            this.Partita.IsReadOnly = true;
            this.DataIva.IsReadOnly = true;
            this.DataCompetenza.IsReadOnly = true;
            this.Protocollo.IsReadOnly = true;
        }

        private void AggiornaStatoOfferta()
        {
            // Applies only to new documents with at least one row. The header state takes the EDI
            // emission state only when that state is positive and the header has none yet, but the
            // row states are always overwritten with the EDI description.
            if (this.Entity.EntityState == CardEntityState.Added && this.Entity.RigheDocumento.Count > 0)
            {
                int idStato = this.Entity.ProprietaEDI.StatoOffertaEmissione;
                if (idStato > 0 && this.Entity.CodaOfferta.IdStatoOfferta <= 0)
                {
                    this.Entity.CodaOfferta.IdStatoOfferta = idStato;
                }
                this.Entity.SetStatoOffertaRighe(this.Entity.ProprietaEDI.DescrizioneStatoOffertaEmissione);
            }
        }

        /// <summary>
        /// Rounds up to the next multiple of the supplier's minimum orderable quantity for the
        /// item. For example, with a minimum of 12, an entry of 30 leaves remainder 6 and returns
        /// 30 + 12 - 6 = 36, while 24 is returned unchanged. A zero minimum or a zero quantity
        /// returns the input as it is.
        /// </summary>
        private decimal CalcoloMultiplo(string articolo, int idAnagrafica, decimal qtaInserita)
        {
            decimal qtaMinima = AlbeTorCommon.GetProdottiClientiFornitori(this.mServerCommand.AlbeTor, articolo, idAnagrafica, TipoAnagrafica.Fornitore).QuantitaMinimaOrdinabile;
            if (qtaMinima == 0 || qtaInserita % qtaMinima == 0 || qtaInserita == 0) return qtaInserita;
            decimal numRest = qtaInserita % qtaMinima;
            return qtaInserita + qtaMinima - numRest;
        }
    }
}
