namespace Pellarex.Acquisti
{
    using System;
    using System.Data;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Common;
    using Pellarex.Enum;

    /// <summary>
    /// Nota di Credito ricevuta d'acquisto.
    /// </summary>
    /// <remarks>
    /// Livelli di sicurezza:
    /// X - visione e modifica completa
    ///  - niente per creazione, visione, salvataggio, clonatura e cancellazione
    /// </remarks>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class NotaDiCreditoRicevutaBaseEntity : DocumentoAcquistoEntity
    {
        #region CLS_ESCLUDI_TEMPLATE - campi generati da codice
        #region Protocollo

        /// <summary>
        /// Unlike the Protocollo of the received invoice and delivery notes, this override carries
        /// no DataMember, so DataContract serialization does not include it.
        /// </summary>
        private int mProtocollo;


        /// <summary>
        /// Campo Protocollo.
        /// </summary>
        /// <remarks>
        /// Protocollo da visualizzare nell'interfaccia grafica. Non è la PK.
        /// </remarks>
        [Pellarex.EstroAF.Column(Name = "Protocollo")]
        public override int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                // Notifications fire only on a real change; Changing is raised before the
                // assignment and Changed after.
                if ((mProtocollo != value))
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        #endregion
        #endregion

        #region Logica di Business

        /// <summary>
        /// Numero univoco di numerazione dei documenti.
        /// </summary>
        public override string CodiceNumerazione
        {
            get
            {
                // Numbering follows the VAT sectional, the same as the received invoice.
                return SezionaleIva;
            }
        }

        /// <summary>
        /// Tipo di documento.
        /// </summary>
        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.CicloPassivo; }
        }


        /// <summary>
        /// Identifica l'anagrafica a cui si riferisce il documento.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                // fattura passiva => fornitore
                return TipoAnagrafica.Fornitore;
            }
        }

        /// <summary>
        /// Flag di generazione della prima nota.
        /// </summary>
        public override bool GeneraPrimaNota
        {
            get
            {
                // Both document registration and the Contabilita licence are required; otherwise
                // this returns false.
                if (OpzioniDocumento.RegistraDocumento && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Flag di generazione delle scadenze.
        /// </summary>
        public override bool GeneraScadenze
        {
            get
            {
                // Due dates are always generated for credit notes.
                return true;
            }
        }

        /// <summary>
        /// Flag di generazione dei dati Intrastat (in memoria, non in anagrafica).
        /// </summary>
        public override bool GeneraIntrastat
        {
            get
            {
                // Example: Intrastat true with both NoIntraBis and NoIntraQuater true gives false.
                // A NonDefinito register also gives false.
                return ((Intrastat == true) && ((NoIntraBis == false) || (NoIntraQuater == false)) && (TipoRegistro != TipoRegistro.Nessuno));
            }
        }

        /// <summary>
        /// Flag di generazione fiscalita' agevolata (in memoria, non in anagrafica).
        /// </summary>
        public override bool GeneraFiscalitaAgevolata
        {
            get
            {
                // This requires FiscalitaAgevolata to be true and a defined register type.
                return ((FiscalitaAgevolata == true) && (TipoRegistro != TipoRegistro.Nessuno));
            }
        }


        #endregion

        #region Validazione

        /// <summary>
        /// Gestisce le validazioni di questa entity.
        /// </summary>
        /// <param name="messageList">Lista di validazione.</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, and its messages come before the sectional error.
            base.OnIsValid(messageList);

            // The blank-sectional error is raised only on Create and Modify.
            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (String.IsNullOrWhiteSpace(SezionaleIva))
                        messageList.Add(new MessageItem("Impostare il sezionale IVA", -1, "SezionaleIva", MessageType.Error));
                    break;
            }
        }

        #endregion

        #region Valore Proprietà

        /// <summary>
        /// Inizializza le proprietà dell'entity in base alla causale.
        /// </summary>
        /// <param name="proprietaDocumento"></param>
        /// <param name="applicaDefault"></param>
        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            // This overwrites any Partita the base call set, but only when defaults are applied.
            if (applicaDefault)
            {
                Partita = "Da Assegnare";
            }
        }
        #endregion
    }
}
