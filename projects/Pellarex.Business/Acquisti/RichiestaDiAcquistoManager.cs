/*
 * Specializes the purchase-document manager for purchase requests by supplying the view, print and
 * registry names the base class asks for and by reacting to the base lifecycle hooks. On load it
 * hides some operation flags, row types and provenance values, sets the supplier lookup view and
 * locks the class code once numbering is assigned. When a row's article or supplier changes, it
 * fetches prices and discounts through AlbeTorOperativo, writes them into the row and recomputes
 * row and document totals. A supplier change also triggers a quality-class check that can clear
 * that supplier again. The supplier lookup view on rows follows the current row's provenance and
 * is refreshed on slave changes and on row navigation.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using FrameworkEstroAF = Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Classe manager base per le richieste di acquisto.
    /// </summary>
    public class RichiestaDiAcquistoManager : DocumentoAcquistoManager
    {
        #region Constructors

        /// <summary>
        /// Costruttore.
        /// </summary>
        public RichiestaDiAcquistoManager()
            : base()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Proprietà della vista Master.
        /// </summary>
        protected override string GetViewNameProprietaDocumento => "ProprietaRichDiAcquisto";

        /// <summary>
        /// Nome della vista di stampa.
        /// </summary>
        protected override string GetItemNameStampa => "RptStampaRichAcquisto";

        /// <summary>
        /// View name per l'anagrafica.
        /// </summary>
        protected override string GetViewNameAnagrafica => "AnagraficaFornitori";

        /// <summary>
        /// Nuova riga di un documento acquisto.
        /// </summary>
        /// <returns></returns>
        protected override RigaDocumentoAcquisto CreateRiga() => new RigaDocumentoRichiestaDiAcquisto();

        /// <summary>
        /// Entity per le richieste di acquisto.
        /// </summary>
        public RichiestaDiAcquistoEntity Entity => (RichiestaDiAcquistoEntity)mEntity;

        /// <summary>
        /// Descrittore per il combobox "Provenienza" delle righe di una RDA.
        /// </summary>
        public ComboControlDescriptor RigheDocumento_TipoProvenienza { get; protected set; }

        /// <summary>
        /// Descrittore per il campo "RagioneSociale" delle righe di una RDA.
        /// </summary>
        public CodeControlDescriptor RigheDocumento_RagioneSociale { get; protected set; }

        #endregion

        #region Events handlers

        /// <summary>
        /// Browser filter for the class-code lookup: it keeps only classes whose Anno equals the
        /// year of the document's registration date, so a request registered in year N offers only
        /// classes of year N. With no entity loaded, no filter is added and the lookup stays
        /// unfiltered.
        /// </summary>
        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            if (this.Entity != null)
            {
                //setto il filtro sull'anno del documento     
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, FrameworkEstroAF.Operator.Equal, this.Entity.DataRegistrazione.Year));
            }
        }

        private void RigheDocumento_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
        {
            // gestione date con Ini ed End di validità-----------
            if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // The forced pattern refers to the two parameters below by their names and joins
                // them with OR, so a supplier qualifies when its end of validity is on or after
                // the registration date or is not set at all.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, FrameworkEstroAF.Operator.GreatEqual, this.Entity.DataRegistrazione));
                // Both parameters target the same FineValidita column of STDAnagraficaFornitori;
                // their distinct first names are what the where pattern refers to, and Equal with
                // a null value matches the missing end date.
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, FrameworkEstroAF.Operator.Equal, null));
            }
        }

        #endregion

        #region Public & protected methods

        /// <summary>
        /// Inizializzazioni del manager.
        /// </summary>
        public override void OnInit()
        {
            // Wires the two browser filters above to their lookups and points the class-code
            // lookup at the purchase-request class view.
            base.OnInit();
            this.CodClasse.BrowserFilter = CodClasse_BrowserFilter;
            this.CodClasse.ViewName = "CodClasseRichiesteDiAcquisto";
            this.RigheDocumento_RagioneSociale.BrowserFilter = this.RigheDocumento_RagioneSociale_BrowserFilter;
        }

        /// <summary>
        /// OnDataLoaded
        /// </summary>
        protected override void OnDataLoaded()
        {
            // After the base load, applies the request-specific visibility and provenance
            // restrictions, then sets the supplier view for no current row, which selects
            // AnagraficaFornitori.
            base.OnDataLoaded();

            ImpostaVisibilitaCampiRichiestaDiAcquisto();
            ImpostaTipoProvenienza();
            this.ImpostaViewNameFornitore(null);

            // Once the entity reports its numbering as assigned, the class code becomes read-only,
            // since changing the class is what recomputes the document number in
            // OnDataChanged_CodClasse.
            CodClasse.IsReadOnly = Entity.NumerazioneGiaAssegnata;
        }

        /// <summary>
        /// OnDataChanged
        /// </summary>
        /// <param name="e">DataChangedEventArgs.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // A change of ClasseRDA recomputes the number only for documents not yet saved;
                // see OnDataChanged_CodClasse.
                case "ClasseRDA":
                    this.OnDataChanged_CodClasse();
                    break;
            }
        }

        /// <summary>
        /// OnAction
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                // Opens the importer with the OffertaDiVendita document type; OnBeforeAction adds
                // a warning for this same action when no supplier is set on the header.
                case "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore":
                    ApriImportatore("ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore", Enum.TipologiaDocumento.OffertaDiVendita, false);
                    break;
            }
        }

        /// <summary>
        /// Gestione del evento "OnDataSlaveChanged".
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            string dataSlave = e.DataSlave;
            // Only changes on the RigheDocumento slave are handled. The supplier view is refreshed
            // from the current row before the changed property is examined, so a provenance change
            // also switches the lookup between AnagraficaFornitori and AnagraficaTerzisti.
            if (dataSlave == nameof(RigheDocumento))
            {
                var riga = this.RigheDocumento.CurrentItem as RigaDocumentoRichiestaDiAcquisto;
                this.ImpostaViewNameFornitore(riga);

                switch (e.Property)
                {
                    case "Articolo":
                        // With no current row there is nothing to price, so the method stops here.
                        if (riga == null)
                        {
                            return;
                        }

                        // Any price list bound to the row earlier is cleared before new prices are
                        // fetched for the changed article.
                        riga.TipoListino = Enum.TipoListino.Nessuno;
                        riga.IdListino = 0;

                        // Prices and discounts come from the RDA article variant of the lookup,
                        // keyed on the row's own supplier rather than the header's.
                        // SetPrezziArticolo writes them into the row, CalcolaTotaliRiga recomputes
                        // the row using the document's exchange, the VAT rate of the row's Iva
                        // code and the discount settings, and CalcolaTotali(false) refreshes the
                        // document totals. The same three steps follow a supplier change.
                        var prezziSconti = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumentoRDAArticolo(this.mServerCommand.AlbeTor, this.Entity, riga, riga.IdAnagraficaFornitore, Enum.TipoAnagrafica.Fornitore);

                        this.Entity.SetPrezziArticolo(riga, prezziSconti);
                        this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.Impostazioni.NoScontoSuOmaggio, this.Entity.TipoDocumento, this.Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), this.Entity.ValoreUnitarioIvato, this.Entity.QuadraImpostaInValuta, this.Entity.DettaglioAgentiEDI, this.Entity.Impostazioni.TipoScontoListino, this.Entity.Impostazioni.ScontoAValoreUnitario);
                        this.Entity.CalcolaTotali(false);

                        break;
                    case "IdAnagraficaFornitore":
                        // When a supplier is set, the row is repriced as for an article change,
                        // but through GetPrezziScontiProdottoRigaDocumento instead of the RDA
                        // article variant. When the supplier is cleared and no list is bound,
                        // nothing is recalculated.
                        if (riga.IdAnagraficaFornitore != 0)
                        {
                            riga.TipoListino = Enum.TipoListino.Nessuno;
                            riga.IdListino = 0;

                            var prezziSconti1 = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(this.mServerCommand.AlbeTor, this.Entity, riga, riga.IdAnagraficaFornitore, Enum.TipoAnagrafica.Fornitore);

                            this.Entity.SetPrezziArticolo(riga, prezziSconti1);
                            this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.Impostazioni.NoScontoSuOmaggio, this.Entity.TipoDocumento, this.Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), this.Entity.ValoreUnitarioIvato, this.Entity.QuadraImpostaInValuta, this.Entity.DettaglioAgentiEDI, this.Entity.Impostazioni.TipoScontoListino, this.Entity.Impostazioni.ScontoAValoreUnitario);
                            this.Entity.CalcolaTotali(false);
                        }
                        else if (riga.TipoListino != Enum.TipoListino.Nessuno)
                        {
                            // In questo caso gli prezzi sono stati calcolati in base al listino impostato quindi vanno ricalcolati
                            // e va resettato il listino.
                            riga.TipoListino = Enum.TipoListino.Nessuno;
                            riga.IdListino = 0;
                            // Zeroing the unit value drops the list-based price before the row and
                            // document totals are recomputed below.
                            riga.ValoreUnitario = 0;

                            this.Entity.CalcolaTotaliRiga(riga, this.Entity.CambioDocumentoEDI, this.Entity.Impostazioni.NoScontoSuOmaggio, this.Entity.TipoDocumento, this.Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), this.Entity.ValoreUnitarioIvato, this.Entity.QuadraImpostaInValuta, this.Entity.DettaglioAgentiEDI, this.Entity.Impostazioni.TipoScontoListino, this.Entity.Impostazioni.ScontoAValoreUnitario);
                            this.Entity.CalcolaTotali(false);

                        }
                        // The quality-class check runs after every supplier change, following any
                        // repricing, and it may clear the supplier that was just priced.
                        this.CheckClasseQualificazione(riga);
                        break;

                    case "Provenienza":
                        // Changing provenance clears the supplier and its name, because the
                        // supplier lookup switches between AnagraficaFornitori and
                        // AnagraficaTerzisti according to provenance.
                        riga.IdAnagraficaFornitore = 0;
                        riga.RagioneSociale = string.Empty;

                        break;
                }
            }
        }

        /// <summary>
        /// OnBeforeAction
        /// </summary>
        /// <param name="action">Azione da eseguire.</param>
        /// <returns>MessageList.</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            // For the sales-offer importer, the base messages are kept and a warning on
            // IdAnagrafica is appended when no supplier is set on the header; the null check
            // guarantees a list to append to. Other actions return the base result unchanged.
            if (action == "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore")
            {
                MessageList messages = base.OnBeforeAction(action);
                if (messages == null)
                {
                    messages = new MessageList();
                }
                if (Entity.IdAnagrafica == 0)
                {
                    messages.Add(
                        new MessageItem("Impostare il fornitore", -1, nameof(DocumentoAcquistoEntity.IdAnagrafica), MessageType.Warning));
                }
                return messages;
            }
            return base.OnBeforeAction(action);
        }

        /// <summary>
        /// Imposta l'oggetto <see cref="OperazioniDocumentiParamEntity"/> con le opzioni per l'esecuzione delle operazioni.
        /// </summary>
        /// <returns>Operazioni documenti param.</returns>
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            // Starts from the base options and overrides them: numbering is on, while document
            // registration, printing, warehouse registration and warehouse value updates are off.
            var operazioniDocumentiParamEntity = base.ImpostaOperazioniDocumentiParamEntity();

            operazioniDocumentiParamEntity.NumeraDocumento = true;
            operazioniDocumentiParamEntity.RegistraDocumento = false;

            // Lascio abilitata la numerazione quando non è "Emesso" perchè è la
            // funzionalità che genera la stessa RDA in stato "Emesso".
            if (this.Entity.Emesso)
            {
                // A request that has already been issued is not numbered again.
                operazioniDocumentiParamEntity.NumeraDocumento = false;
            }
            operazioniDocumentiParamEntity.StampaDocumento = false;
            operazioniDocumentiParamEntity.RegistraMagazzino = false;
            operazioniDocumentiParamEntity.AggiornaValoriMagazzino = false;

            // Quando siamo in autorizzazione e il documento è stato stampato o è stato messo in approvazione
            // (siamo nell'ultima autorizzazione e questa è stata richiesta) allora vuol dire che siamo in 
            // autorizzazione di ultimo livello e il documento va autorizzato.
            if (this.Entity.StatoAutorizzazione == Enum.StatoAutorizzazione.Stampato
                || this.Entity.StatoAutorizzazione == Enum.StatoAutorizzazione.DaAutorizzare)
            {
                // The flag is set only for Stampato or DaAutorizzare; for other states it keeps
                // the value the base method gave it.
                operazioniDocumentiParamEntity.RDAAutorizzazione = true;
            }

            return operazioniDocumentiParamEntity;
        }

        /// <summary>
        /// OnCurrentPositionChanged
        /// </summary>
        /// <param name="arg">CurrentPositionArg.</param>
        protected override void RigheDocumento_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Keeps the supplier lookup view in step with the row the user moves to; no row, or a
            // row of another type, yields null, which selects AnagraficaFornitori.
            base.RigheDocumento_CurrentPositionChanged(arg);
            var riga = arg.CurrentItem as RigaDocumentoRichiestaDiAcquisto;
            this.ImpostaViewNameFornitore(riga);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Runs only when the Qualita module is licensed and the row has a positive supplier id. If
        /// both the supplier and its qualification class are found valid and the class does not
        /// admit RDO, the user gets a warning naming the row number, and the row's supplier id and
        /// name are cleared. Any invalid lookup leaves the row unchanged.
        /// </summary>
        private void CheckClasseQualificazione(RigaDocumentoRichiestaDiAcquisto riga)
        {
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.Qualita))
            {
                if (riga.IdAnagraficaFornitore > 0)
                {
                    var fornitore = AlbeTorCommon.GetAnagraficaFornitore(this.mServerCommand.AlbeTor, riga.IdAnagraficaFornitore);

                    if (fornitore.IsValid)
                    {
                        var classeQualificazione = Qualita.AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(this.mServerCommand.AlbeTor, fornitore.CodClasseQualificazione);

                        if (classeQualificazione.IsValid)
                        {
                            if (!classeQualificazione.AmmetteRDO)
                            {
                                var messageListAttenzione = new MessageList();
                                messageListAttenzione.Add(new MessageItem($"Il fornitore sulla riga {riga.NumeroRiga} ha una classe di qualificazione che non permette l'emissione di una richiesta di acquisto.", -1, MessageType.Warning));
                                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageListAttenzione);

                                riga.IdAnagraficaFornitore = 0;
                                riga.RagioneSociale = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the supplier lookup view from the row's provenance: ProduzioneInterna and CCL
        /// use AnagraficaTerzisti, while Generica, AdHoc, any other value and a null row use
        /// AnagraficaFornitori.
        /// </summary>
        private void ImpostaViewNameFornitore(RigaDocumentoRichiestaDiAcquisto riga)
        {
            if (riga == null)
            {
                this.RigheDocumento_RagioneSociale.ViewName = "AnagraficaFornitori";
                return;
            }
            var provRiga = riga.Provenienza;
            switch (provRiga)
            {
                case Enum.TipoProvenienza.Generica:
                case Enum.TipoProvenienza.AdHoc:
                    this.RigheDocumento_RagioneSociale.ViewName = "AnagraficaFornitori";
                    break;

                case Enum.TipoProvenienza.ProduzioneInterna:
                case Enum.TipoProvenienza.CCL:
                    this.RigheDocumento_RagioneSociale.ViewName = "AnagraficaTerzisti";
                    break;

                default:
                    this.RigheDocumento_RagioneSociale.ViewName = "AnagraficaFornitori";
                    break;
            }
        }

        /// <summary>
        /// Hides three provenance values from the row combo, so they are not offered on a purchase
        /// request.
        /// </summary>
        private void ImpostaTipoProvenienza()
        {
            this.RigheDocumento_TipoProvenienza.HiddenValues.Add((int)Enum.TipoProvenienza.MinimoScorta);
            this.RigheDocumento_TipoProvenienza.HiddenValues.Add((int)Enum.TipoProvenienza.ProtProduzione);
            this.RigheDocumento_TipoProvenienza.HiddenValues.Add((int)Enum.TipoProvenienza.MDL);
        }

        /// <summary>
        /// For a new document in the Added state, changing the class recomputes the document number
        /// through GetNumeroDocumento. Saved documents keep their number, and OnDataLoaded makes
        /// the class read-only once numbering is assigned.
        /// </summary>
        private void OnDataChanged_CodClasse()
        {
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                Entity.NumeroDocumento = this.GetNumeroDocumento();
            }
        }

        #region Visibilità
        /// <summary>
        /// Hides the Magazzino, Registrato and Inviato operation flags and three row types, and
        /// makes Partita read-only. This matches ImpostaOperazioniDocumentiParamEntity, which turns
        /// off registration and warehouse updates.
        /// </summary>
        private void ImpostaVisibilitaCampiRichiestaDiAcquisto()
        {
            this.OperazioniDocumento.HiddenValues.Add("Magazzino");
            this.OperazioniDocumento.HiddenValues.Add("Registrato");
            this.OperazioniDocumento.HiddenValues.Add("Inviato");

            this.RigheDocumento_TipoRiga.HiddenValues.Add((int)Enum.TipoRigaDocumento.ContoMaterialePropriet);
            this.RigheDocumento_TipoRiga.HiddenValues.Add((int)Enum.TipoRigaDocumento.Commessa);
            this.RigheDocumento_TipoRiga.HiddenValues.Add((int)Enum.TipoRigaDocumento.NoteMovimentoMagazzino);
            this.Partita.IsReadOnly = true;
        }
        #endregion

        #endregion
    }
}
