/*
 * Collects the parameters for a payee position report on installments: an open-installment date
 * window, a closed-installment cutoff, a registry id, a match reference, and choices of first-note
 * type, print layout and installment type. The dates, registry id and match reference are declared
 * as LocationParameters under their own names, such as DataDal and DataAl. The remaining choices
 * are plain data members. Setters raise Changing and Changed only on a real change. OnIsValid
 * checks the open-installment window only when the installment type is SoloAperte.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SituazionePercipientiReportEntity : InvioMailBaseReportEntity
    {
        #region [ Members ]

        private DateTime mRateAperteDal;
        private DateTime mRateAperteFinoAl;
        private int mIdAnagrafica;
        private TipoPrimaNota mTipoPrimeNote;
        private TipoStampaSinteticaDettagliata mTipoStampa;
        private DateTime mRateChiuseAl;
        private string mPartita;
        private TipoScadenze mTipologiaScadenze;
        private bool mVisualizzaAncheNonPercipienti;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Start of the open window, exposed as DataDal; its DynamicDate default is None, so it may
        /// stay unset, which the validation allows.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Group = "LocationParameters", Name = "DataDal")]
        public DateTime RateAperteDal
        {
            get { return mRateAperteDal; }
            set
            {
                if (mRateAperteDal != value)
                {
                    RaiseNotifyPropertyChanging("RateAperteDal");
                    mRateAperteDal = value;
                    RaiseNotifyPropertyChanged("RateAperteDal");
                }
            }
        }

        /// <summary>
        /// End of the open window, exposed as DataAl and defaulting to the last day of the year;
        /// validation requires it when only open installments are selected.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        [DataParameter(Group = "LocationParameters", Name = "DataAl")]
        public DateTime RateAperteFinoAl
        {
            get { return mRateAperteFinoAl; }
            set
            {
                if (mRateAperteFinoAl != value)
                {
                    RaiseNotifyPropertyChanging("RateAperteFinoAl");
                    mRateAperteFinoAl = value;
                    RaiseNotifyPropertyChanged("RateAperteFinoAl");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // As in every setter here, an unchanged value skips both events and the write.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        public TipoPrimaNota TipoPrimeNote
        {
            get { return mTipoPrimeNote; }
            set
            {
                if (mTipoPrimeNote != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrimeNote");
                    mTipoPrimeNote = value;
                    RaiseNotifyPropertyChanged("TipoPrimeNote");
                }
            }
        }

        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        /// <summary>
        /// Cutoff for closed installments, exposed as DataChiusuraAl with no dynamic default;
        /// validation never reads it.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Group = "LocationParameters", Name = "DataChiusuraAl")]
        public DateTime RateChiuseAl
        {
            get { return mRateChiuseAl; }
            set
            {
                if (mRateChiuseAl != value)
                {
                    RaiseNotifyPropertyChanging("RateChiuseAl");
                    mRateChiuseAl = value;
                    RaiseNotifyPropertyChanged("RateChiuseAl");
                }
            }
        }

        /// <summary>
        /// Match reference of up to 26 characters, exposed as Partita.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "Partita")]
        [StringLen(26)]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        [DataMember]
        public TipoScadenze TipologiaScadenze
        {
            get { return mTipologiaScadenze; }
            set
            {
                if (mTipologiaScadenze != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaScadenze");
                    mTipologiaScadenze = value;
                    RaiseNotifyPropertyChanged("TipologiaScadenze");
                }
            }
        }

        /// <summary>
        /// Plain flag with no DataParameter attribute, serialized only as a data member.
        /// </summary>
        [DataMember]
        public bool VisualizzaAncheNonPercipienti
        {
            get { return mVisualizzaAncheNonPercipienti; }
            set
            {
                if (mVisualizzaAncheNonPercipienti != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaAncheNonPercipienti");
                    mVisualizzaAncheNonPercipienti = value;
                    RaiseNotifyPropertyChanged("VisualizzaAncheNonPercipienti");
                }
            }
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Both checks run only for SoloAperte, and each adds an Error with code -1 tied to its
        /// property through nameof; with AncheChiuse nothing is added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (TipologiaScadenze == TipoScadenze.SoloAperte)
            {
                // IsNullDate is the test for a missing end date; when it holds, the error points
                // at RateAperteFinoAl.
                if (RateAperteFinoAl.IsNullDate())
                {
                    // Devo necessariamente estrarre le scadenze fino ad uno specifico giorno
                    messageList.Add(new MessageItem("Impostare la data di fine elaborazione.", -1, nameof(RateAperteFinoAl), MessageType.Error));
                }

                // An unset start is skipped, so only a set start can fail. For example, a start on
                // day 10 and an end on day 5 of the same month gives 10 > 5 and an error on
                // RateAperteDal. Equal dates pass because the test is strictly greater.
                if (!RateAperteDal.IsNullDate() && RateAperteDal > RateAperteFinoAl)
                {
                    // Controllo che la data di inizio estrazione sia allineata alla data di fine
                    messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione.", -1, nameof(RateAperteDal), MessageType.Error));
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// SoloAperte is first and has value 0, so a new instance validates the open window by default.
    /// </summary>
    public enum TipoScadenze
    {
        SoloAperte,
        AncheChiuse
    }
}
