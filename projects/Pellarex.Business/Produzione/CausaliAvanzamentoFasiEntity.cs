/*
 * Holds a reason code for advancing production phases: a short code, a description, a phase type,
 * and a set of boolean switches that are each stored and serialized independently. Every setter
 * writes its backing field only when the value changes, and it wraps the write in changing and
 * changed notifications. The only cross-field logic is OnIsValid, which appends errors to the
 * supplied list for an unset phase type and for an external phase that does not use the worked
 * quantity. This class defines no rule that links the Ignora, Tempi and Costi switches to one
 * another.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class CausaliAvanzamentoFasiEntity : AbstractCardEntity
    {
        /// <summary>
        /// These backing fields are written only through the properties below. The bools default to
        /// false, so a new instance starts with every switch off.
        /// </summary>
        string mCausale;
        string mDescrizione;
        TipoFaseProduzione mTipoFase;
        bool mUtilizzaQuantitaLavorata;
        bool mChiudiFase;
        bool mIgnoraLavorazione;
        bool mTempiLavorazione;
        bool mCostiLavorazione;
        bool mIgnoraManodopera;
        bool mTempiManodopera;
        bool mCostiManodopera;
        bool mRilavorazioneQualita;
        #region Campi
        /// <summary>
        /// This is the code column "CodCausale", limited to 10 characters by StringLen. It carries
        /// no Required attribute, unlike Descrizione and TipoFase.
        /// </summary>
        [DataMember(Name = "C01")]
        [Column(Name = "CodCausale")]
        [StringLen(10)]
        public string Causale
        {
            get
            {
                return mCausale;
            }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }
        /// <summary>
        /// Descrizione is both required and limited to 50 characters, and the Title supplies the
        /// label used by the Required attribute.
        /// </summary>
        [DataMember(Name = "C02")]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        [StringLen(50)]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Besides being Required, this property is checked explicitly in OnIsValid, where the
        /// value Nessuno is reported as an error keyed to "TipoFase".
        /// </summary>
        [DataMember(Name = "C03")]
        [Column(Name = "TipoFase")]
        [Required]
        public TipoFaseProduzione TipoFase
        {
            get
            {
                return mTipoFase;
            }
            set
            {
                if (mTipoFase != value)
                {
                    RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    RaiseNotifyPropertyChanged("TipoFase");
                }
            }
        }
        /// <summary>
        /// The column name "UtilizzaQtaLavorata" is shorter than the property name. OnIsValid
        /// forces this switch to true whenever TipoFase is Esterna.
        /// </summary>
        [DataMember(Name = "C04")]
        [Column(Name = "UtilizzaQtaLavorata")]
        public bool UtilizzaQuantitaLavorata
        {
            get
            {
                return mUtilizzaQuantitaLavorata;
            }
            set
            {
                if (mUtilizzaQuantitaLavorata != value)
                {
                    RaiseNotifyPropertyChanging("UtilizzaQuantitaLavorata");
                    mUtilizzaQuantitaLavorata = value;
                    RaiseNotifyPropertyChanged("UtilizzaQuantitaLavorata");
                }
            }
        }
        [DataMember(Name = "C05")]
        [Column(Name = "ChiudiFase")]
        public bool ChiudiFase
        {
            get
            {
                return mChiudiFase;
            }
            set
            {
                if (mChiudiFase != value)
                {
                    RaiseNotifyPropertyChanging("ChiudiFase");
                    mChiudiFase = value;
                    RaiseNotifyPropertyChanged("ChiudiFase");
                }
            }
        }
        /// <summary>
        /// There are two parallel groups of three switches, one for Lavorazione with the columns
        /// IgnoraLav, TempiLav and CostiLav, and one for Manodopera with IgnoraMan, TempiMan and
        /// CostiMan. Each switch is validated and stored separately.
        /// </summary>
        [DataMember(Name = "C06")]
        [Column(Name = "IgnoraLav")]
        public bool IgnoraLavorazione
        {
            get
            {
                return mIgnoraLavorazione;
            }
            set
            {
                if (mIgnoraLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("IgnoraLavorazione");
                    mIgnoraLavorazione = value;
                    RaiseNotifyPropertyChanged("IgnoraLavorazione");
                }
            }
        }
        [DataMember(Name = "C07")]
        [Column(Name = "TempiLav")]
        public bool TempiLavorazione
        {
            get
            {
                return mTempiLavorazione;
            }
            set
            {
                if (mTempiLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempiLavorazione");
                    mTempiLavorazione = value;
                    RaiseNotifyPropertyChanged("TempiLavorazione");
                }
            }
        }
        [DataMember(Name = "C08")]
        [Column(Name = "CostiLav")]
        public bool CostiLavorazione
        {
            get
            {
                return mCostiLavorazione;
            }
            set
            {
                if (mCostiLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("CostiLavorazione");
                    mCostiLavorazione = value;
                    RaiseNotifyPropertyChanged("CostiLavorazione");
                }
            }
        }
        /// <summary>
        /// This switch is independent of the Lavorazione switches. Setting one group never changes
        /// the other.
        /// </summary>
        [DataMember(Name = "C09")]
        [Column(Name = "IgnoraMan")]
        public bool IgnoraManodopera
        {
            get
            {
                return mIgnoraManodopera;
            }
            set
            {
                if (mIgnoraManodopera != value)
                {
                    RaiseNotifyPropertyChanging("IgnoraManodopera");
                    mIgnoraManodopera = value;
                    RaiseNotifyPropertyChanged("IgnoraManodopera");
                }
            }
        }
        [DataMember(Name = "C10")]
        [Column(Name = "TempiMan")]
        public bool TempiManodopera
        {
            get
            {
                return mTempiManodopera;
            }
            set
            {
                if (mTempiManodopera != value)
                {
                    RaiseNotifyPropertyChanging("TempiManodopera");
                    mTempiManodopera = value;
                    RaiseNotifyPropertyChanged("TempiManodopera");
                }
            }
        }
        [DataMember(Name = "C11")]
        [Column(Name = "CostiMan")]
        public bool CostiManodopera
        {
            get
            {
                return mCostiManodopera;
            }
            set
            {
                if (mCostiManodopera != value)
                {
                    RaiseNotifyPropertyChanging("CostiManodopera");
                    mCostiManodopera = value;
                    RaiseNotifyPropertyChanged("CostiManodopera");
                }
            }
        }
        /// <summary>
        /// RilavorazioneQualita is the last serialized member, "C12", and no validation rule in
        /// this class touches it.
        /// </summary>
        [DataMember(Name = "C12")]
        [Column(Name = "RilavorazioneQualita")]
        public bool RilavorazioneQualita
        {
            get
            {
                return mRilavorazioneQualita;
            }
            set
            {
                if (mRilavorazioneQualita != value)
                {
                    RaiseNotifyPropertyChanging("RilavorazioneQualita");
                    mRilavorazioneQualita = value;
                    RaiseNotifyPropertyChanged("RilavorazioneQualita");
                }
            }
        }
        #endregion
        #region Override dell'IsValid
        /// <summary>
        /// The two checks are independent, but TipoFase cannot be both Nessuno and Esterna, so this
        /// method adds at most one message per call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (TipoFase == TipoFaseProduzione.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare il Tipo Lavorazione", -1, "TipoFase", MessageType.Error));
            }
            // Example: with TipoFase set to Esterna and UtilizzaQuantitaLavorata false, one error
            // is added against "UtilizzaQuantitaLavorata". Setting the switch to true, or choosing
            // a different phase type, clears it.
            if (TipoFase == TipoFaseProduzione.Esterna && !UtilizzaQuantitaLavorata)
            {
                messageList.Add(new MessageItem("Le Lavorazioni Esterne devono utilizzare la Quantità Lavorata", -1, "UtilizzaQuantitaLavorata",  MessageType.Error));
            }
        }
        #endregion
    }
}
