/*
 * Holds an asset's registry data as a serializable modal entity: class and subclass codes, the
 * ordinary-maintenance flag, deductibility and fiscal and civil percentages, asset and
 * amortization type, useful-life dates and duration, and concession data. Every property setter
 * follows the same pattern. It compares the new value with the stored field, and only when they
 * differ it raises the changing notification, stores the value and then raises the changed
 * notification, so observers see the old state and then the new state in that order. OnIsValid
 * reports a single combination of two fields and adds nothing for any other field.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Only the properties marked DataMember are serialized under this namespace. The private
    /// backing fields are not marked and are reached only through those properties.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiAnagraficiCespitiEntity : AbstractModalEntity
    {
        #region COSTANTI
        private const int LUNGHEZZA_CAMPO = 10;
        #endregion

        #region FIELDS
        private string mClasseCespite;
        private string mSottoClasseCespite;
        private bool mManutenzioneOrdinaria;
        private decimal mPercentualeDeducibilita;
        private decimal mPercentualeFiscale;
        private decimal mPercentualeCivilistica;
        private TipologiaCespite mTipoCespite;
		private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;
        private DateTime mDataInizioVitaUtile;
        private DateTime mDataFineVitaUtile;
        private short mDurataVitaUtile;
        private bool mAVitaUtile;
        private bool mAbilitaAmmtoCivilistico;
        private decimal mContributoConcedente;
        private short mDurataConcessione;
        #endregion

        #region MANAGED METHODS
        /// <summary>
        /// Adds at most one message, and it is a warning. The check uses the current property
        /// values at the time of validation, so changing either field afterwards makes no
        /// difference until validation runs again.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Both conditions must hold. For example, AbilitaAmmtoCivilistico true with any
            // TipoAmmortamento other than Finanziario adds nothing, and Finanziario with the flag
            // false adds nothing too.
            if (AbilitaAmmtoCivilistico && this.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
            {
                // The message says that assets with financial amortization cannot keep financial
                // and civil amortization handled separately. It is tied by name to the
                // AbilitaAmmtoCivilistico property with the code -1.
                messageList.Add(new MessageItem("I cespiti con ammortamento finanziario non possono avere gestioni separate tra ammortamento finanziario e civilistico", -1, "AbilitaAmmtoCivilistico ", MessageType.Warning));
            }
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Classe cespite
        /// </summary>
        [DataMember]
        public string ClasseCespite
        {
            get { return mClasseCespite; }
            set
            {
                // String != compares content, not references. Assigning an equal string, or null
                // when the field is already null, raises no notification.
                if (mClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }

        /// <summary>
        /// Sottoclasse
        /// </summary>
        [DataMember]
        public string SottoClasseCespite
        {
            get { return mSottoClasseCespite; }
            set
            {
                if (mSottoClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasseCespite");
                    mSottoClasseCespite = value;
                    RaiseNotifyPropertyChanged("SottoClasseCespite");
                }
            }
        }

        [DataMember]
        public bool ManutenzioneOrdinaria
        {
            get { return mManutenzioneOrdinaria; }
            set
            {
                if (mManutenzioneOrdinaria != value)
                {
                    RaiseNotifyPropertyChanging("ManutenzioneOrdinaria");
                    mManutenzioneOrdinaria = value;
                    RaiseNotifyPropertyChanged("ManutenzioneOrdinaria");
                }
            }
        }

        [DataMember]
        public decimal PercentualeDeducibilita
        {
            get { return mPercentualeDeducibilita; }
            set
            {
                // Decimal != compares numeric value and ignores scale. Setting 20.00 when 20 is
                // stored counts as no change and raises nothing.
                if (mPercentualeDeducibilita != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeDeducibilita");
                    mPercentualeDeducibilita = value;
                    RaiseNotifyPropertyChanged("PercentualeDeducibilita");
                }
            }
        }

        [DataMember]
        public decimal PercentualeFiscale
        {
            get { return mPercentualeFiscale; }
            set
            {
                if (mPercentualeFiscale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeFiscale");
                    mPercentualeFiscale = value;
                    RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }

        [DataMember]
        public decimal PercentualeCivilistica
        {
            get { return mPercentualeCivilistica; }
            set
            {
                if (mPercentualeCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCivilistica");
                    mPercentualeCivilistica = value;
                    RaiseNotifyPropertyChanged("PercentualeCivilistica");
                }
            }
        }

        [DataMember]
        public TipologiaCespite TipoCespite
        {
            get { return mTipoCespite; }
            set
            {
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging("TipoCespite");
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged("TipoCespite");
                }
            }
        }

        [DataMember]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get { return mTipoAmmortamento; }
            set
            {
                if (mTipoAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAmmortamento");
                    mTipoAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipoAmmortamento");
                }
            }
        }

        [DataMember]
        public DateTime DataInizioVitaUtile
        {
            get { return mDataInizioVitaUtile; }
            set
            {
                // DateTime != compares ticks only. An assignment that differs only in DateTimeKind
                // is treated as no change. The field holds default(DateTime) until assigned.
                if (mDataInizioVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioVitaUtile");
                    mDataInizioVitaUtile = value;
                    RaiseNotifyPropertyChanged("DataInizioVitaUtile");
                }
            }
        }

        [DataMember]
        public DateTime DataFineVitaUtile
        {
            get { return mDataFineVitaUtile; }
            set
            {
                if (mDataFineVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DataFineVitaUtile");
                    mDataFineVitaUtile = value;
                    RaiseNotifyPropertyChanged("DataFineVitaUtile");
                }
            }
        }

        /// <summary>
        /// The setter accepts any short, including zero or negative values. It does not check the
        /// duration against DataInizioVitaUtile or DataFineVitaUtile.
        /// </summary>
        [DataMember]
        public short DurataVitaUtile
        {
            get { return mDurataVitaUtile; }
            set
            {
                if (mDurataVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DurataVitaUtile");
                    mDurataVitaUtile = value;
                    RaiseNotifyPropertyChanged("DurataVitaUtile");
                }
            }
        }

        [DataMember]
        public bool AVitaUtile
        {
            get { return mAVitaUtile; }
            set
            {
                if (mAVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("AVitaUtile");
                    mAVitaUtile = value;
                    RaiseNotifyPropertyChanged("AVitaUtile");
                }
            }
        }

        /// <summary>
        /// This is the flag read by OnIsValid together with TipoAmmortamento. Setting it does not
        /// trigger validation by itself.
        /// </summary>
        [DataMember]
        public bool AbilitaAmmtoCivilistico
        {
            get { return mAbilitaAmmtoCivilistico; }
            set
            {
                if (mAbilitaAmmtoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaAmmtoCivilistico");
                    mAbilitaAmmtoCivilistico = value;
                    RaiseNotifyPropertyChanged("AbilitaAmmtoCivilistico");
                }
            }
        }

        /// <summary>
        /// Any decimal is accepted, including zero or a negative value. The setter does not relate
        /// it to DurataConcessione.
        /// </summary>
        [DataMember]
        public decimal ContributoConcedente
        {
            get { return mContributoConcedente; }
            set
            {
                if (mContributoConcedente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoConcedente");
                    mContributoConcedente = value;
                    RaiseNotifyPropertyChanged("ContributoConcedente");
                }
            }
        }

        [DataMember]
        public short DurataConcessione
        {
            get { return mDurataConcessione; }
            set
            {
                // Same change-only notification as the other setters. Assigning the stored
                // duration again raises neither event.
                if(mDurataConcessione != value)
                {
                    RaiseNotifyPropertyChanging("DurataConcessione");
                    mDurataConcessione = value;
                    RaiseNotifyPropertyChanged("DurataConcessione");
                }
            }
        }
        #endregion
    }
}
