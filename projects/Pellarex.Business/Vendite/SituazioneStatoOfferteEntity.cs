/*
 * Holds the parameters of an offer-status report on the sales documents. The constructor assigns
 * the ATTDoc head, row and tail tables and the customer registry table to settable base
 * properties. A presumed-delivery date range and a statistics flag are exposed as report formula
 * values, not as record filters. Validation completes a half-filled delivery range from the month
 * of the application date. It does not derive the missing end from the date that was entered.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class SituazioneStatoOfferteEntity : Operativi.SituazioneStatoOfferteOperativiEntity
    {
        #region Constructor
        public SituazioneStatoOfferteEntity()
            : base()
        {
            // Assigned after the base constructor, so these names replace any defaults the base
            // set.
            this.TabellaTeste = "ATTDocTeste";
            this.TabellaRighe = "ATTDocRighe";
            this.TabellaCoda = "ATTDocCoda";
            this.TabellaAnagrafiche = "STDAnagraficheClienti";
        }
        #endregion
        #region Implementation ERPDocumentEntity
        /// <summary>
        /// The base rules run first, then the delivery range is completed. When both dates are null
        /// or both are set, nothing changes, and the order of the two dates is not checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DBHelper.IsNullDate(DaDataPresuntaConsegna) && !DBHelper.IsNullDate(ADataPresuntaConsegna))
            {
                // With only the upper date set, the lower one becomes PrimoGiornoMese of the
                // current application date's month and year. It is not taken from
                // ADataPresuntaConsegna.
                this.DaDataPresuntaConsegna = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }
            else if (!DBHelper.IsNullDate(DaDataPresuntaConsegna) && DBHelper.IsNullDate(ADataPresuntaConsegna))
            {
                // With only the lower date set, the upper one becomes UltimoGiornoMese of the
                // application date's month. The result can fall before the entered lower date.
                this.ADataPresuntaConsegna = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
            }
        }
        #endregion
        #region DaDataConsegna
        private DateTime mDaDataPresuntaConsegna;
        /// <summary>
        /// Sent in the Formulas group, so the report receives the value under this name and no
        /// record selection is built from it.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Formulas", Name = "DaDataPresuntaConsegna")]
        public DateTime DaDataPresuntaConsegna
        {
            get
            {
                return mDaDataPresuntaConsegna;
            }
            set
            {
                if (this.mDaDataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DaDataPresuntaConsegna");
                    this.mDaDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DaDataPresuntaConsegna");
                }
            }
        }
        #endregion
        #region ADataConsegna
        private DateTime mADataPresuntaConsegna;
        [DataMember()]
        [DataParameter(Group = "Formulas", Name = "ADataPresuntaConsegna")]
        public DateTime ADataPresuntaConsegna
        {
            get
            {
                return mADataPresuntaConsegna;
            }
            set
            {
                if (this.mADataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("ADataPresuntaConsegna");
                    this.mADataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("ADataPresuntaConsegna");
                }
            }
        }
        #endregion
        #region VisualizzaStatistiche
        private bool mVisualizzaStatistiche;
        /// <summary>
        /// Exposed to the report under the name StatisticheOfferte, which differs from the property
        /// name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StatisticheOfferte")]
        public bool VisualizzaStatistiche
        {
            get
            {
                return mVisualizzaStatistiche;
            }
            set
            {
                if (mVisualizzaStatistiche != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaStatistiche");
                    this.mVisualizzaStatistiche = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaStatistiche");
                }
            }
        }
        #endregion
    }
}
