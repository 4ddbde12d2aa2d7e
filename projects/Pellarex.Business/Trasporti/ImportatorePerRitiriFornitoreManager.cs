/*
 * Drives a modal import screen that fills a supplier return document, received as the client
 * parameter, with rows taken from purchase documents. OnDataLoaded copies the incoming document's
 * rows, supplier, carrier and address into Entity, sets default filters and opens the combined
 * heads-and-rows view. The Refresh action sends Entity to the server through mServerCommand and
 * keeps the returned temp tables and state. The Ok action sends "Save", stops or asks about
 * returned messages, deserializes the purchase document the server returns and appends its rows to
 * mDocumentoCommon, computing discount, taxable amount, tax and totals per row. mDocumentoCommon
 * is assigned only in OnDataLoaded, and the save path reads and writes it.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Importatore;
using Pellarex.Operativi;
using System;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Screen manager whose shared state is mDocumentoCommon, the document being filled, and
    /// mImportatoreResult, the latest server answer.
    /// </summary>
    public class ImportatorePerRitiriFornitoreManager : UIManagerBase
    {

        /// <summary>
        /// Created in OnInit; every server action and every lookup through its AlbeTor goes through
        /// this command, so it must exist before any action or field change runs.
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Holds the latest server result. Refresh and Save both overwrite it, so on the save path
        /// SetConverterParameters reads the reference flags of the Save result, not the Refresh
        /// one.
        /// </summary>
        protected ImportatoreResult mImportatoreResult;
        /// <summary>
        /// The return document received as ClientParam. ConvertiDocumento appends rows and adds to
        /// totals on this same instance, so the caller sees the changes.
        /// </summary>
        protected DocumentoResoAcquistiEntity mDocumentoCommon;
        /// <summary>
        /// Returns the same reference as mDocumentoCommon. Both names point at one object, so a
        /// write through either one is visible through the other.
        /// </summary>
        protected DocumentoResoAcquistiEntity mDocumentoOperativo
        {
            get { return mDocumentoCommon; }        
        }

        /// <summary>
        /// True when the screen opened without a client parameter, false when a document was passed
        /// in.
        /// </summary>
        private bool mSvuotaFiltri;

        /// <summary>
        /// Rebuilt on every save by LeggiCampiPerTrasformazione.
        /// </summary>
        private CriteriTrasformazione mCriteriTrasformazione;

        /// <summary>
        /// Keeps the Data bag of the last Refresh result.
        /// </summary>
        private DataBag mState;

        #region "Event"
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

        /// <summary>
        /// Casts the base entity with as, so this is null if the loaded entity is of another type.
        /// </summary>
        public ImportatorePerRitiriFornitoreEntity Entity
        {
            get { return mEntity as ImportatorePerRitiriFornitoreEntity; }
        }
        #endregion
        public ImportatorePerRitiriFornitoreManager()
        {
        }

        /// <summary>
        /// Wires grid and lookup behaviour after the base initialisation; the descriptors used here
        /// must already be set when these lines run.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            //Impedisce l'editing della quantità sulle righe di commento
            Righe.BeforeDataEdit = Righe_BeforeDataEdit;

            // Neither grid lets the user add rows; rows only come from server results.
            Teste.AllowAddNew = false;
            Righe.AllowAddNew = false;

            mServerCommand = CreateCommand<ModalCommand>();

            // Limits the address browser to the selected supplier's shipping addresses; see
            // IdIndirizzoSpedMerce_BrowserFilter.
            IdIndirizzoSpedMerce.BrowserFilter = IdIndirizzoSpedMerce_BrowserFilter;

            IdVettore.ViewName = "AnagraficaVettori";
        }

        /// <summary>
        /// Visualizzazione riepilogo e default parametri importatore
        /// </summary>
        protected override void OnDataLoaded()
        {
            //Questi default sono comuni per tutti tutti i documenti
            if (ClientParam != null)
            {
                // The as cast leaves mDocumentoCommon null when ClientParam is not a
                // DocumentoResoAcquistiEntity, and then AssegnaValoriEntity is skipped.
                mDocumentoCommon = ClientParam as DocumentoResoAcquistiEntity;
                mSvuotaFiltri = false;
            }
            else
            {
                mSvuotaFiltri = true;
            }
            // The row list is reset on each load, so rows from an earlier load never remain;
            // AssegnaValoriEntity replaces it only when the document has rows.
            Entity.RigheDocumentoList = new System.Collections.Generic.List<RigaDocumentoFornitoreImportatore>();
            if (mDocumentoCommon != null)
            {
                AssegnaValoriEntity();
            }
            // Defaults are applied in order: form locks, then filters, then the combined view,
            // which also clears Entity.Righe.
            Entity.Leads = false;
            ImpostaForm();
            ImpostaFiltri();

            VisualizzaTutto();
        }

        /// <summary>
        /// Every action, listed or not, falls through to return null, so this step never stops an
        /// action with messages.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                case "Ok":
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Only "Refresh" and "Ok" do anything; "Ok" goes to the save path, which sends the action
        /// name "Save" to the server.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    OnAction_Refresh(action);
                    break;
                case "Ok":
                    OnAction_Save(action);
                    break;
                default:
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Free-text address lock: source IMPEGNATO is always read-only; any other source
                // is read-only when an address id is chosen and editable when it is 0. The
                // free-text address, city, postcode and province are cleared on every change,
                // whatever the branch.
                case "IdIndirizzoSpedizioneMerce":
                    if (Entity.Source != TipologiaDocumento.IMPEGNATO)
                    {
                        if (Entity.IdIndirizzoSpedizioneMerce != 0)
                        {
                            Indirizzi.IsReadOnly = true;
                        }
                        else
                        {
                            Indirizzi.IsReadOnly = false;
                        }
                    }
                    else
                    {
                        Indirizzi.IsReadOnly = true;
                    }
                    Entity.IndirizzoSpedizioneSpecifico = string.Empty;
                    Entity.Citta = string.Empty;
                    Entity.Cap = string.Empty;
                    Entity.Provincia = string.Empty;
                    break;
                case "Controparte":
                    TipoAnagraficaOperativa tipoControparte = TipoAnagraficaOperativa.Fornitore;
                    switch (Entity.Source)
                    {
                        case TipologiaDocumento.OrdineAFornitore:
                        case TipologiaDocumento.DICCLI:
                        case TipologiaDocumento.IMPEGNATO:
                            break;
                        default:
                            break;
                    }

                    // PosizioneNote is set only when the counterpart type is not Fornitore and the
                    // destination is not OrdineAFornitore; a missing counterpart or an invalid
                    // registry record falls back to Nessuna.
                    if (tipoControparte != TipoAnagraficaOperativa.Fornitore && Entity.Destination != TipologiaDocumento.OrdineAFornitore)
                    {
                        if (Entity.Controparte > 0)
                        {
                            AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(mServerCommand.AlbeTor, tipoControparte, Entity.Controparte);

                            if (anagraficaOperativa.IsValid)
                            {
                                Entity.PosizioneNote = anagraficaOperativa.PosizioneNote;
                            }
                            else
                            {
                                Entity.PosizioneNote = TipoPosizioneNote.Nessuna;
                            }
                        }
                        else
                        {
                            Entity.PosizioneNote = TipoPosizioneNote.Nessuna;
                        }
                    }
                    break;
                // Changing the item or the payment terms runs AbilitaQtaDaImportare again, which
                // resets QuantitaDaImportare to 0.
                case "Articolo":
                case "CondizionePagamento":
                    AbilitaQtaDaImportare();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Editing QtaDaEvadere in either grid marks that row as selected, so the user does not
        /// have to tick it separately.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.DataSlave)
            {
                case "TempTableTesteRigheSlave":
                    {
                        // Rows of the heads-and-rows slave are RigaImportatoreFornitore; any other
                        // item type fails the as cast and is ignored.
                        RigaImportatoreFornitore ri = e.CurrentItem as RigaImportatoreFornitore;
                        if (ri != null && e.Property == "QtaDaEvadere")
                        {
                            ri.IsSelected = TempTableColumnIsSelected.Selected;
                        }
                    }
                    break;
                case "Righe":
                    {
                        // Rows of the Righe slave are TestaRigaImportatoreFornitore.
                        TestaRigaImportatoreFornitore tra = e.CurrentItem as TestaRigaImportatoreFornitore;
                        if (tra != null && e.Property == "QtaDaEvadere")
                        {
                            tra.IsSelected = TempTableColumnIsSelected.Selected;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// The filter applies only while the browser uses the supplier address view. With a
        /// supplier chosen, it keeps that registry's addresses of type SpedizioneMerce; with
        /// Controparte 0 or less, it filters IdAnagrafica on -1 so the list is not left unfiltered.
        /// </summary>
        private void IdIndirizzoSpedMerce_BrowserFilter(BrowserFilterArg arg)
        {
            if (IdIndirizzoSpedMerce.ViewName == "AnagraficaIndirizziFornitori" ||
                IdIndirizzoSpedMerce.ViewName == "AnagraficaIndirizziFornitori")
            {
                if (Entity.Controparte > 0)
                {
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IDAnagrafica", null, DataType.Decimal, Operator.Equal, Entity.Controparte));
                    arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Decimal, Operator.Equal, TipoIndirizzo.SpedizioneMerce));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IDAnagrafica", null, DataType.Decimal, Operator.Equal, -1));
                }


            }
        }

        /// <summary>
        /// Impedisce la modifica della quantità da evadere sulle righe di commento
        /// </summary>
        /// <param name="arg"></param>
        private void Righe_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Only the pair of a Nota row and the QtaDaEvadere property is cancelled, by setting
            // CancelMessage; other properties on notes and all properties on other row types stay
            // editable.
            RigaImportatoreFornitore currentRow = arg.CurrentItem as RigaImportatoreFornitore;
            if (currentRow.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Nota &&
            arg.Property == "QtaDaEvadere")
            {
                TextItem message = new TextItem("Campo non editabile");
                arg.CancelMessage = message;
            }
        }

        #region "METODI SPECIFICI MODULO"
        /// <summary>
        /// Imposta i filtri di selezione default:
        /// 1. Controparte del documento
        /// 2. Considera le note
        /// 3. Permette l'importazione solo di linee con quantità da evadere maggiori di zero
        /// </summary>
        private void ImpostaFiltri()
        {
            // The counterpart filter defaults to the document's supplier only when a document was
            // passed in.
            if (mDocumentoCommon != null)
            {
                Entity.Controparte = mDocumentoCommon.IdAnagrafica;
            }
            Entity.ConsideraNote = true;
            Entity.SoloRigheDaEvadere = true;
            Entity.AggiornaSoloRighe = false;
            // Document ordering starts locked; VisualizzaRighe unlocks it for the rows-only view.
            OrdinaPerDocumento.IsReadOnly = true;
        }
        /// <summary>
        /// Imposta la maschera di importazione:
        /// 1. Quantità da importare
        /// 2. Divisa in sola lettura se già valorizzata
        /// 3. Vista della controparte in base alla sorgente
        /// </summary>
        private void ImpostaForm()
        {
            // Quantity controls are reset before the currency lock and the counterpart view are
            // set.
            AbilitaQtaDaImportare();
            //Disabilita modifica valuta sul documento importatore e deve essere la stessa sul documento di input in
            if (!string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                // Once a currency is set, it can no longer be changed, so the imported rows keep
                // the currency of the target document.
                CodDivisa.IsReadOnly = true;
            }
            if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
            {
                // For purchase-order sources the counterpart picker browses the supplier registry;
                // other sources keep the default view.
                Controparte.ViewName = "AnagraficaFornitori";
            }
        }
        /// <summary>
        /// Gestisce l'editabilità del campo sulla quantita richiesta e la modifica della quantità disponibile se necessaria.
        /// </summary>
        private void AbilitaQtaDaImportare()
        {
            // Both quantity controls are locked on every call, so each call also sets
            // InviaQuantitaRichiesta to false and QuantitaDaImportare to 0. It runs from form
            // setup, from both view switches and from item or payment-term changes.
            QtaDaImportare.IsReadOnly = true;
            SelezionaQta.IsReadOnly = true;
            Entity.InviaQuantitaRichiesta = false;
            if (QtaDaImportare.IsReadOnly)
            {
                Entity.QuantitaDaImportare = 0;
            }
        }
        /// <summary>
        /// Eseguo l'azione aggiorna dati
        /// </summary>
        /// <param name="action"></param>
        private void OnAction_Refresh(string action)
        {
            // The action name is passed through unchanged and the whole Entity, filters included,
            // is sent to the server.
            var result = mServerCommand.ExecuteAction(action, Entity);
            RisultatiRefresh(result);
        }
        /// <summary>
        /// Assegno le tabelle temporanee e il dati che mi serve nella chiamata successiva
        /// dopo aver visualizzato i risultati chiamo l'aggiorna dati per visualizzare i risultati
        /// in maschera
        /// </summary>
        /// <param name="result"></param>
        private void RisultatiRefresh(ResultEntity result)
        {
            // The direct cast throws InvalidCastException if the server returns any other
            // ResultEntity type.
            mImportatoreResult = (ImportatoreResult)result;
            Entity.TesteRighe = mImportatoreResult.TempTableTesteRighe;
            // Results are shown in the heads-and-rows container, whatever view was active.
            DynamicContainers.Show("TesteRighe");
            Entity.RighePregresso = mImportatoreResult.TempRighePregresso;
            mState = mImportatoreResult.Data;
        }
        /// <summary>
        /// Creo e imposto i parametri che mi servono alla chiamata successiva
        /// quella che effettua l'importazione vera e propria
        /// </summary>
        /// <returns></returns>
        private DataParameters SetConverterParameters()
        {
            // These flags travel with the conversion. SoloRighe is true when the rows-only view is
            // active or the source is DICCLI. The two reference flags come from
            // mImportatoreResult, which on the save path holds the Save result.
            DataParameters converterParameter = new DataParameters
            {
                new DataParameter("AggiornaSoloRighe", DataType.Boolean, Entity.AggiornaSoloRighe),
                new DataParameter("PosRiferimenti", DataType.Decimal, Entity.PosizioneNote),
                new DataParameter("CodiceNumerazioneInRiferimento", DataType.Boolean, mImportatoreResult.CodiceNumerazioneInRiferimento),
                new DataParameter("DataDocumentoInRiferimento", DataType.Boolean, mImportatoreResult.DataDocumentoInRiferimento),
                new DataParameter("NoCauDepRiga", DataType.Boolean, Entity.NonImportareCausaleDepositoRiga),
                new DataParameter("SoloRighe", DataType.Boolean, Entity.SoloRighe || Entity.Source == TipologiaDocumento.DICCLI),
                new DataParameter("RiassegnaLinkNote", DataType.Boolean, Entity.RiassegnaLinkNote)
            };
            return converterParameter;
        }
        private void LeggiCampiPerTrasformazione()
        {
            // Criteria are built anew on each save, so edits to transformation settings between
            // saves take effect.
            mCriteriTrasformazione = new CriteriTrasformazione();
            // The list starts with only the carrier field from the tail table. When the criteria
            // are valid, it is replaced, so this entry stays only when IsValid is false.
            Entity.CampiTrasformazioneSorgenteList = new System.Collections.Generic.List<CampoTrasformazioneSorgenteFornitore>();
            //trasferimento del vettore, ripresa per coda
            Entity.CampiTrasformazioneSorgenteList.Add(new CampoTrasformazioneSorgenteFornitore("IdVettore1", "Vettore", "ATTDocCoda", "System.Int32", null));
            if (mCriteriTrasformazione.IsValid)
            {
                Entity.CampiTrasformazioneSorgenteList = new System.Collections.Generic.List<CampoTrasformazioneSorgenteFornitore>();

                foreach (CriteriTrasformazioneRighe curRow in mCriteriTrasformazione.Righe)
                {

                    object currentValue = null;
                    PropertyDescriptor currentPd = null;
                    // Table names are compared after ToUpper, so case does not matter. Values are
                    // read only for the two head tables, and only when the document has the field;
                    // for any other table the value and descriptor stay null.
                    if (curRow.NomeTabella.ToUpper() == "ATTDocTeste".ToUpper() || curRow.NomeTabella.ToUpper() == "PASDocTeste".ToUpper())
                    {
                        if (mDocumentoOperativo.ExistField(curRow.NomeCampo))
                        {
                            currentValue = mDocumentoOperativo.Fields[curRow.NomeCampo];
                            currentPd = ((IFieldAccessor)mDocumentoOperativo).GetPropertyDescriptorByName(curRow.NomeCampo);
                        }

                    }

                    // A null value of a known type is replaced by a typed empty value: an empty
                    // string for strings and DBHelper.NullDateValue for DateTime. Other types, and
                    // fields without a descriptor, keep null.
                    if (currentValue == null && currentPd != null)
                    {
                        if (currentPd.PropertyType == typeof(string))
                        {
                            currentValue = string.Empty;
                        }
                        else if (currentPd.PropertyType == typeof(DateTime))
                        {
                            currentValue = DBHelper.NullDateValue;
                        }
                    }

                    Entity.CampiTrasformazioneSorgenteList.Add(new CampoTrasformazioneSorgenteFornitore(curRow.NomeCampo, curRow.DescrizioneCampo, curRow.NomeTabella, curRow.TipoCampo, currentValue));
                }
            }
        }
        /// <summary>
        /// Da eseguire per il documento in arrivo
        /// </summary>
        /// <param name="action"></param>
        private void OnAction_Save(string action)
        {
            // Transformation fields are collected first because they travel inside Entity on the
            // Save call.
            LeggiCampiPerTrasformazione();
            var result = mServerCommand.ExecuteAction("Save", Entity);
            mImportatoreResult = (ImportatoreResult)result;
            // An error in the list stops the save silently. If there are only warnings, the first
            // one is shown with a yes/no prompt, and No stops the save. An empty list goes
            // straight to conversion.
            if (!mImportatoreResult.MessageList.IsEmpty)
            {
                if (!mImportatoreResult.MessageList.HasErrors)
                {
                    UserMessageResult r = ClientCommand.ShowUserMessage(new TextItem(mImportatoreResult.MessageList[0] + "\nSi desidera continuare?"), UserMessageButton.YesNo);
                    if (r == UserMessageResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

            }
            //converto le righe in righe operative
            DocumentoAcquistoEntity receipDDT = (DocumentoAcquistoEntity)SerializeHelper.DataContractDeserialize(mImportatoreResult.Entity);
            DataParameters converterParameter = SetConverterParameters();
            // The return value is not used because ConvertiDocumento writes into mDocumentoCommon
            // in place.
            ConvertiDocumento(receipDDT, converterParameter);
            receipDDT.CalcolaTotali(false);
        }
        /// <summary>
        /// converto un documento di acquisto nelle righe del ritiro
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="converterParameter"></param>
        /// <returns></returns>
        private DocumentoResoAcquistiEntity ConvertiDocumento(DocumentoAcquistoEntity entity, DataParameters converterParameter)
        {
            // Supplier and carrier are taken from the purchase document only when the return
            // document has none (0). The shipping name and address fields are overwritten each
            // time.
            RigaDocumentoResoOperativo righeCount = null;
            if (mDocumentoCommon.IdAnagrafica == 0)
                mDocumentoCommon.IdAnagrafica = entity.IdAnagrafica;
            if (mDocumentoCommon.IdVettore == 0)
                mDocumentoCommon.IdVettore = entity.CodaDocumento.Vettore1;
            mDocumentoCommon.RagSocSped = entity.CodaDocumento.RagioneSocialeSpedizione;
            mDocumentoCommon.IndirizzoSped = entity.CodaDocumento.IndirizzoSpedizione;
            mDocumentoCommon.CittaSped = entity.CodaDocumento.CittaSpedizione;
            mDocumentoCommon.CapSped = entity.CodaDocumento.CapSpedizione;
            mDocumentoCommon.ProvSped = entity.CodaDocumento.ProvinciaSpedizione;
            mDocumentoCommon.NazioneSped = entity.CodaDocumento.NazioneSpedizione;
            // Each operative row of the purchase document becomes a new row of the return
            // document.
            foreach (RigaDocumentoOperativo riga in entity.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                righeCount = mDocumentoCommon.RigheDocumento.CreateRow();
                righeCount.TipoRiga = riga.TipoRiga;
                righeCount.CodArt = riga.Articolo;
                righeCount.Descrizione = riga.Descrizione;
                righeCount.CodUnMis = riga.UnitaMisura;
                // The deposit comes from the purchase document's head, not from the row.
                righeCount.CodDep = entity.Deposito;
                righeCount.FattoreConversione = riga.FattoreConversione;
                righeCount.Qta = riga.Quantita;
                righeCount.QtaBase = riga.QuantitaBase;
                // The quantity still to process becomes the return quantity, and all row amounts
                // below are computed on QtaReso, not on Qta.
                righeCount.QtaReso = riga.QuantitaDaEvadere;
                righeCount.ValoreUnitario = riga.ValoreUnitario;
                righeCount.Sconto1 = riga.Sconto1;
                righeCount.Sconto2 = riga.Sconto2;
                righeCount.Sconto3 = riga.Sconto3;
                righeCount.Sconto4 = riga.Sconto4;
                righeCount.CodIva = riga.Iva;
                // The row is linked back to its source through the detail entries with the same
                // document and row ids. First throws InvalidOperationException if no entry
                // matches.
                var rigaDettaglioEvasione = entity.DettaglioEvasione.Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga).ToList();
                righeCount.TipoLinkDoc = entity.TipoDocumento;
                righeCount.TestaLinkDoc = rigaDettaglioEvasione.First().IdDocumento;
                righeCount.RigaLinkDoc = rigaDettaglioEvasione.First().IdRiga;
                // Note rows get no packages, weights or amounts here; only the other rows are
                // priced with their VAT rate.
                if (righeCount.TipoRiga != TipoRigaDocumento.Nota)
                {
                    righeCount.NrColli = riga.NumeroColli;
                    righeCount.PesoNetto = riga.PesoNetto;
                    righeCount.PesoLordo = riga.PesoLordo;
                    righeCount.Cubaggio = riga.Cubaggio;
                    AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, riga.Iva);
                    CalcolaTotaliRiga(righeCount, aliquotaIva);
                }
                mDocumentoCommon.RigheDocumento.Add(righeCount);
                // Totals are added to the document's existing totals, not reset, so rows already
                // on the document keep counting and each conversion adds its own rows on top.
                mDocumentoCommon.TotaleQta += righeCount.QtaReso;
                mDocumentoCommon.TotaleRitiro += righeCount.Imponibile;
                mDocumentoCommon.TotaleSconto += righeCount.ImportoSconto;
                mDocumentoCommon.TotaleNrColli += righeCount.NrColli;
                mDocumentoCommon.TotaleCubaggio += righeCount.Cubaggio;
            }
            return mDocumentoCommon;
        }
        private void CalcolaTotaliRiga(RigaDocumentoResoOperativo riga, AliquotaIva aliquotaIva)
        {
            // Amounts are rounded with the base currency from the company purchase settings. The
            // order matters: clear, then discount, then taxable amount (which needs the discount),
            // then tax (which needs the taxable amount).
            Valuta valutaBase = AlbeTorCommon.GetParametriAziendaAcquisti(mServerCommand.AlbeTor).ValutaBase;
            AzzeraImportiRiga(riga);
            //calcolo lo sconto da applicare
            riga.ImportoSconto = CalcolaScontoRiga(riga, valutaBase);
            //Calcolo l'imponibile                      
            CalcolaImponbile(riga, valutaBase);
            //Calcolo l'imposta
            CalcolaImposta(riga, aliquotaIva, valutaBase);
        }
        /// <summary>
        /// Clears every amount, so values left on a reused row cannot leak into the new
        /// calculation.
        /// </summary>
        private void AzzeraImportiRiga(RigaDocumentoResoOperativo riga)
        {
            riga.Imponibile = 0;
            riga.Imposta = 0;
            riga.Totale = 0;
            riga.ImponibileVB = 0;
            riga.ImpostaVB = 0;
            riga.TotaleVB = 0;
            riga.ImportoSconto = 0;
        }
        /// <summary>
        /// calcola gli eventuali sconti presenti sulla riga sia positivi che negativi
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="valutaBase"></param>
        /// <returns></returns>
        private decimal CalcolaScontoRiga(RigaDocumentoResoOperativo riga, Valuta valutaBase)
        {
            // Discounts apply in cascade, each one on what the earlier ones leave. Example:
            // QtaReso 10 × ValoreUnitario 20 = 200; Sconto1 10 gives 20; Sconto2 5 on 180 gives 9;
            // Sconto3 and Sconto4 at 0 add nothing; the row discount is 29.
            decimal scontoRiga = 0;     //Lo sconto di riga è composto dai 4 ipotetici sconti applicati a scalare.
            //Calcolo l'importo sconto
            decimal importoRiga = riga.QtaReso * riga.ValoreUnitario;
            decimal sconto1 = 0;
            decimal sconto2 = 0;
            decimal sconto3 = 0;
            decimal sconto4 = 0;
            if (importoRiga >= 0)
            {
                //Sconto1
                sconto1 = importoRiga * riga.Sconto1 / 100;
                //Sconto2
                sconto2 = (importoRiga - sconto1) * riga.Sconto2 / 100;
                //Sconto3
                sconto3 = (importoRiga - sconto1 - sconto2) * riga.Sconto3 / 100;
                //Sconto4
                sconto4 = (importoRiga - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                scontoRiga = sconto1 + sconto2 + sconto3 + sconto4;
            }
            else
            {
                // A negative amount is discounted on its absolute value and the sign is put back:
                // for an amount of -200 with the same percentages, the discount is -29, so it
                // still lowers the magnitude.
                decimal importoRigaSegnoInvertito = -importoRiga;   //Nel caso di importo negativo annullo il segno per il calcolo...
                //Sconto1
                sconto1 = importoRigaSegnoInvertito * riga.Sconto1 / 100;
                //Sconto2
                sconto2 = (importoRigaSegnoInvertito - sconto1) * riga.Sconto2 / 100;
                //Sconto3
                sconto3 = (importoRigaSegnoInvertito - sconto1 - sconto2) * riga.Sconto3 / 100;
                //Sconto4
                sconto4 = (importoRigaSegnoInvertito - sconto1 - sconto2 - sconto3) * riga.Sconto4 / 100;
                scontoRiga = sconto1 + sconto2 + sconto3 + sconto4;
                scontoRiga = -scontoRiga;   //...Rimetto il segno.
            }
            // Only the final sum is rounded; the four partial discounts keep full precision.
            return valutaBase.Arrotonda(scontoRiga);
        }
        /// <summary>
        /// Il calcolo può essere modificato tramite override
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="valutaBase"></param>
        protected virtual void CalcolaImponbile(RigaDocumentoResoOperativo riga, Valuta valutaBase)
        {
            // Example: 10 × 20 − 29 = 171. The base-currency value is copied with no exchange
            // conversion.
            riga.Imponibile = valutaBase.Arrotonda((riga.QtaReso * riga.ValoreUnitario) - riga.ImportoSconto);
            riga.ImponibileVB = riga.Imponibile;
        }
        /// <summary>
        /// Calcola l'imposta e il totale, anche in valuta base, sull'imponibile di riga
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="aliquotaIva"></param>
        /// <param name="valutaBase"></param>
        private void CalcolaImposta(RigaDocumentoResoOperativo riga, AliquotaIva aliquotaIva, Valuta valutaBase)
        {
            decimal totaleRiga = 0;
            decimal totaleRigaVB = 0;
            decimal impostaRiga = 0;
            decimal impostaRigaVB = 0;
            decimal imponibileInVL = riga.Imponibile;
            decimal imponibileInVB = riga.ImponibileVB;
            //Imposta in valuta di riga
            impostaRiga = valutaBase.Arrotonda((imponibileInVL / 100) * aliquotaIva.Aliquota);
            impostaRigaVB = impostaRiga;
            totaleRiga = imponibileInVL + impostaRiga;
            totaleRigaVB = imponibileInVB + impostaRigaVB;

            riga.Imponibile = imponibileInVL;
            riga.ImponibileVB = imponibileInVB;
            riga.Imposta = impostaRiga;
            riga.Totale = totaleRiga;
            riga.ImpostaVB = impostaRigaVB;
            riga.TotaleVB = totaleRigaVB;
        }
        /// <summary>
        /// Switches to the rows-only view: shows Righe, hides TesteRighe, sets the combo to 1,
        /// unlocks ordering by document and drops the heads-and-rows data.
        /// </summary>
        public void VisualizzaRighe()
        {
            DynamicContainers.HiddenContainers.Add("TesteRighe");
            DynamicContainers.HiddenContainers.Remove("Righe");
            Entity.SoloRighe = true;
            Entity.SoloRigheCombo = 1;
            OrdinaPerDocumento.IsReadOnly = false;
            AggiornaSoloRighe.IsReadOnly = true;
            AbilitaQtaDaImportare();
            Entity.TesteRighe = null;
        }
        /// <summary>
        /// Switches back to the combined view (combo 0): hides Righe, locks ordering again and
        /// drops the rows-only data. OnDataLoaded calls it, so every load opens in this view.
        /// </summary>
        public void VisualizzaTutto()
        {
            DynamicContainers.HiddenContainers.Add("Righe");
            DynamicContainers.HiddenContainers.Remove("TesteRighe");
            Entity.SoloRighe = false;
            Entity.SoloRigheCombo = 0;
            OrdinaPerDocumento.IsReadOnly = true;
            AggiornaSoloRighe.IsReadOnly = true;
            AbilitaQtaDaImportare();
            Entity.Righe = null;
        }
        private void AssegnaValoriEntity()
        {
            // Existing rows are copied only when there are any. The counterpart is set only when
            // it is non-zero and the document id only when IdDocReso is positive; carrier and
            // address id are copied as they are, zeros included.
            if (mDocumentoOperativo.RigheDocumento.Cast<RigaDocumentoResoOperativo>().Count() > 0)
            {
                Entity.RigheDocumentoList = LeggiRigheDocumento();
            }
            if (mDocumentoOperativo.IdAnagrafica != 0)
            {
                Entity.ControparteDestination = mDocumentoOperativo.IdAnagrafica;
            }

            if (mDocumentoOperativo.IdDocReso > 0)
            {
                Entity.IdDocumento = mDocumentoOperativo.IdDocReso;
            }

            Entity.IdVettore = mDocumentoOperativo.IdVettore;
            Entity.IdIndirizzoSpedizioneMerce = mDocumentoOperativo.IdIndirizzo;
        }
        private System.Collections.Generic.List<RigaDocumentoFornitoreImportatore> LeggiRigheDocumento()
        {
            // Works in the opposite direction to ConvertiDocumento: the links written there
            // (TestaLinkDoc, RigaLinkDoc, TipoLinkDoc) come back as both the row ids and the
            // linked ids, QtaReso becomes QtaDettaglio, and every detail counter and ValoreEvaso
            // start at 0.
            return mDocumentoCommon.RigheDocumento.Cast<RigaDocumentoResoOperativo>().Select(righe => new RigaDocumentoFornitoreImportatore
            {
                TipoRiga = righe.TipoRiga,
                IdDocumento = righe.TestaLinkDoc,
                IdRiga = righe.RigaLinkDoc,
                QtaDettaglio = righe.QtaReso,
                TipoDocumentoCollegato = righe.TipoLinkDoc,
                IdDocumentoCollegato = righe.TestaLinkDoc,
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

        #endregion
    }
}
