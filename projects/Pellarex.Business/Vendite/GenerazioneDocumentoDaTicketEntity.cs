using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
 

namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity di supporto per la generazione del documento da ticket servizio cliente
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class GenerazioneDocumentoDaTicketEntity : AbstractModalEntity
    {
        /// <summary>
        /// Costruttore classe
        /// </summary>
        public GenerazioneDocumentoDaTicketEntity()
        {
        }

        /// <summary>
        /// This override adds at most one message, and only for Classe. Other members marked
        /// Required, such as CodiceProprieta and TipoDocumento, are not checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // IsNullOrWhiteSpace treats null, an empty string and a string of spaces such as "   "
            // as missing.
            if (string.IsNullOrWhiteSpace(Classe))
            {
                messageList.Add(new MessageItem("Impostare la Classe Documento", -1, "Class", MessageType.Error));
            }
        }
        /// <summary>
        /// CodiceProprieta is null until it is set. Its setter stores any string, including a blank
        /// one.
        /// </summary>
        private string mCodiceProprieta;
        /// <summary>
        /// Ottiene o imposta il codice della proprietà 
        /// </summary>
        [DataMember]
        [Required]
        public string CodiceProprieta
        {
            get
            {
                return this.mCodiceProprieta;
            }
            set
            {
                if (value == this.mCodiceProprieta)
                    return;
                this.RaiseNotifyPropertyChanging("CodiceProprieta");
                this.mCodiceProprieta = value;
                this.RaiseNotifyPropertyChanged("CodiceProprieta");
            }
        }


        private string mClasse;
        /// <summary>
        /// Ottiene o imposta il codice della Classe documento
        /// </summary>
        [DataMember]
        [Required]
        public string Classe
        {
            get
            {
                return this.mClasse;
            }
            set
            {
                // A whitespace-only Classe is stored as given. Only OnIsValid rejects it.
                if (value == this.mClasse)
                    return;
                this.RaiseNotifyPropertyChanging("Classe");
                this.mClasse = value;
                this.RaiseNotifyPropertyChanged("Classe");
            }
        }

        /// <summary>
        /// CodiceRicerca is an int that starts at 0, while CodiceRicercaDistintaBase is a string
        /// that starts as null.
        /// </summary>
        private int mCodiceRicerca;
        /// <summary>
        /// Ottiene o imposta il valore del codice ricerca
        /// </summary>
        [DataMember]
        public int CodiceRicerca
        {
            get
            {
                return this.mCodiceRicerca;
            }
            set
            {
                if (value == this.mCodiceRicerca)
                    return;
                this.RaiseNotifyPropertyChanging("CodiceRicerca");
                this.mCodiceRicerca = value;
                this.RaiseNotifyPropertyChanged("CodiceRicerca");
            }
        }

        private string mCodiceRicercaDistintaBase;
        /// <summary>
        /// Ottiene o imposta il valore del codice ricerca della distinta base
        /// </summary>
        [DataMember]
        public string CodiceRicercaDistintaBase
        {
            get
            {
                return this.mCodiceRicercaDistintaBase;
            }
            set
            {
                if (value == this.mCodiceRicercaDistintaBase)
                    return;
                this.RaiseNotifyPropertyChanging("CodiceRicercaDistintaBase");
                this.mCodiceRicercaDistintaBase = value;
                this.RaiseNotifyPropertyChanged("CodiceRicercaDistintaBase");
            }
        }

        /// <summary>
        /// WarningBloccanti, NumeraDocumento and RegistraDocumento are independent flags that all
        /// start false. No setter changes another.
        /// </summary>
        private bool mWarningBloccanti;
        /// <summary>
        /// Ottiene o imposta il bloccaggio in caso di warning
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }
            set
            {
                if (value == this.mWarningBloccanti)
                    return;
                this.RaiseNotifyPropertyChanging("WarningBloccanti");
                this.mWarningBloccanti = value;
                this.RaiseNotifyPropertyChanged("WarningBloccanti");
            }
        }

        private bool mNumeraDocumento;
        /// <summary>
        /// Ottiene o imposta il flag di numerazione del documento
        /// </summary>
        [DataMember]
        public bool NumeraDocumento
        {
            get
            {
                return this.mNumeraDocumento;
            }
            set
            {
                if (value == this.mNumeraDocumento)
                    return;
                this.RaiseNotifyPropertyChanging("NumeraDocumento");
                this.mNumeraDocumento = value;
                this.RaiseNotifyPropertyChanged("NumeraDocumento");
            }
        }

        private bool mRegistraDocumento;
        /// <summary>
        /// Ottiene o imposta il flag di registrazione del documento
        /// </summary>
        [DataMember]
        public bool RegistraDocumento
        {
            get
            {
                return this.mRegistraDocumento;
            }
            set
            {
                if (value == this.mRegistraDocumento)
                    return;
                this.RaiseNotifyPropertyChanging("RegistraDocumento");
                this.mRegistraDocumento = value;
                this.RaiseNotifyPropertyChanged("RegistraDocumento");
            }
        }

        /// <summary>
        /// As an enum, TipoDocumento is never null and starts at the value 0. Setting it does not
        /// change TipoDocumentoSelezione.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// Ottiene o imposta il tipo di documento da selezionare
        /// </summary>
        [DataMember]
        [Required]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                if (value == this.mTipoDocumento)
                    return;
                this.RaiseNotifyPropertyChanging("TipoDocumento");
                this.mTipoDocumento = value;
                this.RaiseNotifyPropertyChanged("TipoDocumento");
            }
        }

        private TipologiaDocumento mTipoDocumentoSelezione;
        /// <summary>
        /// Ottiene o imposta il tipo di documento selezionato dal ticket
        /// </summary>
        [DataMember]
        public TipologiaDocumento TipoDocumentoSelezione
        {
            get
            {
                return this.mTipoDocumentoSelezione;
            }
            set
            {
                if (value == this.mTipoDocumentoSelezione)
                    return;
                this.RaiseNotifyPropertyChanging("TipoDocumentoSelezione");
                this.mTipoDocumentoSelezione = value;
                this.RaiseNotifyPropertyChanged("TipoDocumentoSelezione");
            }
        }

        private bool mConsideraRevisioni;
        /// <summary>
        /// Ottiene o imposta il valore per il check della revisione
        /// </summary>
        [DataMember]
        public bool ConsideraRevisioni
        {
            get
            {
                return this.mConsideraRevisioni;
            }
            set
            {
                if (value == this.mConsideraRevisioni)
                    return;
                this.RaiseNotifyPropertyChanging("ConsideraRevisioni");
                this.mConsideraRevisioni = value;
                this.RaiseNotifyPropertyChanged("ConsideraRevisioni");
            }
        }

        /// <summary>
        /// IdRevisione is 0 until it is set. Nothing here links it to ConsideraRevisioni or
        /// GestioneRevisioni.
        /// </summary>
        private int mIdRevisione;
        /// <summary>
        /// Ottiene o imposta il valore per l'id della revisione selezionata
        /// </summary>
        [DataMember]
        public int IdRevisione
        {
            get
            {
                return this.mIdRevisione;
            }
            set
            {
                if (value == this.mIdRevisione)
                    return;
                this.RaiseNotifyPropertyChanging("IdRevisione");
                this.mIdRevisione = value;
                this.RaiseNotifyPropertyChanged("IdRevisione");
            }
        }

        /// <summary>
        /// Ottiene o imposta il valore di ingresso per l'id del ticket
        /// </summary>
        [DataMember]
        public int IdTicket
        {
            // IdTicket, IdContratto, DataInserimento, GestioneRevisioni and IdProdotto are plain
            // auto-properties. Unlike the other members they raise no change events, so listeners
            // are not told when they change.
            get;
            set;
        }

        /// <summary>
        /// Ottiene o imposta il valore di ingresso per l'id del contratto
        /// </summary>
        [DataMember]
        public int IdContratto
        {
            get;
            set;
        }

        /// <summary>
        /// Ottiene o imposta il valore di ingresso per la data d'inserimento
        /// </summary>
        [DataMember]
        public DateTime DataInserimento
        {
            // DataInserimento is DateTime.MinValue until it is set.
            get;
            set;
        }

        /// <summary>
        /// Ottiene o imposta il valore di ingresso per il flag di gestione revisioni
        /// </summary>
        [DataMember]
        public bool GestioneRevisioni
        {
            get;
            set;
        }

        
        private int mIdAnagrafica;
        /// <summary>
        /// Ottiene o imposta il valore di selezione per l'anagrafica del documento
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (value == this.mIdAnagrafica)
                    return;
                this.RaiseNotifyPropertyChanging("IdAnagrafica");
                this.mIdAnagrafica = value;
                this.RaiseNotifyPropertyChanged("IdAnagrafica");
            }
        }

        
        /// <summary>
        /// RigheArticoli starts null because the constructor creates no table, so readers must
        /// allow for null.
        /// </summary>
        private TempTable mRigheArticoli;
        /// <summary>
        /// Ottiene o imposta la tabella delle righe articoli
        /// </summary>
        [DataMember]
        public TempTable RigheArticoli
        {
            get
            {
                return this.mRigheArticoli;
            }
            set
            {
                // Only assigning a different instance raises events. Rows added to or removed from
                // the same table raise none here, and null over null returns early.
                if (object.ReferenceEquals(value, this.mRigheArticoli))
                    return;
                this.RaiseNotifyPropertyChanging("RigheArticoli");
                this.mRigheArticoli = value;
                this.RaiseNotifyPropertyChanged("RigheArticoli");
            }
        }

        /// <summary>
        /// RigheErrore also starts null. Changing items inside the same list does not go through
        /// this setter.
        /// </summary>
        private ObservableList<RigaErrore> mRigheErrore;
        /// <summary>
        /// Ottiene o imposta la lista di errore
        /// </summary>
        [DataMember]
        public ObservableList<RigaErrore> RigheErrore
        {
            get
            {
                return this.mRigheErrore;
            }
            set
            {
                if (object.ReferenceEquals(value, this.mRigheErrore))
                    return;
                this.RaiseNotifyPropertyChanging("RigheErrore");
                this.mRigheErrore = value;
                this.RaiseNotifyPropertyChanged("RigheErrore");
            }
        }

        /// <summary>
        /// Ottiene o imposta il valore di ingresso per l'id del prodotto
        /// </summary>
        [DataMember]
        public int IdProdotto
        {
            get;
            set;
        }

    }
}
