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
    /// DDT ricevuto da cliente.
    /// </summary>
    /// <remarks>
    /// Livelli di sicurezza:
    /// X - visione e modifica completa
    ///  - niente per creazione, visione, salvataggio, clonatura e cancellazione
    /// </remarks>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DDTRicevutoDaClienteEntity : DocumentoAcquistoEntity
    {
        /// <summary>
        /// Costruttore.
        /// </summary>
        public DDTRicevutoDaClienteEntity()
        {
        }

        #region CLS_ESCLUDI_TEMPLATE - campi generati da codice

        #region Bollettario

        /// <summary>
        /// This stores the numbering series. It is marked Required, and OnIsValid also checks it.
        /// </summary>
        private string mBollettario;

        /// <summary>
        /// Campo Bollettario.
        /// </summary>
        /// <remarks>
        /// Serie numerica di numerazione documenti
        /// </remarks>
        [DataMember(Name = "TDEC1"), Pellarex.EstroAF.Column(Name = "CodBollettario"), Pellarex.EstroAF.RequiredAttribute()]
        public string Bollettario
        {
            get
            {
                return mBollettario;
            }
            set
            {
                // Events are raised only when the value actually changes; Changing comes before
                // the assignment and Changed after.
                if ((this.mBollettario != value))
                {
                    this.RaiseNotifyPropertyChanging("Bollettario");
                    this.mBollettario = value;
                    this.RaiseNotifyPropertyChanged("Bollettario");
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
        /// Tipo di documento.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.DDTRicevutoDaCliente;
            }
        }

        /// <summary>
        /// Numero univoco di numerazione dei documenti.
        /// </summary>
        public override string CodiceNumerazione
        {
            get
            {
                // Numbering follows the Bollettario, not the VAT sectional, so a blank Bollettario
                // leaves no numbering series.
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
        /// Identifica l'anagrafica a cui si riferisce il documento.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                // DDT ricevuto cliente => fornitore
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
                // A delivery note never creates prima nota, whatever the registration option or
                // licence.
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
                // No due dates are generated from a delivery note.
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
                // Intrastat is never generated here, even if the Intrastat flags are set.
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
                    // A null, empty or whitespace-only Bollettario is rejected, but only on Create
                    // and Modify.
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
            base.SetProprieta(proprietaDocumento, applicaDefault);

            if (applicaDefault)
            {
                // This copies the causale's Bollettario even when it is null. Validation then
                // flags it on Create and Modify. Without defaults, the current value is kept.
                Bollettario = proprietaDocumento.Bollettario;
            }
        }

        /// <summary>
        /// This returns Cliente while TipologiaAnagrafica returns Fornitore. They are separate
        /// properties, and neither is derived from the other.
        /// </summary>
        public override TipoAnagraficaOperativa TipologiaControparte
        {
            get { return TipoAnagraficaOperativa.Cliente; }
        }

        #endregion

        #region Entity

        /// <summary>
        /// Campo RigheDocumento.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumentoDDTRicevutoDaCliente> RigheDocumento { get; set; }

        /// <summary>
        /// Ottiene le righe del documento.
        /// </summary>
        /// <returns>Righe del documento.</returns>
        public override System.Collections.IList GetRigheDocumento()
        {
            // This returns null until RigheDocumento is assigned; nothing here creates the
            // collection.
            return RigheDocumento;
        }

        #endregion
    }
}
