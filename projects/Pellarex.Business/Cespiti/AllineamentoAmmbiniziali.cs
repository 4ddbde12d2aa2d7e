using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entity che rappresenta un record della tabella temporanea Simulazione ammortamento
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SimulazioneAmmortamento : AbstractTempTableItem
    {
        #region Property


        /// <summary>
        /// Corrisponde al campo Esercizio della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "Esercizio")]
        public Int16 Esercizio
        {
            // DataMember sits on the property, not on the field, so the serializer reads this
            // getter and writes through the setter. The equality check and both notifications also
            // run when an instance is deserialized.
            get { return mEsercizio; }
            set
            {
                // The equality test keeps unchanged assignments silent: setting Esercizio to the
                // value it already holds raises neither event. Changing is raised before the field
                // is written and Changed after it. Handlers of the first event therefore still
                // read the old value through the getter, and reordering these three lines would
                // break that.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo NrGGEsercizio della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "NrGGEsercizio")]
        public Int16 NrGGEsercizio
        {
            get { return mNrGGEsercizio; }
            set
            {
                if (mNrGGEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("NrGGEsercizio");
                    mNrGGEsercizio = value;
                    RaiseNotifyPropertyChanged("NrGGEsercizio");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo AmmOrdinario della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "AmmOrdinario")]
        public decimal AmmOrdinario
        {
            get { return mAmmOrdinario; }
            set
            {
                // Decimal equality ignores scale. With 1.0m stored, assigning 1.00m compares
                // equal, so no event fires and the field keeps scale 1. Any code that formats or
                // persists the value will see the old scale, not the one just assigned.
                if (mAmmOrdinario != value)
                {
                    RaiseNotifyPropertyChanging("AmmOrdinario");
                    mAmmOrdinario = value;
                    RaiseNotifyPropertyChanged("AmmOrdinario");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo AmmAnticipato della tabella temporanea.
        /// Rappresenta l'ammortamento anticipato
        /// </summary>
        [DataMember]
        [Column(Name = "AmmAnticipato")]
        public decimal AmmAnticipato
        {
            get { return mAmmAnticipato; }
            set
            {
                if (mAmmAnticipato != value)
                {
                    RaiseNotifyPropertyChanging("AmmAnticipato");
                    mAmmAnticipato = value;
                    RaiseNotifyPropertyChanged("AmmAnticipato");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo AmmFinanziario della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "AmmFinanziario")]
        public decimal AmmFinanziario
        {
            get { return mAmmFinanziario; }
            set
            {
                if (mAmmFinanziario != value)
                {
                    RaiseNotifyPropertyChanging("AmmFinanziario");
                    mAmmFinanziario = value;
                    RaiseNotifyPropertyChanged("AmmFinanziario");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo QuotaPersa della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaPersa")]
        public decimal QuotaPersa
        {
            get { return mQuotaPersa; }
            set
            {
                if (mQuotaPersa != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPersa");
                    mQuotaPersa = value;
                    RaiseNotifyPropertyChanged("QuotaPersa");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo PercAmmOrdinario della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "PercAmmOrdinario")]
        public decimal PercAmmOrdinario
        {
            get { return mPercAmmOrdinario; }
            set
            {
                if (mPercAmmOrdinario != value)
                {
                    RaiseNotifyPropertyChanging("PercAmmOrdinario");
                    mPercAmmOrdinario = value;
                    RaiseNotifyPropertyChanged("PercAmmOrdinario");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo PercAmmAnticipato della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "PercAmmAnticipato")]
        public decimal PercAmmAnticipato
        {
            get { return mPercAmmAnticipato; }
            set
            {
                if (mPercAmmAnticipato != value)
                {
                    RaiseNotifyPropertyChanging("PercAmmAnticipato");
                    mPercAmmAnticipato = value;
                    RaiseNotifyPropertyChanged("PercAmmAnticipato");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo VariazioneFondo della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "VariazioneFondo")]
        public decimal VariazioneFondo
        {
            get { return mVariazioneFondo; }
            set
            {
                // Like the other decimal setters, this compares by value, not by scale. Assigning
                // 0.00m over the default 0 is silent.
                if (mVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondo");
                    mVariazioneFondo = value;
                    RaiseNotifyPropertyChanged("VariazioneFondo");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo ProgressivoFondo della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "ProgressivoFondo")]
        public decimal ProgressivoFondo
        {
            get { return mProgressivoFondo; }
            set
            {
                if (mProgressivoFondo != value)
                {
                    RaiseNotifyPropertyChanging("ProgressivoFondo");
                    mProgressivoFondo = value;
                    RaiseNotifyPropertyChanged("ProgressivoFondo");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo ProgressivoResiduo della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "ProgressivoResiduo")]
        public decimal ProgressivoResiduo
        {
            get { return mProgressivoResiduo; }
            set 
            {
                if (mProgressivoResiduo != value)
                {
                    RaiseNotifyPropertyChanging("ProgressivoResiduo");
                    mProgressivoResiduo = value;
                    RaiseNotifyPropertyChanged("ProgressivoResiduo");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo QuotaPersaPost2003 della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaPersaPost2003")]
        public decimal QuotaPersaPost2003
        {
            get { return mQuotaPersaPost2003; }
            set
            {
                if (mQuotaPersaPost2003 != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPersaPost2003");
                    mQuotaPersaPost2003 = value;
                    RaiseNotifyPropertyChanged("QuotaPersaPost2003");
                }
            }
        }

        /// <summary>
        /// Corrisponde al campo CostoStorico della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStorico")]
        public decimal CostoStorico
        {
            get { return mCostoStorico; }
            set
            {
                if (mCostoStorico != value)
                { 
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo CSNonAmmortizzabile della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "CSNonAmmortizzabile")]
        public decimal CSNonAmmortizzabile
        {
            get { return mCSNonAmmortizzabile; }
            set
            {
                if (mCSNonAmmortizzabile != value)
                {
                    RaiseNotifyPropertyChanging("CSNonAmmortizzabile");
                    mCSNonAmmortizzabile = value;
                    RaiseNotifyPropertyChanged("CSNonAmmortizzabile");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo QuotaAffrancamento della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaAffrancamento")]
        public decimal QuotaAffrancamento
        {
            get { return mQuotaAffrancamento; }
            set
            {
                if (mQuotaAffrancamento != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAffrancamento");
                    mQuotaAffrancamento = value;
                    RaiseNotifyPropertyChanged("QuotaAffrancamento");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo Simulato della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "Simulato")]
        public bool Simulato
        {
            get { return mSimulato; }
            set
            {
                if (mSimulato != value)
                {
                    RaiseNotifyPropertyChanging("Simulato");
                    mSimulato = value;
                    RaiseNotifyPropertyChanged("Simulato");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo CodCespite della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite
        {
            get { return mCodCespite; }
            set
            {
                // For strings, != compares content, not identity, so assigning an equal string
                // raises no events. The field starts null, so assigning null to a new instance is
                // silent. Assigning "" does notify, because null and "" differ.
                if (mCodCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo AmmApplicato della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "AmmApplicato")]
        public string AmmApplicato
        {
            get { return mAmmApplicato; }
            set
            {
                if (mAmmApplicato != value)
                {
                    RaiseNotifyPropertyChanging("AmmApplicato");
                    mAmmApplicato = value;
                    RaiseNotifyPropertyChanged("AmmApplicato");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo UserName della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "UserName")]
        public string UserName
        {
            get { return mUserName; }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo ItemName della tabella temporanea
        /// </summary>
        [DataMember]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }
        #endregion


        #region Variabili riservate

        /// <summary>
        /// Fields start at their type defaults: 0 for Int16 and decimal, false for bool, null for
        /// string. Because setters skip equal values, setting a property to its default on a new
        /// instance raises no notification. For example, AmmOrdinario = 0m on a fresh object stays
        /// silent.
        /// </summary>
        private Int16 mEsercizio;
        /// <summary>
        /// Int16 holds at most 32767, so a wider integer must be cast explicitly before it can be
        /// assigned here or to Esercizio.
        /// </summary>
        private Int16 mNrGGEsercizio;
        private decimal mAmmOrdinario;
        private decimal mAmmAnticipato;
        private decimal mAmmFinanziario;
        private decimal mQuotaPersa;
        private decimal mPercAmmOrdinario;
        private decimal mPercAmmAnticipato;
        private decimal mVariazioneFondo;
        private decimal mProgressivoFondo;
        private decimal mProgressivoResiduo;
        private decimal mQuotaPersaPost2003;
        private decimal mCostoStorico;
        private decimal mCSNonAmmortizzabile;
        private decimal mQuotaAffrancamento;
        private bool mSimulato;
        private string mCodCespite;
        private string mAmmApplicato;
        private string mUserName;
        private string mItemName;
        #endregion
    }

    /// <summary>
    /// Entity che rappresenta il risultato del calcolo delle quote di ammortamento di un cespite
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class QuoteAmmortamentoResult : ResultEntity
    {

        /// <summary>
        /// This constructor creates the three quota objects, so a fresh result can be read without
        /// null checks; AmmortamentoDefinitivo stays false. DataContractSerializer does not run
        /// constructors when it rebuilds an object. After deserialization these members therefore
        /// hold only what the payload carried.
        /// </summary>
        public QuoteAmmortamentoResult()
        {
            QuoteFiscali = new QuoteAmmortamentoFiscali();
            QuoteCivilistiche = new QuoteAmmortamentoCivilistiche();
            QuoteFinanziarie = new QuoteAmmortamentoFinanziarie();
        }

        /// <summary>
        /// Parameters come in the order fiscali, finanziarie, civilistiche, which differs from the
        /// property order. Because the three types differ, passing them in the wrong position does
        /// not compile.
        /// </summary>
        public QuoteAmmortamentoResult(QuoteAmmortamentoFiscali quoteFiscali, QuoteAmmortamentoFinanziarie quoteFinanziarie, 
            QuoteAmmortamentoCivilistiche quoteCivilistiche, bool definitivo)
        {
            // The arguments are stored as given, with no null check. A null argument leaves that
            // property null, unlike the parameterless constructor, which always fills all three.
            QuoteFiscali = quoteFiscali;
            QuoteCivilistiche = quoteCivilistiche;
            QuoteFinanziarie = quoteFinanziarie;
            AmmortamentoDefinitivo = definitivo;
        }

        #region Property


        /// <summary>
        /// Restituisce o imposta le quote di ammortamento civilistiche
        /// </summary>
        [DataMember]
        public QuoteAmmortamentoCivilistiche QuoteCivilistiche { get; set; }

        /// <summary>
        /// Restituisce o imposta le quote di ammortamento fiscali
        /// </summary>
        [DataMember]
        public QuoteAmmortamentoFiscali QuoteFiscali { get; set; }

        /// <summary>
        /// Restituisce o imposta le quote di ammortamento finanziario
        /// </summary>
        [DataMember]
        public QuoteAmmortamentoFinanziarie QuoteFinanziarie { get; set; }

        /// <summary>
        /// Restituisce o imposta il valore che definisce se l'elaborazione corrente determina delle
        /// quote di ammortamento avente carattere di definitività.
        /// Esempio: Ammortamento fiscale 50%, Ammortamento applicato 20%, Ammortamento ord. part. 70%,
        /// Ammortamento ord. totale 70%. Quest'ultimo determina il carattere di definitività
        /// dell'ammortamento.
        /// </summary>
        [DataMember]
        public bool AmmortamentoDefinitivo { get; set; }
        #endregion
    }


    /// <summary>
    /// Risultato dela funzione AttribuzioneMatricole
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheMatricoleResult : ResultEntity
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe
        /// </summary>
        public RigheMatricoleResult() { }


        /// <summary>
        /// Imposta o restituisce le righe matricole nuove
        /// </summary>
        [DataMember]
        public ObservableList<RigaMatricoleCespiti> RigheMatricoleNuove { get; set; }


        /// <summary>
        /// Imposta o restituisce la quantita dismessa
        /// </summary>
        [DataMember]
        public int QuantitaDismessa { get; set; }
    }



    /// <summary>
    /// Entity che rappresenta una riga della tabella RigheMatricoleCespiti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMatricoleCespiti : AbstractUpdatableEntity, ICloneable
    {
        #region Property

        /// <summary>
        /// Corrisponde al campo CodCespite della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string Cespite
        {
            // Notifications carry the property name Cespite, while the column mapping says
            // CodCespite. Listeners must key on the property name, not on the column name.
            get { return mCespite; }
            set
            {
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo IdMatricola della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int idMatricola
        {
            // DataMember has no Name, so the contract member takes the property name: this travels
            // as "idMatricola", while the column is IdMatricola. Renaming the property changes the
            // serialized name, and peers still using the old contract stop matching it.
            get { return mIdMatricola; }
            set
            {
                if (mIdMatricola != value)
                {
                    RaiseNotifyPropertyChanging("idMatricola");
                    mIdMatricola = value;
                    RaiseNotifyPropertyChanged("idMatricola");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo NrSerie della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "NrSerie")]
        public int NumeroSerie
        {
            get { return mNumeroSerie; }
            set
            {
                if (mNumeroSerie != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSerie");
                    mNumeroSerie = value;
                    RaiseNotifyPropertyChanged("NumeroSerie");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo Matricola della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "Matricola")]
        public string Matricola
        {
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo Dismesso della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "Dismesso")]
        public bool Dismesso
        {
            get { return mDismesso; }
            set
            {
                // Dismesso is a bool, so assigning false to a new row raises nothing. Only the
                // first switch to true notifies listeners.
                if (mDismesso != value)
                {
                    RaiseNotifyPropertyChanging("Dismesso");
                    mDismesso = value;
                    RaiseNotifyPropertyChanged("Dismesso");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo Ubicazione della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "Ubicazione")]
        public string Ubicazione
        {
            get { return mUbicazione; }
            set
            {
                if (mUbicazione != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione");
                    mUbicazione = value;
                    RaiseNotifyPropertyChanged("Ubicazione");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo Note della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo IdMovCespiteDism della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovCespiteDism")]
        public int IdDocumentoDismissioneCespite
        {
            get { return mIdDocumentoDismissioneCespite; }
            set
            {
                if (mIdDocumentoDismissioneCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoDismissioneCespite");
                    mIdDocumentoDismissioneCespite = value;
                    RaiseNotifyPropertyChanged("IdDocumentoDismissioneCespite");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo IdRigaDism della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaDism")]
        public int IdRigaDismissioneCespite
        {
            get { return mIdRigaDismissioneCespite; }
            set
            {
                if (mIdRigaDismissioneCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDismissioneCespite");
                    mIdRigaDismissioneCespite = value;
                    RaiseNotifyPropertyChanged("IdRigaDismissioneCespite");
                }
            }
        }


        /// <summary>
        /// Corrisponde al campo NrSerieGenerale della tabella RigheMatricoleCespiti
        /// </summary>
        [DataMember]
        [Column(Name = "NrSerieGenerale")]
        public int NumeroSerieGenerale
        {
            get { return mNumeroSerieGenerale; }
            set
            {
                if (mNumeroSerieGenerale != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSerieGenerale");
                    mNumeroSerieGenerale = value;
                    RaiseNotifyPropertyChanged("NumeroSerieGenerale");
                }
            }
        }
        #endregion

        #region Metodi riservati
        /// <summary>
        /// A new instance is created and then filled by EntityMapper.Copy. Which members carry
        /// over, and whether nested values end up shared, is decided there, not here. ICloneable
        /// types the result as object, so callers cast it back to RigaMatricoleCespiti.
        /// </summary>
        public object Clone()
        {
            RigaMatricoleCespiti cloned = new RigaMatricoleCespiti();
            EntityMapper.Copy(this, cloned);
            return cloned;
        }
        #endregion

        #region Varibaili riservate
        private string mCespite;
        private int mIdMatricola;
        private int mNumeroSerie;
        private string mMatricola;
        private bool mDismesso;
        private string mUbicazione;
        private string mNote;
        /// <summary>
        /// The int fields here also start at 0 and the strings at null until assigned. Assigning 0
        /// to IdDocumentoDismissioneCespite on a fresh row is therefore silent.
        /// </summary>
        private int mIdDocumentoDismissioneCespite;
        private int mIdRigaDismissioneCespite;
        private int mNumeroSerieGenerale;
        #endregion
    }
}
