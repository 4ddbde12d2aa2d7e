/*
 * Abstract base for issued credit notes. It fixes them as fiscal, customer-type documents numbered
 * by VAT sectional. Document options, the licence and the registry type decide whether accounting
 * entries, due dates, Intrastat and reduced-tax records are generated. It also adds save-time
 * checks and applies its own defaults after the base document properties.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{       
    [DataContract(Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
    public abstract class NotaDiCreditoEmessaBaseEntity : DocumentoVenditaEntity
    {
        /// <summary>
        /// Overrides Protocollo with its own backing field and guarded notifications, and keeps it
        /// out of templates.
        /// </summary>
        int mProtocollo;
        [NoTemplate, Column(Name = PropertyName.PROTOCOLLO)]
        public override int Protocollo
        {
            get { return this.mProtocollo; }
            set
            {
                if (this.mProtocollo != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.PROTOCOLLO);
                    this.mProtocollo= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.PROTOCOLLO);
                }
            }
        }

        /// <summary>
        /// The numbering key is the VAT sectional; OnIsValid reports an error when it is blank.
        /// </summary>
        public override string CodiceNumerazione
        {
            get { return this.SezionaleIva; }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.Fiscale; }
        }

        /// <summary>
        /// Getter-only and always Cliente, yet still column-mapped.
        /// </summary>
        [Column(Name = PropertyName.TIPO_ANAGRAFICA)]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                return TipoAnagrafica.Cliente;
            }
        }

        /// <summary>
        /// True only when the RegistraDocumento option is set and the Contabilita licence module is
        /// enabled.
        /// </summary>
        public override bool GeneraPrimaNota
        {
            get { return this.OpzioniDocumento.RegistraDocumento && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita); }
        }

        public override bool GeneraScadenze
        {
            get { return true; }
        }

        /// <summary>
        /// True only when Intrastat is set, the registry type is not Nessuno, and at least one of
        /// NoIntraBis and NoIntraQuater is false. With NoIntraBis true and NoIntraQuater false it
        /// is true; with both true it is false.
        /// </summary>
        public override bool GeneraIntrastat
        {
            get { return this.Intrastat && (!this.NoIntraBis || !this.NoIntraQuater) && this.TipoRegistro != TipoRegistro.Nessuno; }
        }

        public override bool GeneraFiscalitaAgevolata
        {
            get { return this.FiscalitaAgevolata && this.TipoRegistro != TipoRegistro.Nessuno; }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // These checks run after the base checks and only for Added or Modified entities; in
            // any other state they are skipped.
            if ((this.EntityState == CardEntityState.Added) || (this.EntityState == CardEntityState.Modified))
            {         
                if (string.IsNullOrWhiteSpace(this.SezionaleIva))
                {
                    messageList.Add(new MessageItem("Impostare il sezionale IVA", -1, PropertyName.SEZIONALEIVA, MessageType.Error));
                }

                // A negative payable total together with any agent rows is an error. A negative
                // total with no agents passes.
                if ((this.TotaleDaPagareVB < 0) && (this.DettaglioAgentiEDI.Count > 0))
                {
                    messageList.Add(new MessageItem("Nota di Credito negativa con Agenti inseriti non è possibile salvare il documento", -1, PropertyName.AGENTI, MessageType.Error));
                }
            }
        }

        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            // Runs after the base, so these values replace whatever the base set for Partita and
            // TipoDocumentoPrepagati. When applicaDefault is false, both are left alone.
            if (applicaDefault)
            {
                this.Partita = "Da Assegnare";
                TipoDocumentoPrepagati = ProprietaVenditaEDI.TipoDocumentoPrepagati;
            }
        }
    }
}
