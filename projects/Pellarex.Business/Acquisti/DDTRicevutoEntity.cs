namespace Pellarex.Acquisti
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Common;
    using Pellarex.Enum;

    /// <summary>
    /// DDT ricevuto.
    /// </summary>
    /// <remarks>
    /// Livelli di sicurezza:
    /// X - visione e modifica completa
    ///  - niente per creazione, visione, salvataggio, clonatura e cancellazione
    /// </remarks>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DDTRicevutoEntity : DocumentoAcquistoEntity
    {
        /// <summary>
        /// Costruttore.
        /// </summary>
        public DDTRicevutoEntity()
        {
        }

        #region CLS_ESCLUDI_TEMPLATE - campi generati da codice

        #region Bollettario

        /// <summary>
        /// This stores the numbering series. It is marked Required and is also checked in
        /// OnIsValid.
        /// </summary>
        private string mBollettario;

        /// <summary>
        /// Campo Bollettario.
        /// </summary>
        /// <remarks>
        /// Serie numerica di numerazione documenti
        /// </remarks>
        [DataMember(Name = "TDR1"), Pellarex.EstroAF.Column(Name = "CodBollettario"), Pellarex.EstroAF.RequiredAttribute()]
        public string Bollettario
        {
            get
            {
                return mBollettario;
            }
            set
            {
                // Events are raised only when the value changes; Changing comes before the
                // assignment and Changed after.
                if ((this.mBollettario != value))
                {
                    this.RaiseNotifyPropertyChanging("Bollettario");
                    this.mBollettario = value;
                    this.RaiseNotifyPropertyChanged("Bollettario");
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
            // Here the budget check depends on SegueFattura, not on the registration option used
            // by the received invoice. DeleteModify still skips it.
            return (!DisabilitaControlloBDGEconomico && SegueFattura && (EntityState != CardEntityState.Deleted));
        }

        #region IdDocumento

        /// <summary>
        /// IdDocumento has its own field here, mapped to the IdDoc column and serialized as a
        /// DataMember.
        /// </summary>
        private int mIdDocumento;


        /// <summary>
        /// Id univoco del documento.
        /// </summary>
        [Pellarex.EstroAF.NoTemplateAttribute()]
        [DataMember, Pellarex.EstroAF.Column(Name = "IdDoc")]
        public override int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                // Notifications fire only on a real change, in the order Changing, assign,
                // Changed.
                if ((mIdDocumento != value))
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        #endregion

        #region Protocollo

        private int mProtocollo;

        /// <summary>
        /// Campo Protocollo.
        /// </summary>
        /// <remarks>
        /// Protocollo da visualizzare nell'interfaccia grafica. Non è la PK.
        /// </remarks>
        [DataMember, Pellarex.EstroAF.Column(Name = "Protocollo")]
        public override int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                // This setter follows the same rule: no events when the value does not change.
                if ((mProtocollo != value))
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }
        #endregion

        /// <summary>
        /// Numero univoco di numerazione dei documenti.
        /// </summary>
        public override string CodiceNumerazione
        {
            get
            {
                // Numbering follows the Bollettario, the same as the delivery note received from a
                // customer.
                return Bollettario;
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
        /// Tipo di documento.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                // This is fixed for the class and cannot be changed on the instance.
                return TipologiaDocumento.DDTRicevuto;
            }
        }

        /// <summary>
        /// Identifica l'anagrafica a cui si riferisce il documento.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                // DDT ricevuto => fornitore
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
                // Delivery notes never produce accounting entries, whatever the options.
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
                // No due dates are generated for a delivery note.
                return false;
            }
        }

        /// <summary>
        /// Flag di generazione dei dati Intrastat (in memoria, non in anagrafica).
        /// </summary>
        public override bool GeneraIntrastat
        {
            get
            {
                // Intrastat is always off for this document, whatever its flags.
                return false;
            }
        }

        #endregion

        #region Validazione

        /// <summary>
        /// Gestisce le validazioni di questa entity.
        /// </summary>
        /// <remarks>
        /// Tutte le validazioni settate via template sono già presenti.
        /// È necessario gestire solo la logica di business.
        /// </remarks>
        /// <param name="messageList">Lista di validazione.</param>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    // A null, empty or whitespace-only Bollettario is rejected on Create and
                    // Modify only.
                    if (String.IsNullOrWhiteSpace(Bollettario))
                        messageList.Add(new MessageItem("Impostare il Bollettario", -1, "Bollettario", MessageType.Error));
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
            // The base defaults are applied first, and then the Bollettario is taken from the
            // causale.
            base.SetProprieta(proprietaDocumento, applicaDefault);

            if (applicaDefault)
            {
                // This copies the causale's Bollettario even if it is null, in which case
                // validation reports it. Without defaults, the current value stays.
                Bollettario = proprietaDocumento.Bollettario;
            }
        }

        #endregion

        #region Entity

        /// <summary>
        /// Campo RigheDocumento.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumentoDDTRicevuto> RigheDocumento { get; set; }

        /// <summary>
        /// Ottiene le righe del documento.
        /// </summary>
        /// <returns>Righe del documento.</returns>
        public override System.Collections.IList GetRigheDocumento()
        {
            // This returns null until RigheDocumento is assigned, because the constructor leaves
            // it unset.
            return RigheDocumento;
        }

        #endregion
    }
}
