/*
 * Managers for document journal entries in definitive and provisional form, both built on
 * PrimeNoteDocumentiManager. Once data is loaded, the definitive manager reads an
 * electronic-invoice EDI object passed as ClientParam. When one is present, it copies the object
 * into the entity, sets field locks, runs the shared setup helpers and shows the EDI warnings.
 * Edits to IdAnagrafica or NumeroDocumento run a duplicate-document check that only warns. Cancel
 * and Save clear ClientParam, so a later load starts without EDI data.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class PrimeNoteDocumentiDefManager : PrimeNoteDocumentiManager
    {
        
        /// <summary>
        /// Costruttore
        /// </summary>
        public PrimeNoteDocumentiDefManager()
            : base()
        {
        }

        /// <summary>
        /// Entity della gestione
        /// </summary>
        public PrimaNotaDocumentoDefEntity Entity
        {
            get { return (PrimaNotaDocumentoDefEntity)this.mEntity; }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The 'as' cast yields null for any ClientParam that is not a
            // PrimaNotaFatturazioneElettronicaEDI, including a null one, so the block below is
            // skipped on an ordinary load.
            this.Entity.PrimaNotaFatturazioneElettronicaEDI = this.ClientParam as PrimaNotaFatturazioneElettronicaEDI;
            if (this.Entity.PrimaNotaFatturazioneElettronicaEDI != null)
            {
                this.RunWithoutNotification(() =>
                {
                    this.Entity.SetPrimaNotaFatturazioneElettronicaEDI(this.Entity.PrimaNotaFatturazioneElettronicaEDI);
                    this.CodCausale.IsReadOnly = true;
                    // The counterpart stays editable only when a causale is set and no linked
                    // closures exist; a blank CausaleContabile locks it whatever ChiusureCollegate
                    // holds.
                    this.IdAnagrafica.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.CausaleContabile) || this.Entity.ChiusureCollegate;
                    this.ImpostaInfoValutaDocumento();
                    this.ImpostaViewNameCliforTesta();
                    this.ImpostaDateIva();
                    this.ImpostaAbilitazioneCondizionePagamento();
                    this.ImpostaAbilitazioneAnalitica();
                    this.ImpostaVisibilitaColonnaReverseCharge();
                    this.ImpostaDocumentoPACollegato();

                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), this.Entity.PrimaNotaFatturazioneElettronicaEDI.MessaggiAvviso);
                });
            }            
        }

        private void ImpostaDocumentoPACollegato()
        {
            // For data that is not reverse charge nothing changes: the field keeps its current
            // read-only state and TipoDocPACollegato keeps its value.
            if (this.Entity.PrimaNotaFatturazioneElettronicaEDI.ReverseCharge)
            {
                this.TipoDocCollegatoPA.IsReadOnly = false;
                this.Entity.TipoDocPACollegato = this.Entity.PrimaNotaFatturazioneElettronicaEDI.TipoDocPACollegato;
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Both the counterpart and the document number feed the duplicate check, so it
                // reruns when either one changes.
                case "IdAnagrafica":
                    this.ControllaDocumentoGiaInserito();
                    break;
                case "NumeroDocumento":
                    this.ControllaDocumentoGiaInserito();
                    break;
            }
        }
        /// <summary>
        /// Metodo chiamato prima di effettuare l'azione
        /// </summary>
        /// <param name="action">azione</param>
        /// <returns>Ritorna un messaggio di errore se si verifica qualche problema prima di effettuare l'operazione</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Cancel":
                case "Save":
                    // OnDataLoaded reads ClientParam on every load, so clearing it here stops EDI
                    // data from being applied again after the entry is saved or cancelled.
                    this.ClientParam = null;
                    break;
            }
            return base.OnBeforeAction(action);
        }
        private void ControllaDocumentoGiaInserito()
        {
            // Without a counterpart (IdAnagrafica 0) or a non-blank document number there is
            // nothing to compare, so no lookup is made.
            if (this.Entity.IdAnagrafica == 0 || string.IsNullOrWhiteSpace(this.Entity.NumeroDocumento))
            {
                return;
            }
            DocumentoGenerico Check;
            // Because && short-circuits, the server lookup runs only for accounting entries of
            // received invoices with warnings switched on. Check is assigned inside the condition,
            // and IsValid on the result triggers the message. The message is only a warning and
            // does not stop the edit.
            if (!this.Entity.WarningOff && this.Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile &&
                this.Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta &&
                (Check = AlbeTorCommon.GetDuplicatoDocumento(this.cz.AlbeTor, this.Entity.TipoDocumento, this.Entity.IdPrimaNota, this.Entity.IdAnagrafica,
                        this.Entity.DataRegistrazione, this.Entity.TipoRegistro, this.Entity.SezionaleIva, this.Entity.NumeroDocumento)).IsValid)
            {
                MessageList Messages = new MessageList();               
                Messages.Add(new MessageItem("Il documento è già stato inserito"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), Messages);
            }
        }
    }
    /// <summary>
    /// Adds only a typed Entity and a CardCommand field to PrimeNoteDocumentiManager.
    /// </summary>
    public class PrimeNoteDocumentiProvvManager : PrimeNoteDocumentiManager
    {

        /// <summary>
        /// Command verso il server
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Costruttore
        /// </summary>
        public PrimeNoteDocumentiProvvManager()
            : base()
        {
        }

        /// <summary>
        /// Entity della gestione
        /// </summary>
        public PrimaNotaDocumentoProvvEntity Entity
        {
            get { return (PrimaNotaDocumentoProvvEntity)this.mEntity; }
        }

    }
}
