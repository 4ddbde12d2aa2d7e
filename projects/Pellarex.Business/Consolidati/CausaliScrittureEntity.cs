/*
 * Holds one entry-reason card as a data-contract entity, serialized under a fixed XML namespace
 * and mapped property by property to storage columns through Column attributes. All eleven
 * properties share one setter pattern: the setter compares the backing field with the incoming
 * value and acts only if they differ. When they do, it raises the changing notification, stores
 * the value, then raises the changed notification, using methods inherited from
 * AbstractCardEntity. Three string properties are marked Required, nine are bool flags and one is
 * a DateTime. The empty OnIsValid override adds no checks of its own.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Entry-reason card: required code, description and entry type, plus flags for what the entry
    /// lines carry and allow.
    /// </summary>
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class CausaliScrittureEntity : AbstractCardEntity
    {
        /// <summary>
        /// DateTime cannot be null, so an unset value stays DateTime.MinValue. DateTime != compares
        /// ticks only and ignores Kind, so assigning the same instant with another Kind notifies
        /// nothing.
        /// </summary>
        private DateTime mFineValidita;
        /// <summary>
        /// Here the column name matches the property name. Do not assume this holds everywhere:
        /// CodiceCausale and TipoScrittura map to columns named differently from themselves.
        /// </summary>
        [DataMember, Column(Name = @"FineValidita", Distinct = false)]
        public DateTime FineValidita
        {
            get => this.mFineValidita; set
            {
                // This guard suppresses notifications when the value does not change. Without it,
                // listeners would see a changing/changed pair on every assignment, even when the
                // same date is assigned again.
                if (this.mFineValidita != value)
                {
                    // The changing notification fires before the field is written, so a listener
                    // reading FineValidita at that moment still sees the old value. The changed
                    // notification fires after the write, when the new value is visible.
                    this.RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    this.RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// A bool field defaults to false, so a newly constructed card has every flag off until
        /// something sets it.
        /// </summary>
        private bool mCausaleSulleRighe;
        /// <summary>
        /// CausaleSulleRighe, AziendaSulleRighe and AziendaControparte are yes/no options of the
        /// reason.
        /// </summary>
        [DataMember, Column(Name = @"CausaleSulleRighe", Distinct = false)]
        public bool CausaleSulleRighe
        {
            // The getter returns the backing field directly, with no lookup or lazy load, so
            // reading the property never raises a notification.
            get => this.mCausaleSulleRighe; set
            {
                if (this.mCausaleSulleRighe != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleSulleRighe");
                    this.mCausaleSulleRighe = value;
                    this.RaiseNotifyPropertyChanged("CausaleSulleRighe");
                }
            }
        }

        private bool mAziendaSulleRighe;
        [DataMember, Column(Name = @"AziendaSulleRighe", Distinct = false)]
        public bool AziendaSulleRighe
        {
            get => this.mAziendaSulleRighe; set
            {
                if (this.mAziendaSulleRighe != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaSulleRighe");
                    this.mAziendaSulleRighe = value;
                    this.RaiseNotifyPropertyChanged("AziendaSulleRighe");
                }
            }
        }

        private bool mAziendaControparte;
        /// <summary>
        /// This is a bool flag, whereas ScrittureBilanciRiga.AziendaControparte of the same name
        /// holds a company code string.
        /// </summary>
        [DataMember, Column(Name = @"AziendaControparte", Distinct = false)]
        public bool AziendaControparte
        {
            get => this.mAziendaControparte; set
            {
                if (this.mAziendaControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaControparte");
                    this.mAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("AziendaControparte");
                }
            }
        }

        private bool mRettificaRisultato;
        [DataMember, Column(Name = @"RettificaRisultato", Distinct = false)]
        public bool RettificaRisultato
        {
            get => this.mRettificaRisultato; set
            {
                if (this.mRettificaRisultato != value)
                {
                    this.RaiseNotifyPropertyChanging("RettificaRisultato");
                    this.mRettificaRisultato = value;
                    this.RaiseNotifyPropertyChanged("RettificaRisultato");
                }
            }
        }

        /// <summary>
        /// The setter only stores this card's own value. Nothing in this class clears Predefinito
        /// on other cards when one card is set to true.
        /// </summary>
        private bool mPredefinito;
        [DataMember, Column(Name = @"Predefinito", Distinct = false)]
        public bool Predefinito
        {
            get => this.mPredefinito; set
            {
                if (this.mPredefinito != value)
                {
                    this.RaiseNotifyPropertyChanging("Predefinito");
                    this.mPredefinito = value;
                    this.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        private bool mNoCanc;
        [DataMember, Column(Name = @"NoCanc", Distinct = false)]
        public bool NoCanc
        {
            get => this.mNoCanc; set
            {
                if (this.mNoCanc != value)
                {
                    this.RaiseNotifyPropertyChanging("NoCanc");
                    this.mNoCanc = value;
                    this.RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        /// <summary>
        /// The field is named after the column, but the notifications below pass the property name
        /// "CodiceCausale". Listeners keyed by property name must use that name, not CodCausale.
        /// </summary>
        private string mCodCausale;
        /// <summary>
        /// Property CodiceCausale maps to column CodCausale, the same column name that
        /// ScrittureBilanciRiga.Causale reads.
        /// </summary>
        [DataMember, Column(Name = @"CodCausale", Distinct = false)]
        [Required]
        public string CodiceCausale
        {
            get => this.mCodCausale; set
            {
                // String != compares by value, ordinally and case-sensitively. For example,
                // changing "ab" to "AB" notifies, and so does changing null to "", because null
                // and the empty string are unequal.
                if (this.mCodCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCausale");
                    // Required is not enforced by the setter: null or an empty string is stored
                    // and notified like any other value.
                    this.mCodCausale = value;
                    this.RaiseNotifyPropertyChanged("CodiceCausale");
                }
            }
        }

        private string mDescrizione;
        [DataMember, Column(Name = @"Descrizione", Distinct = false)]
        [Required]
        public string Descrizione
        {
            get => this.mDescrizione; set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        private string mTipoScrittura;
        /// <summary>
        /// A code stored in column CodTipoScrittura, the same column that
        /// TipiScrittureEntity.TipoScrittura maps to.
        /// </summary>
        [DataMember, Column(Name = @"CodTipoScrittura", Distinct = false)]
        [Required]
        public string TipoScrittura
        {
            // The property name TipoScrittura differs from its column CodTipoScrittura. Code that
            // builds queries from column names must use CodTipoScrittura.
            get => this.mTipoScrittura; set
            {
                if (this.mTipoScrittura != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoScrittura");
                    this.mTipoScrittura = value;
                    this.RaiseNotifyPropertyChanged("TipoScrittura");
                }
            }
        }

        /// <summary>
        /// Like the other flags, this setter only records the option. Nothing in this class acts on
        /// it when it changes.
        /// </summary>
        private bool mGeneraAmmortamento;
        [DataMember, Column(Name = @"GeneraAmmortamento", Distinct = false)]
        public bool GeneraAmmortamento
        {
            get => this.mGeneraAmmortamento; set
            {
                if (this.mGeneraAmmortamento != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraAmmortamento");
                    this.mGeneraAmmortamento = value;
                    this.RaiseNotifyPropertyChanged("GeneraAmmortamento");
                }
            }
        }

        /// <summary>
        /// ScritturaInDivisa and AbilitaModificaFixing are stored independently. The setters do not
        /// link them, so AbilitaModificaFixing can be true while ScritturaInDivisa is false.
        /// </summary>
        private bool mScritturaInDivisa;
        [DataMember, Column(Name = @"ScritturaInDivisa", Distinct = false)]
        public bool ScritturaInDivisa
        {
            get => this.mScritturaInDivisa; set
            {
                if (this.mScritturaInDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("ScritturaInDivisa");
                    this.mScritturaInDivisa = value;
                    this.RaiseNotifyPropertyChanged("ScritturaInDivisa");
                }
            }
        }

        private bool mAbilitaModificaFixing;
        [DataMember, Column(Name = @"AbilitaModificaFixing", Distinct = false)]
        public bool AbilitaModificaFixing
        {
            get => this.mAbilitaModificaFixing; set
            {
                // The last property repeats the same compare, notify, store and notify sequence.
                // Any new property added to this class should follow this order so listeners see
                // consistent before and after values.
                if (this.mAbilitaModificaFixing != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaModificaFixing");
                    this.mAbilitaModificaFixing = value;
                    this.RaiseNotifyPropertyChanged("AbilitaModificaFixing");
                }
            }
        }

        /// <summary>
        /// Adds no validation messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
