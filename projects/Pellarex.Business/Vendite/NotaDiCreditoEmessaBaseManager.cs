/*
 * Drives the editing form of an issued credit note on top of the shared sales-document manager by
 * overriding its lifecycle hooks. On load it locks fixed fields. It also hides or shows the rows'
 * prepaid-service column according to the prepaid type, and the same toggle runs again when the
 * property code changes. Commands go through three hooks: OnAllowAction gates them by entity state
 * and prepaid type, OnBeforeAction validates Intrastat and asks for confirmation on save, and
 * OnAction dispatches. The mSezionaleVuoto flag is written in OnAction before an importer opens
 * and read in OnAfterAction to decide whether to request a document number after an invoice
 * import.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Vendite
{
    public class NotaDiCreditoEmessaBaseManager : DocumentoVenditaManager
    {
        /// <summary>
        /// The counterparty of this document is looked up in the customer registry view.
        /// </summary>
        protected override string GetViewNameAnagrafica
        {
            get
            {
                return "AnagraficaClienti";
            }
        }

        // CAMPI
        private bool mSezionaleVuoto;

        // CONTROLLI
        public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }
        /// <summary>
        /// Lookup on the rows' ServizioPrepagato column; OnInit sets its view and filter after the
        /// base initialisation.
        /// </summary>
        public CodeControlDescriptor RigheDocumento_ServizioPrepagato { get; protected set; }

        // COSTRUTTORI

        // EVENTI
        public override void OnInit()
        {
            base.OnInit();
            // Browsing is limited by RigheDocumento_ServizioPrepagato_BrowserFilter to services
            // whose TipoServizioPrepagato equals 1.
            RigheDocumento_ServizioPrepagato.ViewName = "AnagraficaServizi";
            RigheDocumento_ServizioPrepagato.BrowserFilter = this.RigheDocumento_ServizioPrepagato_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Runs after the base load, so these read-only settings are applied last within this
            // method.
            this.ImpostaVisibilitaCampiNotaDiCreditoEmessa();

            // se la sezionale iva è valorizzata impedisco la modifica
            this.SezionaleIva.IsReadOnly = this.Entity.NumerazioneGiaAssegnata;

            // Prepaid documents and prepaid balance documents do not show the ServizioPrepagato
            // column; every other type shows it. The Contains check keeps Remove from running on a
            // missing entry.
            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.DocPrepagatoSaldo || this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.DocPrepagato)
                this.RigheDocumento.HiddenColumns.Add("ServizioPrepagato");
            else
            {
                if (this.RigheDocumento.HiddenColumns.Contains("ServizioPrepagato"))
                    this.RigheDocumento.HiddenColumns.Remove("ServizioPrepagato");
            }
        }

        /// <summary>
        /// Intrastat is validated only by VerificaApriIntrastat, without the base checks. Save runs
        /// the base checks first and then, when invoice rows were imported and a partita is set,
        /// asks the user to confirm.
        /// </summary>
        protected override EstroAF.MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Intrastat":
                    return this.VerificaApriIntrastat();
                case "Save":
                    MessageList ml = base.OnBeforeAction(action);
                    if (this.EsistonoRigheImportate())
                    {
                        if (!string.IsNullOrWhiteSpace(Entity.Partita) || Entity.Partita == "Da Assegnare")
                        {
                            TextItem text = new TextItem("La partita della Nota di Credito è relativa alla Fattura importata nel documento. Si desidera continuare?", -1);
                            // Answering No clears the partita and appends "Salvataggio non
                            // effettuato" to the list, which is created here if the base returned
                            // null.
                            if (ClientCommand.ShowUserMessage(text, UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                Entity.Partita = String.Empty;
                                if (ml == null)
                                    ml = new MessageList();
                                ml.Add(new EstroAF.MessageItem("Salvataggio non effettuato", -1));
                            }
                        }
                    }
                    return ml;

                default:
                    return base.OnBeforeAction(action);
            }
        }

        /// <summary>
        /// Numbering and fiscal registration are on; printing and warehouse value updates are off.
        /// Warehouse posting needs all three conditions: for example, a causale with warehouse rows
        /// but Accompagnatoria false gives no posting.
        /// </summary>
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity OperazioniDocumentiParamEntity = base.ImpostaOperazioniDocumentiParamEntity();
            OperazioniDocumentiParamEntity.NumeraDocumento = true;
            OperazioniDocumentiParamEntity.RegistraDocumento = true;
            OperazioniDocumentiParamEntity.StampaDocumento = false;
            OperazioniDocumentiParamEntity.AggiornaValoriMagazzino = false;
            OperazioniDocumentiParamEntity.RegistraMagazzino = !string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino) && this.RigheMagazzinoPresenti() && Entity.Accompagnatoria;
            return OperazioniDocumentiParamEntity;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // CausaleIntrastat changes are handled only here; the base handler is not invoked for
            // that property.
            if (e.Property == "CausaleIntrastat")
            {
                this.OnDataChanged_CausaleIntrastat_NotaDiCreditoEmessa();
            }
            else
                base.OnDataChanged(e);
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ImportatoreNoteCreditoEmesseProvvisorie":
                    // Provisional notes can be imported only into a note whose header was not
                    // imported and that is not itself provisional.
                    return base.OnAllowAction(action) && !Entity.TestaImportata && !Entity.Provvisoria;

                case "CMGeneraRigheDetratto":
                    // Deducted rows can be generated only on an issued credit note that is being
                    // added or modified. Its prepaid type must be acconto or saldo rows, and at
                    // least one non-deleted row must carry a prepaid service.
                    if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                    {
                        if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
                        {
                            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                            {
                                if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.RigheAccontoPrepagati || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.RigheSaldoPrepagati)
                                {
                                    if (this.Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(riga => riga.State != EntityState.Deleted && !string.IsNullOrWhiteSpace(riga.ServizioPrepagato)).ToList().Count > 0)
                                        return true;
                                }
                            }
                        }

                        return false;
                    }
                    return false;

                case "SKTipoRigaOmaggio":
                    // Gift rows are allowed only while editing a DocPrepagato document.
                    if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
                    {
                        if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.DocPrepagato)
                            return true;
                    }
                    return false;

                case "SKTipoRigaArticolo":
                    // Article rows are allowed while editing any document except a
                    // DocPrepagatoSaldo.
                    if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
                    {
                        if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.DocPrepagatoSaldo)
                            return true;
                    }
                    return false;

                case "AllegaPDF":
                    // Attaching a PDF also requires a license for the document-management module.
                    return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale);

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            // The base handler runs for every action before the cases below.
            base.OnAction(action);
            switch (action)
            {
                case "CastellettoIva":
                    base.ApriCastellettoIva();
                    break;

                // Records whether the VAT register was blank before the import, so that
                // OnAfterAction can tell whether the import filled it.
                case "ImportatoreFattureEmesse":
                    if (string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                        mSezionaleVuoto = true;
                    else
                        mSezionaleVuoto = false;

                    this.ApriImportatore("ImportatoreFattureEmesse", TipologiaDocumento.FatturaImmediata, false);
                    break;

                case "ImportatoreNoteCreditoEmesseProvvisorie":
                    if (string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                        mSezionaleVuoto = true;
                    else
                        mSezionaleVuoto = false;

                    this.ApriImportatore("ImportatoreNoteCreditoEmesseProvvisorie", TipologiaDocumento.NotaDiCreditoEmessaProvvisoria, false);
                    break;

                case "ImportatoreDDTRicevutiDaCliente":
                    if (string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                        mSezionaleVuoto = true;
                    else
                        mSezionaleVuoto = false;

                    this.ApriImportatore("ImportatoreDDTRicevutiDaCliente", TipologiaDocumento.DDTRicevutoDaCliente, false);
                    break;

                case "Intrastat":
                    this.ApriIntrastat();
                    break;

                case "CMGeneraRigheDetratto":
                    this.InserisciRigheDetratto();
                    break;

                case "AllegaPDF":
                    this.ApriAllegaPDF();
                    break;

                default:
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Applies only to the invoice importer, although the other importers also set the
            // flag. Example: SezionaleIva blank before, filled by the import, and
            // NumerazioneDocumentoEDI null, so GetNumeroDocumento runs.
            if (action == "ImportatoreFattureEmesse")
            {
                if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva) && mSezionaleVuoto && Entity.NumerazioneDocumentoEDI == null)
                    base.GetNumeroDocumento();
            }
        }

        protected override void CodCausale_BrowserFilter(BrowserFilterArg arg)
        {
            // Causali are limited to the entity's counterparty type and to those whose IncDDT
            // equals DocumentoDaRegistrareAlFiscale.
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, Entity.TipologiaAnagrafica));
            arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, TipoFamigliaDocumento.DocumentoDaRegistrareAlFiscale));
        }

        protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            var riga = args.CurrentItem as RigaDocumentoVendita;
            if (riga != null)
            {
                TextItem text = new TextItem("Riga non editabile", -1);
                // On a deducted-service row only Iva and ValoreUnitario may change. Any other
                // property is cancelled with a message, and the base check is skipped. Items that
                // are not RigaDocumentoVendita go straight to the base.
                if (riga.IsServizioDetratto && args.Property != "Iva" && args.Property != "ValoreUnitario")
                {
                    args.CancelMessage = text;
                    return;
                }
            }
            base.RigheDocumento_BeforeDataEdit(args);
        }

        protected override void OnDataChanged_CodProprieta(EstroAF.DataChangedEventArgs e)
        {
            // After the base handling, column visibility, row type and product view are
            // recomputed, because the prepaid type may have changed.
            base.OnDataChanged_CodProprieta(e);
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.DocPrepagatoSaldo || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.DocPrepagato)
                this.RigheDocumento.HiddenColumns.Add("ServizioPrepagato");
            else
            {
                if (this.RigheDocumento.HiddenColumns.Contains("ServizioPrepagato"))
                    this.RigheDocumento.HiddenColumns.Remove("ServizioPrepagato");
            }
            ImpostaTipoRiga();
            this.ImpostaViewNameProdotto(null);
        }

        // METODI
        private void RigheDocumento_ServizioPrepagato_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter("TipoServizioPrepagato", "TipoServizioPrepagato", null, DataType.Int, Operator.Equal, 1));
        }

        protected void OnDataChanged_CausaleIntrastat_NotaDiCreditoEmessa()
        {
            // An invalid causale leaves NoIntraQuater unchanged; a valid one sets it to the
            // inverse of Rettifica.
            var causale = Pellarex.Intrastat.AlbeTorIntrastat.GetCausaliIntrastat(mServerCommand.AlbeTor, Entity.CausaleIntrastat);
            if (causale.IsValid)
            {
                Entity.NoIntraQuater = !causale.Rettifica;
            }
        }

        /// <summary>
        /// Locks fields that do not apply to a credit note. ControlliPA stays editable only for
        /// public-entity customers.
        /// </summary>
        private void ImpostaVisibilitaCampiNotaDiCreditoEmessa()
        {
            //Campi non editabili
            this.CodTipologiaFat.IsReadOnly = true;
            this.DataEvasione.IsReadOnly = true;
            this.DataEvasioneRichiesta.IsReadOnly = true;
            this.StatoOrdine.IsReadOnly = true;
            this.Priorita.IsReadOnly = true;
            this.OpzioniDDT.IsReadOnly = true;

            //In base alla variabile dell'Entity rendo editabile o meno il flag
            this.ControlliPA.IsReadOnly = !Entity.Impostazioni.IsEntePubblico;
        }

        /// <summary>
        /// True only when the document has at least one row and at least one evasion detail links
        /// to an immediate or proforma invoice; otherwise false, including when there are no rows.
        /// </summary>
        public bool EsistonoRigheImportate()
        {
            if (Entity.GetRigheDocumento().Count != 0)
            {
                if (Entity.DettaglioEvasione
                                    .Where(dettaglio => dettaglio.TipoDocumentoCollegato == TipologiaDocumento.FatturaImmediata || dettaglio.TipoDocumentoCollegato == TipologiaDocumento.FatturaProforma)
                                    .Count() > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
