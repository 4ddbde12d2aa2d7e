/*
 * Builds a customer pickup document from rows imported out of other documents. It takes a target
 * return document from the client parameter, seeds the screen from it, and lets the user pick
 * header/row data through a server command. On "Ok" it converts the server's result into pickup
 * rows appended to that same target document. OnDataLoaded must run before Refresh or Ok, because
 * it stores the target document that ConvertiDocumento writes into. SetConverterParameters reads
 * mImportatoreResult, so a server call has to be made before it. Each row's discount, taxable
 * amount and VAT is computed by a chain of helpers that must run in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Importatore;
using Pellarex.Vendite;
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// ImportatorePerRitiriClienteManager.
    /// </summary>
    public class ImportatorePerRitiriClienteManager : UIManagerBase
    {
        #region CAMPI PROTETTI
        /// <summary>
        /// Created once in OnInit. It carries every server call ("Refresh", "Save") and supplies
        /// the AlbeTor context used for the master-data lookups.
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Last result returned by the server. It is overwritten by both Refresh and Save, and
        /// SetConverterParameters reads its reference flags.
        /// </summary>
        protected ImportatoreResult mImportatoreResult;
        /// <summary>
        /// Target return document passed in as ClientParam. ConvertiDocumento appends the comment
        /// row and the converted rows to it and accumulates its totals.
        /// </summary>
        protected DocumentoResoVenditeEntity mDocumentoCommon;

        /// <summary>
        /// Read-only alias of mDocumentoCommon, so both names always refer to the same instance.
        /// </summary>
        protected DocumentoResoVenditeEntity mDocumentoOperativo
        {
            get
            {
                return this.mDocumentoCommon;
            }
        }
        #endregion

        #region CAMPI PRIVATI
        private bool mSvuotaFiltri;
        private CriteriTrasformazione mCriteriTrasformazione;
        private DataBag mState;
        #endregion

        #region PROPRIETÀ: COLLEGATE ALLA ENTITY
        public CodeControlDescriptor Controparte { get; protected set; }
        public CodeControlDescriptor StatoOrdine { get; protected set; }
        public CodeControlDescriptor IdVettore { get; protected set; }
        public CodeControlDescriptor IdIndirizzoSpedMerce { get; protected set; }
        public CodeControlDescriptor CodDivisa { get; protected set; }
        public CodeControlDescriptor FornitorePreferenziale { get; protected set; }
        public ControlDescriptor DataPresConsegna { get; protected set; }
        public ControlDescriptor QtaDaImportare { get; protected set; }
        public ControlDescriptor SelezionaQta { get; protected set; }
        public ControlDescriptor Indirizzi { get; protected set; }
        public ControlDescriptor NoCauDepRiga { get; protected set; }
        public ControlDescriptor OrdinaPerDocumento { get; protected set; }
        public ControlDescriptor ConsideraNote { get; protected set; }
        public ControlDescriptor AggiornaSoloRighe { get; protected set; }
        public ControlDescriptor DataCompetenzaIva { get; protected set; }
        public ControlDescriptor ControlloIntegrita { get; protected set; }
        public GridControlDescriptor Teste { get; protected set; }
        public GridControlDescriptor Righe { get; protected set; }
        public ControlDescriptor Righe_QtaDaEvadere { get; protected set; }
        public ControlDescriptor Righe_ValoreEvaso { get; protected set; }
        public GridControlDescriptor SoloRighe { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        #endregion

        #region Proprietà: generali
        /// <summary>
        /// Typed view of the base entity; it is null if the base holds an entity of another type.
        /// </summary>
        public ImportatorePerRitiriClienteEntity Entity
        {
            get { return this.mEntity as ImportatorePerRitiriClienteEntity; }
        }
        #endregion

        #region CONSTRUTTOR E INIZIALIZZAZIONI
        /// <summary>
        /// Costruttore
        /// </summary>
        public ImportatorePerRitiriClienteManager()
        {
            ;
        }

        /// <summary>
        /// Inizilizazione
        /// </summary>
        public override void OnInit()
        {
            // Base initialisation runs first so the control descriptors used below are available
            // before handlers and flags are set on them.
            base.OnInit();
            // Edits on the Righe grid pass through Righe_BeforeDataEdit, which can veto changes to
            // comment rows.
            this.Righe.BeforeDataEdit = new Action<BeforeDataEditArg>(this.Righe_BeforeDataEdit);

            // Neither grid accepts new rows; its content comes only from the server's Refresh
            // result.
            this.Teste.AllowAddNew = false;
            this.Righe.AllowAddNew = false;

            this.mServerCommand = base.CreateCommand<ModalCommand>();
            // The address browser is narrowed by IdIndirizzoSpedMerce_BrowserFilter to the current
            // counterparty's addresses.
            this.IdIndirizzoSpedMerce.BrowserFilter = new System.Action<BrowserFilterArg>(this.IdIndirizzoSpedMerce_BrowserFilter);
            this.IdVettore.ViewName = "AnagraficaVettori";//Questi controlli esistono nel form figlio dell'UIManager corrente.
            // The counterparty is not editable here; ImpostaFiltri fills it from the target
            // document.
            this.Controparte.IsReadOnly = true;
        }
        #endregion
       
        #region METODI "On"

        /// <summary>
        /// Richiama metodi per settazione controlli e rilevamento informazioni sulla base documentale da cui partono gli ordini acquisizione
        /// </summary>
        protected override void OnDataLoaded()
        {
            // A document passed as ClientParam becomes the target of the conversion. A parameter
            // of another type leaves mDocumentoCommon null, because the cast uses "as".
            if (this.ClientParam != null)
            {
                this.mDocumentoCommon = this.ClientParam as DocumentoResoVenditeEntity;
                this.mSvuotaFiltri = false;
            }
            else
                this.mSvuotaFiltri = true;

            // The list is reset before AssegnaValoriEntity may replace it, so it is empty rather
            // than null when there is no document or the document has no rows.
            this.Entity.RigheDocumentoList = new List<RigaDocumentoClienteImportatore>();

            if (this.mDocumentoCommon != null)
                this.AssegnaValoriEntity();
            // The order matters: ImpostaForm sets views and read-only flags from
            // Source/Destination, ImpostaFiltri then fills filter defaults, and VisualizzaTutto
            // finally switches the screen to the header+rows grid.
            this.Entity.Leads = false;
            this.ImpostaForm();
            this.ImpostaFiltri();
            this.VisualizzaTutto();
        }

        /// <summary>
        /// Both known actions fall into empty cases. Null is returned for every action, so no
        /// validation messages are produced before OnAction.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case ("Ok"):
                    break;
                case ("Refresh"):
                    break;
            }

            return null;
        }

        protected override void OnAction(string action)
        {
            // "Ok" saves and converts, "Refresh" reloads the grids from the server. Any other
            // action does nothing here.
            switch (action)
            {
                case "Ok":
                    this.OnAction_Save(action);
                    break;
                case "Refresh":
                    this.OnAction_Refresh(action);
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Controparte":
                    {
                        // The source document type decides which master table holds the
                        // counterparty. Purchase, supplier-refusal and matching-transport sources
                        // map to Fornitore, and customer order, customer-refusal and DDT-as-pickup
                        // sources map to Cliente. Every other source stays Nessuna.
                        TipoAnagraficaOperativa anagraficaOperativa = TipoAnagraficaOperativa.Nessuna;

                        if (this.Entity.Source == TipologiaDocumento.DocumentoAcquisto || this.Entity.Source == TipologiaDocumento.RifiutoDaFornitore
                            || this.Entity.Source == TipologiaDocumento.TrasportoCoincenteOrdine)
                        {
                            anagraficaOperativa = TipoAnagraficaOperativa.Fornitore;
                        }
                        else
                        {
                            if (this.Entity.Source == TipologiaDocumento.OrdineDaCliente || this.Entity.Source == TipologiaDocumento.RifiutoDaCliente
                                || this.Entity.Source == TipologiaDocumento.DDTComeGERitiro)
                            {
                                anagraficaOperativa = TipoAnagraficaOperativa.Cliente;
                            }
                        }

                        // Note position is only refreshed when a registry type was found and the
                        // destination is not Trasformazione. Otherwise PosizioneNote keeps its
                        // previous value.
                        if ((anagraficaOperativa != TipoAnagraficaOperativa.Nessuna) && (this.Entity.Destination != TipologiaDocumento.Trasformazione))
                        {
                            if (this.Entity.Controparte > 0)
                            {
                                // A valid master record supplies its own note position. An invalid
                                // record, or a counterparty of 0 or less, falls back to notes on
                                // the row.
                                AnagraficaOperativa anagOp = AlbeTorCommon.GetAnagraficaOperativa(this.mServerCommand.AlbeTor, anagraficaOperativa, Entity.Controparte);
                                if (anagOp.IsValid)
                                    this.Entity.PosizioneNote = anagOp.PosizioneNote;
                                else
                                    this.Entity.PosizioneNote = TipoPosizioneNote.NoteInRiga;
                            }
                            else
                            {
                                this.Entity.PosizioneNote = TipoPosizioneNote.NoteInRiga;
                            }
                        }
                    }
                    break;
                case "IdIndirizzoSpedizioneMerce":
                    // For non-return sources the free address field can be edited only while no
                    // coded shipping address is chosen. For example, choosing address 12 locks it,
                    // and clearing back to 0 unlocks it. Return sources always lock it.
                    if (this.Entity.Source != TipologiaDocumento.DocumentoReso)
                    {//Abilitazione campo IdIndirizzoSpedizioneMerce per l'utente
                        if (this.Entity.IdIndirizzoSpedizioneMerce != 0)
                            this.Indirizzi.IsReadOnly = true;
                        else
                            this.Indirizzi.IsReadOnly = false;
                    }
                    else
                    {//Se la sorgente è un documento di reso sfugge dalle regole tradizionali
                        this.Indirizzi.IsReadOnly = true;
                    }

                    // Any change of coded address clears the free-text address, city, postcode and
                    // province, so they never mix with the newly selected address.
                    this.Entity.IndirizzoSpedizioneSpecifico = string.Empty;
                    this.Entity.Citta = string.Empty;
                    this.Entity.Cap = string.Empty;
                    this.Entity.Provincia = string.Empty;
                    break;
                case "Articolo":
                    // Both article and payment-condition changes re-run AbilitaQtaDaImportare,
                    // which locks the quantity controls and zeroes the quantity to import.
                    this.AbilitaQtaDaImportare();
                    break;
                case "CondizionePagamento":
                    this.AbilitaQtaDaImportare();
                    break;
            }
        }

        private void IdIndirizzoSpedMerce_BrowserFilter(BrowserFilterArg arg)
        {
            // The filter applies only to the customer and supplier address views. The company
            // shipping-address view is left unfiltered.
            if ((this.IdIndirizzoSpedMerce.ViewName == "AnagraficaIndirizziClienti")
                || (this.IdIndirizzoSpedMerce.ViewName == "AnagraficaIndirizziFornitori"))
            {
                if (this.Entity.Controparte > 0)
                {
                    // Restricts the browser to shipping-goods addresses of the chosen
                    // counterparty.
                    DataParameter paramIDAnagrafica = new DataParameter("IdAnagrafica", "IDAnagrafica", null, DataType.Int, Operator.Equal, this.Entity.Controparte);
                    DataParameter indirizzoCommerciale = new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SpedizioneMerce);

                    arg.Filters.Add(paramIDAnagrafica);
                    arg.Filters.Add(indirizzoCommerciale);
                }
                else
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IDAnagrafica", null, DataType.Int, Operator.Equal, -1));
            }
        }

        private void Righe_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Only comment rows are protected, and only on QtaDaEvadere. Setting CancelMessage
            // rejects that edit and shows "Campo non editabile", while other columns stay
            // editable.
            if (((RigaImportatoreCliente)arg.CurrentItem).Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.CommentoSimile)
            {
                if (arg.Property == "QtaDaEvadere")
                {
                    TextItem message = new TextItem("Campo non editabile");
                    arg.CancelMessage = message;
                }
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Typing a quantity to fulfil in either grid also ticks the row as selected, so the
            // user does not have to select it separately. Each slave name casts its current item
            // to a different row type.
            switch (e.DataSlave)
            {
                case "TempTableTesteRigheSlave":
                    RigaImportatoreCliente riga = e.CurrentItem as RigaImportatoreCliente;

                    if (e.Property == "QtaDaEvadere")
                        riga.IsSelected = TempTableColumnIsSelected.Selected;

                    break;

                case "Righe":
                    TestaRigaImportatoreCliente testaRiga = e.CurrentItem as TestaRigaImportatoreCliente;

                    if (e.Property == "QtaDaEvadere")
                        testaRiga.IsSelected = TempTableColumnIsSelected.Selected;
                    break;
            }
        }
        #endregion

        #region METODI gestione form
        private void ImpostaFiltri()
        {
            // The counterparty filter is taken from the target document's registry id when a
            // document was passed in.
            if (this.mDocumentoOperativo != null)
                this.Entity.Controparte = this.mDocumentoOperativo.IdAnagrafica;
            // Defaults: notes are considered, only rows still to fulfil are shown, full documents
            // (not rows only) are updated, and ordering by document stays locked until
            // VisualizzaRighe unlocks it.
            this.Entity.ConsideraNote = true;
            this.Entity.SoloRigheDaEvadere = true;
            this.Entity.AggiornaSoloRighe = false;
            this.OrdinaPerDocumento.IsReadOnly = true;
        }

        private void ImpostaForm()
        {
            //SEZIONE: setta view in base alla sorgente
            switch (this.Entity.Source)
            {
                case TipologiaDocumento.DocumentoAcquisto:
                    this.IdIndirizzoSpedMerce.ViewName = "AnagraficaIndirizziClienti";
                    break;

                case TipologiaDocumento.RifiutoDaFornitore:
                    this.IdIndirizzoSpedMerce.ViewName = "AnagraficaIndirizziClienti";
                    break;

                case TipologiaDocumento.OrdineDaCliente:
                    this.IdIndirizzoSpedMerce.ViewName = "IndirizziSpedizioneAzienda";
                    break;

                case TipologiaDocumento.RifiutoDaCliente:
                    this.IdIndirizzoSpedMerce.ViewName = "IndirizziSpedizioneAzienda";
                    break;

                case TipologiaDocumento.TrasportoCoincenteOrdine:
                    this.IdIndirizzoSpedMerce.ViewName = "IndirizziSpedizioneAzienda";
                    break;
            }

            //SEZIONE: disabilita in base alla destinazione
            if (Entity.Destination == TipologiaDocumento.DocumentoAcquisto || Entity.Destination == TipologiaDocumento.RifiutoDaCliente
                || Entity.Destination == TipologiaDocumento.RitiroMerce)
            {
                this.NoCauDepRiga.IsReadOnly = true;
            }

            this.AbilitaQtaDaImportare();

            //SEZIONE: legge valori di default
            if (!string.IsNullOrWhiteSpace(Entity.Divisa))
                this.CodDivisa.IsReadOnly = true;

            //SEZIONE: disabilita in base alla Source
            switch (this.Entity.Source)
            {
                case TipologiaDocumento.DocumentoAcquisto:
                    // The counterparty view for each source is set to the opposite registry name
                    // from the address view set above: purchase sources browse customers, and
                    // customer sources browse suppliers.
                    this.Controparte.ViewName = "AnagraficaClienti";//Serve per questo particolare UIManager dove la controparte può avere dati figli sia in tAnagrafiche che in tForitori
                    this.DataCompetenzaIva.IsReadOnly = true;
                    break;

                case TipologiaDocumento.RifiutoDaFornitore:
                    this.Controparte.ViewName = "AnagraficaClienti";
                    break;

                case TipologiaDocumento.OrdineDaCliente:
                    this.Controparte.ViewName = "AnagraficaFornitori";
                    break;

                case TipologiaDocumento.RifiutoDaCliente:
                    this.Controparte.ViewName = "AnagraficaFornitori";
                    break;
            }
        }

        private void AbilitaQtaDaImportare()
        {
            // Both quantity controls are locked, and the requested-quantity flag is cleared before
            // the check below.
            this.QtaDaImportare.IsReadOnly = true;

            this.SelezionaQta.IsReadOnly = true;

            this.Entity.InviaQuantitaRichiesta = false;

            // The flag was just set above, so this branch runs on every call and the quantity to
            // import is reset to 0 each time.
            if (this.QtaDaImportare.IsReadOnly)
                this.Entity.QuantitaDaImportare = 0;
        }
        #endregion

        #region METODI pulsanti interfaccia
        private void OnAction_Refresh(string action)
        {
            // The server receives the whole entity with its current filters, and the result
            // replaces the grid data.
            ResultEntity result = mServerCommand.ExecuteAction(action, Entity);
            this.RisultatiRefresh(result);
        }

        private void RisultatiRefresh(ResultEntity result)
        {
            // An explicit cast, so a result of another type throws InvalidCastException. The
            // result is kept for the later Save conversion, and the header+rows container is made
            // visible.
            this.mImportatoreResult = (ImportatoreResult)result;
            this.Entity.TesteRighe = this.mImportatoreResult.TempTableTesteRighe;
            this.DynamicContainers.Show("TesteRighe");
            this.Entity.RighePregresso = this.mImportatoreResult.TempRighePregresso;
            this.mState = this.mImportatoreResult.Data;
        }

        private DataParameters SetConverterParameters()
        {
            // Options handed to the document converter. The two reference flags come from the last
            // server result, so mImportatoreResult must be set before this runs.
            DataParameters converterParameters = new DataParameters();

            converterParameters.Add(new DataParameter("AggiornaSoloRighe", DataType.Boolean, this.Entity.AggiornaSoloRighe));
            converterParameters.Add(new DataParameter("PosRiferimenti", DataType.Int, this.Entity.PosizioneNote));//Parametro per Gestire le note per ogni riga
            converterParameters.Add(new DataParameter("CodiceNumerazioneInRiferimento", DataType.Boolean, this.mImportatoreResult.CodiceNumerazioneInRiferimento));
            converterParameters.Add(new DataParameter("DataDocumentoInRiferimento", DataType.Boolean, this.mImportatoreResult.DataDocumentoInRiferimento));
            converterParameters.Add(new DataParameter("NoCauDepRiga", DataType.Boolean, this.Entity.NonImportareCausaleDepositoRiga));
            // Rows-only mode is forced when the source is an invoice used as a pickup, even if the
            // user chose the header+rows view.
            converterParameters.Add(new DataParameter("SoloRighe", DataType.Boolean, ((Entity.SoloRighe) || (Entity.Source == TipologiaDocumento.FatturaComeGERitiro))));
            converterParameters.Add(new DataParameter("RiassegnaLinkNote", DataType.Boolean, Entity.RiassegnaLinkNote));

            return converterParameters;
        }
        #endregion

        #region METODI trasformazione

        private void LeggiCampiPerTrasformazione()
        {
            // A fresh criteria object is built on each call, and the two default fields (carrier
            // and goods address from ATTDocCoda) are listed first.
            this.mCriteriTrasformazione = new CriteriTrasformazione();

            this.Entity.CampiTrasformazioneSorgenteList = new List<CampoTrasformazioneSorgenteCliente>();
            this.Entity.CampiTrasformazioneSorgenteList.Add(new CampoTrasformazioneSorgenteCliente("IdVettore1", "Vettore", "ATTDocCoda", "System.Int32", null));
            this.Entity.CampiTrasformazioneSorgenteList.Add(new CampoTrasformazioneSorgenteCliente("IdIndirizzoMerce", "IndirizzoMerce", "ATTDocCoda", "System.Int16", null));

            // When the criteria are valid, the list is rebuilt from scratch, so the two defaults
            // above are dropped and only the criteria rows remain.
            if (this.mCriteriTrasformazione.IsValid)
            {
                this.Entity.CampiTrasformazioneSorgenteList = new List<CampoTrasformazioneSorgenteCliente>();
                foreach (var campi in this.mCriteriTrasformazione.Righe)
                {
                    object value = null;
                    PropertyDescriptor pd = null;
                    // Values are read only for header-table fields (ATTDocTeste or PASDocTeste,
                    // compared case-insensitively) that exist on the target document. Fields from
                    // other tables get a null value.
                    if (campi.NomeTabella.ToUpper() == "ATTDocTeste".ToUpper() || campi.NomeTabella.ToUpper() == "PASDocTeste".ToUpper())
                        if (this.mDocumentoOperativo.ExistField(campi.NomeCampo))
                        {
                            //Se il campo è presente nel documento gli assegno il valore presentente nel documento altrimenti gli assegnerò un valore generico
                            value = this.mDocumentoOperativo.Fields[campi.NomeCampo];
                            // The property descriptor is kept so a missing value can be replaced
                            // by a typed default below.
                            pd = ((IFieldAccessor)this.mDocumentoOperativo).GetPropertyDescriptorByName(campi.NomeCampo);
                        }

                    //Se il documento non presenta il particolare campo si assegna un valore generico
                    if (value == null && pd != null)
                    {
                        // A null string field becomes an empty string, and a null DateTime field
                        // becomes the database null date. Other types stay null.
                        if (pd.PropertyType == typeof(string))
                            value = string.Empty;
                        else
                            if (pd.PropertyType == typeof(DateTime))
                                value = Pellarex.EstroAF.DBHelper.NullDateValue;
                    }

                    // Every criteria row is added, whether or not a value was found.
                    this.Entity.CampiTrasformazioneSorgenteList.Add(new CampoTrasformazioneSorgenteCliente(campi.NomeCampo, campi.DescrizioneCampo, campi.NomeTabella, campi.TipoCampo, value));
                }
            }
        }
        #endregion

        #region METODI SALVATAGGIO
        private void OnAction_Save(string action)
        {
            // Transformation fields must be filled before the server call, because they travel
            // inside the entity sent with "Save".
            this.LeggiCampiPerTrasformazione();

            // The action name is always "Save", whatever action name was received.
            this.mImportatoreResult = (ImportatoreResult)mServerCommand.ExecuteAction("Save", this.Entity);

            // Errors stop the save silently at this point. Warnings show only the first message
            // and ask the user whether to continue, and "No" stops.
            if (!this.mImportatoreResult.MessageList.IsEmpty)
            {
                if (!this.mImportatoreResult.MessageList.HasErrors)
                {
                    if (this.ClientCommand.ShowUserMessage(new TextItem(this.mImportatoreResult.MessageList[0].ToString() + "\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                        return;
                }
                else
                    return;
            }

            // The server returns the document in serialized form, and it is rebuilt here as a
            // sales document before conversion.
            DocumentoVenditaEntity inputEntity = (DocumentoVenditaEntity)SerializeHelper.DataContractDeserialize(this.mImportatoreResult.Entity);//Uso il risultato da ServerCommand
            DataParameters converterParams = this.SetConverterParameters();

            // The converted rows and totals end up in mDocumentoCommon. The totals are then
            // recalculated on the deserialized input document itself.
            this.ConvertiDocumento(inputEntity, converterParams);
            inputEntity.CalcolaTotali(false);//Mette il risultato nella stessa entità del documento
        }
        #endregion

        #region METODI TRASFORMAZIONE
        private DocumentoResoVenditeEntity ConvertiDocumento(DocumentoVenditaEntity entity, DataParameters converterParameter)
        {
            RigaDocumentoReso rigaDocReso = null;

            // Registry, carrier and goods-address ids are copied from the source only when the
            // target still has 0. Shipping name, address, city, postcode, province and country,
            // reference and shipping registries, and agent are always overwritten.
            if (mDocumentoCommon.IdAnagrafica == 0)
                mDocumentoCommon.IdAnagrafica = entity.IdAnagrafica;//Riassegna l'id dell'anagrafica originale

            if (mDocumentoCommon.IdVettore == 0)
                mDocumentoCommon.IdVettore = entity.CodaDocumento.Vettore1;//Riassegna l'id del vettore 1

            mDocumentoCommon.RagSocSped = entity.CodaDocumento.RagioneSocialeSpedizione;
            mDocumentoCommon.IndirizzoSped = entity.CodaDocumento.IndirizzoSpedizione;
            mDocumentoCommon.CittaSped = entity.CodaDocumento.CittaSpedizione;
            mDocumentoCommon.CapSped = entity.CodaDocumento.CapSpedizione;
            mDocumentoCommon.ProvSped = entity.CodaDocumento.ProvinciaSpedizione;
            mDocumentoCommon.NazioneSped = entity.CodaDocumento.NazioneSpedizione;

            mDocumentoCommon.IdAnagraficaRiferimento = entity.CodaDocumento.IdAnagraficaRiferimento;
            mDocumentoCommon.IdAnagraficaSpedizione = entity.CodaDocumento.IdAnagraficaSpedizione;
            mDocumentoCommon.IdAgente = entity.Agente;
            if (mDocumentoCommon.IdIndirizzo == 0)
                mDocumentoCommon.IdIndirizzo = (int)entity.CodaDocumento.IndirizzoMerce;//Riassegna origine indirizzo di spedizione

            // The pickup reason chosen on screen decides which quantities each row carries and
            // which follow-up documents it requests.
            CausaleRitiroMerce causale = AlbeTorTrasporti.GetCausaleRitiroMerce(this.mServerCommand.AlbeTor, this.Entity.CausaleRitiro);

            // Number, date and numbering code of the first source row label the reference comment.
            // First() throws InvalidOperationException if the source has no rows.
            RigaDocumentoOperativo right = entity.GetRigheDocumento<RigaDocumentoOperativo>().First();
            TipologiaDocumento tipoDoc = entity.TipoDocumento;
            string nroDoc = right.ImportatoreNumeroDocumento;
            DateTime dataDoc = right.ImportatoreDataDocumento;
            string codNumerazione = right.ImportatoreCodiceNumerazione;

            // The reference comment is added before the loop, so it appears above the rows it
            // describes.
            RigaDocumentoReso riga = InserisciCommento(causale, tipoDoc, nroDoc, dataDoc, codNumerazione);//Inserisco il commento di riferimento per le righe sotto

            this.mDocumentoCommon.RigheDocumento.Add(riga);//Inserisco il commento di riferimento per le righe sotto

            #region SEZIONE righe documento
            // Each source row becomes one new row of the target document, created through the
            // target's own row collection.
            foreach (RigaDocumentoOperativo item in entity.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                rigaDocReso = this.mDocumentoCommon.RigheDocumento.CreateRow();

                rigaDocReso.TipoRiga = item.TipoRiga;
                rigaDocReso.CodArt = item.Articolo;
                rigaDocReso.Descrizione = item.Descrizione;
                rigaDocReso.CodUnMis = item.UnitaMisura;
                // Comment rows get no pickup reason, so they never take the reason's generation
                // flags either.
                if (rigaDocReso.TipoRiga != TipoRigaDocumento.CommentoSimile)
                    rigaDocReso.CodCausaleRitiro = Entity.CausaleRitiro;
                rigaDocReso.CodDep = entity.Deposito;
                rigaDocReso.FattoreConversione = item.FattoreConversione;
                rigaDocReso.Qta = item.Quantita;
                rigaDocReso.QtaBase = item.QuantitaBase;
                // The quantity to fulfil is spread by the reason's flags. For example, with
                // quantity 3 and a reason that generates a received DDT and a credit note but no
                // replacement order, QtaReso is 3, QtaDaRispedire is 0 and QtaNC is 3.
                rigaDocReso.QtaReso = (causale.GeneraDDTRicevutoCliente) ? (item.QuantitaDaEvadere) : (0);
                rigaDocReso.QtaDaRispedire = (causale.GeneraOrdineSostituzione) ? (item.QuantitaDaEvadere) : (0);
                rigaDocReso.QtaNC = ((causale.GeneraNCProvvisoria) || (causale.GeneraNC)) ? (item.QuantitaDaEvadere) : (0);
                rigaDocReso.ValoreUnitario = item.ValoreUnitario;
                rigaDocReso.Sconto1 = item.Sconto1;
                rigaDocReso.Sconto2 = item.Sconto2;
                rigaDocReso.Sconto3 = item.Sconto3;
                rigaDocReso.Sconto4 = item.Sconto4;
                rigaDocReso.ScontoAValore = item.ScontoAValore;
                rigaDocReso.CostoUnitario = item.Totale;
                rigaDocReso.CodIva = item.Iva;

                //Ottengo le informazioni del documento collegato dal dettaglio evasione
                List<RigaDettaglioEvasioneCommon> rigaDettaglioCollegato = entity.DettaglioEvasione.Where(a => (a.IdDocumento == item.IdDocumento) && (a.IdRiga == item.IdRiga)).ToList();

                rigaDocReso.TipoLinkDoc = entity.TipoDocumento;
                rigaDocReso.TestaLinkDoc = rigaDettaglioCollegato.First().IdDocumento;
                rigaDocReso.RigaLinkDoc = rigaDettaglioCollegato.First().IdRiga;

                if (rigaDocReso.TipoRiga != TipoRigaDocumento.CommentoSimile)
                {
                    // The reason's flags are copied only when the row has a reason code and the
                    // reason record is valid.
                    if ((!string.IsNullOrWhiteSpace(rigaDocReso.CodCausaleRitiro)) && causale.IsValid)
                    {
                        rigaDocReso.GeneraDDTRicevutoCliente = causale.GeneraDDTRicevutoCliente;
                        rigaDocReso.GeneraOrdineSostituzione = causale.GeneraOrdineSostituzione;
                        rigaDocReso.GeneraOrdineSostituzione = causale.GeneraOrdineSostituzione;
                        rigaDocReso.GeneraNC = causale.GeneraNC;
                        rigaDocReso.GeneraNCProvvisoria = causale.GeneraNCProvvisoria;
                    }

                    rigaDocReso.NrColli = item.NumeroColli;
                    rigaDocReso.PesoNetto = item.PesoNetto;
                    rigaDocReso.PesoLordo = item.PesoLordo;
                    rigaDocReso.Cubaggio = item.Cubaggio;

                    AliquotaIva iva = AlbeTorCommon.GetAliquotaIva(this.mServerCommand.AlbeTor, item.Iva);
                    // Amounts are computed only for non-comment rows, using the VAT rate of the
                    // row's VAT code.
                    CalcolaTotaliRiga(rigaDocReso, iva);
                }
                #endregion

                this.mDocumentoCommon.RigheDocumento.Add(rigaDocReso);//Effettuo l'inserimento della riga del documento corrente

                //Aggiornamento totali documento
                this.mDocumentoCommon.TotaleQta = this.mDocumentoCommon.TotaleQta + rigaDocReso.QtaDaRispedire;
                this.mDocumentoCommon.TotaleRitiro = this.mDocumentoCommon.TotaleRitiro + rigaDocReso.Imponibile;
                this.mDocumentoCommon.TotaleSconto = this.mDocumentoCommon.TotaleSconto + rigaDocReso.ImportoSconto;
                this.mDocumentoCommon.TotaleNrColli = this.mDocumentoCommon.TotaleNrColli + rigaDocReso.NrColli;
                this.mDocumentoCommon.TotaleCubaggio = this.mDocumentoCommon.TotaleCubaggio + rigaDocReso.Cubaggio;
            }
            return this.mDocumentoCommon;
        }

        private RigaDocumentoReso InserisciCommento(CausaleRitiroMerce causaleRitiriMerce, TipologiaDocumento oldTipoDocumento, string oldNumeroDocumento, DateTime oldDataDocumento, string codiceNumerazione)
        {
            // The comment row is built standalone. ConvertiDocumento adds it to the target.
            RigaDocumentoReso r = new RigaDocumentoReso();
            r.TipoRiga = TipoRigaDocumento.CommentoSimile;

            string descrizione = UtilityGestionale.ComponiRiferimentoDocumento(oldTipoDocumento, oldNumeroDocumento, oldDataDocumento, codiceNumerazione, false, true);

            // The reference text is cut to its first 50 characters, so a 62-character reference
            // keeps only 50.
            if (descrizione.Length > 50)
                r.Descrizione = descrizione.Substring(0, 50);
            else
                r.Descrizione = descrizione;

            return r;
        }

        private void CalcolaTotaliRiga(RigaDocumentoReso riga, AliquotaIva aliquotaIva)
        {
            // Rounding follows the company's base currency from the sales parameters.
            Valuta valutaBase = AlbeTorCommon.GetParametriAziendaVendite(this.mServerCommand.AlbeTor).ValutaBase;

            // Steps run in order: clear amounts, compute the discount, derive the taxable amount
            // from it, apply the excise step, then compute VAT on the taxable amount.
            this.AzzeraImportiRiga(riga);

            riga.ImportoSconto = this.CalcolaScontoRiga(riga, valutaBase);
            this.CalcolaImponbile(riga, valutaBase);
            this.CalcolaTotaliRigaAccise(riga);
            this.CalcolaImposta(riga, aliquotaIva, valutaBase);
        }

        private void AzzeraImportiRiga(RigaDocumentoReso riga)
        {
            riga.Imponibile = decimal.Zero;
            riga.Imposta = decimal.Zero;
            riga.Totale = decimal.Zero;
            riga.ImponibileVB = decimal.Zero;
            riga.ImpostaVB = decimal.Zero;
            riga.TotaleVB = decimal.Zero;
            riga.ImportoSconto = decimal.Zero;
        }

        private decimal CalcolaScontoRiga(RigaDocumentoReso riga, Valuta valutaBase)
        {
            decimal scontEffettivoValRiga = 0;
            // Line value uses the quantity to re-ship, so a row whose reason does not generate a
            // replacement order has value 0 and no discount.
            decimal totaleRiga = riga.QtaDaRispedire * riga.ValoreUnitario;


            decimal s1 = Decimal.Zero, s2 = Decimal.Zero, s3 = Decimal.Zero, s4 = Decimal.Zero;

            // Discounts cascade, each on the remainder after the previous one. For example, 2 × 50
            // = 100 with 10% and 5% gives 10 + 4.5 = 14.5. A negative line value is discounted on
            // its absolute value and the result is negated, giving -14.5 for -100.
            if (totaleRiga >= 0)
            {
                s1 = totaleRiga * riga.Sconto1 / 100;
                s2 = (totaleRiga - s1) * riga.Sconto2 / 100;
                s3 = (totaleRiga - s1 - s2) * riga.Sconto3 / 100;
                s4 = (totaleRiga - s1 - s2 - s3) * riga.Sconto4 / 100;
                scontEffettivoValRiga = s1 + s2 + s3 + s4;
            }
            else
            {
                decimal totaleRigaNegato = -totaleRiga;
                s1 = totaleRigaNegato * riga.Sconto1 / 100;
                s2 = (totaleRigaNegato - s1) * riga.Sconto2 / 100;
                s3 = (totaleRigaNegato - s1 - s2) * riga.Sconto3 / 100;
                s4 = (totaleRigaNegato - s1 - s2 - s3) * riga.Sconto4 / 100;
                scontEffettivoValRiga = s1 + s2 + s3 + s4;
                scontEffettivoValRiga = -scontEffettivoValRiga;
            }
            return valutaBase.Arrotonda(scontEffettivoValRiga);
        }

        protected virtual void CalcolaImponbile(RigaDocumentoReso riga, Valuta valutaBase)
        {
            // Taxable amount is line value minus discount, rounded. In the example above, 100 -
            // 14.5 = 85.5. The base-currency figure is the same value.
            riga.Imponibile = valutaBase.Arrotonda(riga.QtaDaRispedire * riga.ValoreUnitario - riga.ImportoSconto);
            riga.ImponibileVB = riga.Imponibile;
        }

        private void CalcolaImposta(RigaDocumentoReso riga, AliquotaIva aliquotaIva, Valuta valutaBase)
        {
            decimal totaleRiga = 0;
            decimal totaleRigaVB = 0;
            decimal imposta = 0;
            decimal impostaVB = 0;
            decimal imponibiliRiga = riga.Imponibile;
            decimal imponibiliRigaVB = riga.ImponibileVB;
            // VAT is the rounded taxable amount times the rate over 100. For example, 85.5 at 22
            // gives 18.81 and a total of 104.31. Base-currency figures equal the document-currency
            // ones.
            imposta = valutaBase.Arrotonda(imponibiliRiga / 100 * aliquotaIva.Aliquota);
            impostaVB = imposta;

            totaleRiga = imponibiliRiga + imposta;
            totaleRigaVB = imponibiliRigaVB + impostaVB;

            riga.Imponibile = imponibiliRiga;
            riga.ImponibileVB = imponibiliRigaVB;
            riga.Imposta = imposta;
            riga.Totale = totaleRiga;
            riga.ImpostaVB = impostaVB;
            riga.TotaleVB = totaleRigaVB;
        }
        
        protected void CalcolaTotaliRigaAccise(RigaDocumentoResoOperativo riga)
        {
            // Only article rows take this step. Since CalcolaTotaleRigaAccise has no body, its
            // effect is to set Imponibile back to ImponibileVB.
            if (riga.TipoRiga == TipoRigaDocumento.Articolo)
            {
                this.CalcolaTotaleRigaAccise(riga);
                riga.Imponibile = riga.ImponibileVB;
            }
        }

        private void CalcolaTotaleRigaAccise(RigaDocumentoResoOperativo riga)
        {
        }

        #endregion

        #region metodi
        public void VisualizzaRighe()
        {
            // Switches to the rows-only grid. Ordering by document becomes editable, the quantity
            // controls are re-locked, and the header+rows data is cleared so the hidden grid shows
            // nothing stale.
            this.DynamicContainers.HiddenContainers.Add("TesteRighe");
            this.DynamicContainers.HiddenContainers.Remove("Righe");
            this.Entity.SoloRighe = true;
            this.Entity.SoloRigheCombo = (int)PosizioneDataSet.ChildData;
            this.OrdinaPerDocumento.IsReadOnly = false;

            this.AggiornaSoloRighe.IsReadOnly = true;

            this.AbilitaQtaDaImportare();

            this.Entity.TesteRighe = null;//Serve svuotare la grid se valorizzata 
        }

        public void VisualizzaTutto()
        {
            // Switches to the header+rows grid, the mirror of VisualizzaRighe. The rows-only data
            // is cleared and ordering by document is locked.
            this.DynamicContainers.HiddenContainers.Add("Righe");
            this.DynamicContainers.HiddenContainers.Remove("TesteRighe");
            this.Entity.SoloRighe = false;
            this.Entity.SoloRigheCombo = (int)PosizioneDataSet.Main;
            this.OrdinaPerDocumento.IsReadOnly = true;

            this.AggiornaSoloRighe.IsReadOnly = true;

            this.AbilitaQtaDaImportare();

            this.Entity.Righe = null;//Serve svuotare la grid se valorizzata 
        }
        #endregion

        private void AssegnaValoriEntity()
        {
            // Existing rows of the target are loaded only when there are any, so the empty list
            // set in OnDataLoaded stays otherwise.
            if (this.mDocumentoOperativo.RigheDocumento.Count() > 0)
                this.Entity.RigheDocumentoList = this.LeggiRigheDocumento();

            // The destination counterparty and document id are copied only when set (non-zero
            // registry, positive return id). The shipping address is always copied, even when it
            // is 0.
            if (this.mDocumentoOperativo.IdAnagrafica != 0)
                this.Entity.ControparteDestination = this.mDocumentoOperativo.IdAnagrafica;

            if (this.mDocumentoOperativo.IdDocReso > 0)
                this.Entity.IdDocumento = this.mDocumentoOperativo.IdDocReso;

            this.Entity.IdIndirizzoSpedizioneMerce = this.mDocumentoOperativo.IdIndirizzo;
        }

        private List<RigaDocumentoClienteImportatore> LeggiRigheDocumento()
        {
            // Cast throws InvalidCastException if any target row is not a RigaDocumentoReso. Both
            // the row's own ids and the linked ids come from the row's link fields, and all detail
            // counters start at 0.
            return mDocumentoCommon.RigheDocumento.Cast<RigaDocumentoReso>().Select(righe => new RigaDocumentoClienteImportatore
            {
                TipoRiga = righe.TipoRiga,

                IdDocumento = righe.TestaLinkDoc,
                TipoDocumentoCollegato = righe.TipoLinkDoc,
                IdDocumentoCollegato = righe.TestaLinkDoc,

                IdRiga = righe.RigaLinkDoc,
                QtaDettaglio = righe.QtaReso,
                IdRigaDocumentoCollegato = righe.RigaLinkDoc,

                NrDettaglio = 0,
                NrDettaglioMovimentazione = 0,
                NrDettaglioEvasione = 0,

                NrDettaglioDocumentoCollegato = 0,
                NrDettaglioMovimentazioneDocumentoCollegato = 0,
                NrDettaglioEvasioneDocumentoCollegato = 0,

                UnitaMisura = righe.CodUnMis,
                ValoreEvaso = 0
            }).ToList();
        }
    }
}
