/*
 * Abstract base for fiscal receipts as sales documents. It fixes the family to CicloAttivo and the
 * counterpart type to Cliente, and numbers receipts by the VAT sectional. Document options,
 * license and EDI settings decide whether prima nota, due dates and facilitated taxation are
 * generated. Validation requires a sectional for added or modified records. SetProprieta fills a
 * placeholder Partita when defaults are applied.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class RicevutaFiscaleBaseEntity : DocumentoVenditaEntity
    {
        #region Member Variables

        private int mProtocollo = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Overrides Protocollo with its own backing field, mapped to the Protocollo column and
        /// excluded from templates by NoTemplate.
        /// </summary>
        [NoTemplate]
        [Column(Name = "Protocollo")]
        public override int Protocollo
        {
            get { return mProtocollo; }
            set
            {
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");

                }
            }
        }

        /// <summary>
        /// The numbering code is the VAT sectional itself, so an empty SezionaleIva leaves no code.
        /// OnIsValid rejects that case for added or modified receipts.
        /// </summary>
        public override string CodiceNumerazione
        {
            get { return SezionaleIva; }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.CicloAttivo; }
        }

        [Column(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get { return TipoAnagrafica.Cliente; }
        }

        /// <summary>
        /// Prima nota needs both the document's RegistraDocumento option and an enabled Contabilita
        /// module; either one false disables it.
        /// </summary>
        public override bool GeneraPrimaNota
        {
            get { return OpzioniDocumento.RegistraDocumento && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita); }
        }

        /// <summary>
        /// Due dates are generated unless the counterpart type of the EDI accounting reason is
        /// ClienteFornitore.
        /// </summary>
        public override bool GeneraScadenze
        {
            get { return ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.ClienteFornitore; }
        }

        /// <summary>
        /// Requires the FiscalitaAgevolata flag and a register other than TipoRegistro.Nessuno.
        /// </summary>
        public override bool GeneraFiscalitaAgevolata
        {
            get { return FiscalitaAgevolata && (TipoRegistro != TipoRegistro.Nessuno); }
        }

        #endregion

        #region Public Methods

        #endregion

        #region Internal Methods

        #endregion

        #region Protected Methods

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if ((EntityState == CardEntityState.Added) ||
                    (EntityState == CardEntityState.Modified))
            {

                if (string.IsNullOrWhiteSpace(SezionaleIva))
                {
                    messageList.Add(new MessageItem("Impostare il sezionale IVA", -1, nameof(SezionaleIva), MessageType.Error));
                }
            }
        }

        /// <summary>
        /// The base runs first, so when applicaDefault is true the text Da Assegnare overwrites
        /// whatever Partita the base set. With false, the base result is kept.
        /// </summary>
        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            if (applicaDefault)
            {
                Partita = "Da Assegnare";
            }
        }
        #endregion
    }
}
