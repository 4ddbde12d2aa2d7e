namespace Pellarex.Acquisti
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.Operativi;
    using Pellarex.Common;

    /// <summary>
    /// Fattura ricevuta d'acquisto.
    /// </summary>
    /// <remarks>
    /// Livelli di sicurezza:
    /// X - visione e modifica completa
    ///  - niente per creazione, visione, salvataggio, clonatura e cancellazione
    /// </remarks>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class FatturaRicevutaBaseEntity : DocumentoAcquistoEntity
    {
        #region Costruttore

        /// <summary>
        /// Costruttore.
        /// </summary>
        public FatturaRicevutaBaseEntity()
        {
            // RettificheBDGEconomico is created only here. DataContract deserialization does not
            // run constructors, so deserialized instances do not get this empty list from this
            // line.
            RettificheBDGEconomico = new List<RigaCheckCapienza>();
        }

        #endregion

        #region CLS_ESCLUDI_TEMPLATE - campi generati da codice

        #region Protocollo

        private int mProtocollo;

        /// <summary>
        /// Campo Protocollo.
        /// </summary>
        /// <remarks>
        /// Protocollo da visualizzare nell'interfaccia grafica. Non è la PK.
        /// </remarks>
        [Pellarex.EstroAF.NoTemplateAttribute()]
        [DataMember(Name = "T94"), Pellarex.EstroAF.Column(Name = "Protocollo")]
        public override int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                // Notifications fire only on a real change. Assigning the current value does
                // nothing and raises no events.
                if ((mProtocollo != value))
                {
                    // Changing is raised before the assignment so listeners still see the old
                    // value; Changed is raised after.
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
        /// Determina se si deve eseguire il controllo dei budget economici.
        /// </summary>
        /// <returns>Flag di verifica.</returns>
        public override bool CanCheckBudgetEconomici()
        {
            // The budget check needs all three: the check is not disabled, the document is
            // registered, and the state is not DeleteModify.
            return (!DisabilitaControlloBDGEconomico && OpzioniDocumento.RegistraDocumento && (EntityState != CardEntityState.Deleted));
        }

        /// <summary>
        /// Numero univoco di numerazione dei documenti.
        /// </summary>
        public override string CodiceNumerazione
        {
            get
            {
                // Numbering follows the VAT sectional. A blank SezionaleIva is rejected by
                // OnIsValid on Create and Modify.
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
                // Both the registration option and the Contabilita licence are required; if either
                // is off, no prima nota is generated.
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
                // Due dates are generated whatever the registration option or licence.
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
                // Example: Intrastat true, NoIntraBis true, NoIntraQuater false and a defined
                // register gives true. With both NoIntra flags true it gives false.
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
                // A register type of NonDefinito disables this even when FiscalitaAgevolata is
                // set.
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
            // Base messages are added first, so the sectional error is appended after them.
            base.OnIsValid(messageList);

            // Only Create and Modify check the sectional; every other state skips it.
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

            // This runs after the base call, so the placeholder replaces any Partita set there,
            // but only when defaults are applied.
            if (applicaDefault)
            {
                Partita = "Da Assegnare";
            }
        }
        #endregion
    }
}
