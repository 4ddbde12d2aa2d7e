/*
 * Holds the filters for the RptMarginiMagazzino report layouts: an article range, a description, a
 * TipoArticoloProduzione, a registration date range, a depot and a layout switch. Setters raise
 * changing and changed notifications only on a real change. Validation runs the base checks and
 * then CheckLimit, which fills a missing end of the date range from the application date. A change
 * of VisualizzazioneDettagliata makes FetchReportSource choose between the
 * RptMarginiMagazzinoDettagliata and RptMarginiMagazzinoSintetica layouts.
 * SetParametriAziendaMagazzino seeds Deposito from a ParametriAziendaMagazzino object.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class MarginiMagazzinoEntity : CategorieArticoliRptEntity
    {
        #region Private Data Members

        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private TipoArticoloProduzione mTipoArticoloProduzione;
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataRegistrazioneA;
        private string mDeposito;
        private bool mVisualizzazioneDettagliata;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets nothing, so every field keeps its type default.
        /// </summary>
        public MarginiMagazzinoEntity()
        {
        }

        #endregion

        #region Data Members

        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        /// <summary>
        /// Allows up to 1024 characters, unlike the 50-character article codes, and is passed to
        /// the report as a location parameter.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        public string Descrizione
        {
            get { return mDescrizione; }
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
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        public TipoArticoloProduzione TipoArticoloProduzione
        {
            get { return mTipoArticoloProduzione; }
            set
            {
                if (mTipoArticoloProduzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoArticoloProduzione");
                    mTipoArticoloProduzione = value;
                    RaiseNotifyPropertyChanged("TipoArticoloProduzione");
                }
            }
        }
        /// <summary>
        /// Required, with a dynamic default of the first day of the month. CheckLimit also fills it
        /// when only the end date is set.
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }
        /// <summary>
        /// Required, with the application date as its dynamic default. CheckLimit fills it with the
        /// last day of the month when only the start is set.
        /// </summary>
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// Sent to the report as RaggruppaPerDeposito. Its value also picks the report layout in
        /// FetchReportSource.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = "RaggruppaPerDeposito")]
        public bool VisualizzazioneDettagliata
        {
            get { return mVisualizzazioneDettagliata; }
            set
            {
                if (mVisualizzazioneDettagliata != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzazioneDettagliata");
                    mVisualizzazioneDettagliata = value;
                    RaiseNotifyPropertyChanged("VisualizzazioneDettagliata");
                }
            }
        }
        #endregion

        #region Gestione Messaggi
        /// <summary>
        /// The base checks run first. CheckLimit may then rewrite the dates, which raises change
        /// notifications during validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            CheckLimit();
        }
        /// <summary>
        /// Reacts only to changes of VisualizzazioneDettagliata, and any other property name leaves
        /// the selected report as it is. True selects RptMarginiMagazzinoDettagliata and false
        /// selects RptMarginiMagazzinoSintetica, each looked up by key in ReportSources.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == nameof(VisualizzazioneDettagliata))
            {
                if (VisualizzazioneDettagliata)
                    ReportSources.SelectedItem = ReportSources["RptMarginiMagazzinoDettagliata"];
                else
                    ReportSources.SelectedItem = ReportSources["RptMarginiMagazzinoSintetica"];
            }
        }
        #endregion
        #region public methods
        /// <summary>
        /// Copies DepositoDefault into Deposito through its setter, so listeners are notified. A
        /// null argument throws NullReferenceException.
        /// </summary>
        public void SetParametriAziendaMagazzino(ParametriAziendaMagazzino parametriAziendaMagazzino)
        {
            Deposito = parametriAziendaMagazzino.DepositoDefault;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Completes a half-filled date range using the application date, not the bound that is
        /// set. Example: if only the end is set and the application date falls on the 15th of a
        /// month, the start becomes the 1st of that month. When both dates are null-dates, or
        /// neither is, nothing changes and no message is added.
        /// </summary>
        private void CheckLimit()
        {
            if (DBHelper.IsNullDate(DataRegistrazioneDa) && !DBHelper.IsNullDate(DataRegistrazioneA))
            {
                var dataDa = UserContext.Current.DataApplicazione;
                DataRegistrazioneDa = DateUtility.PrimoGiornoMese(dataDa.Date);
            }

            // Runs after the first branch. If that branch just filled the start, the end is
            // already set, so this branch is skipped.
            if (!DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA))
            {
                // The last day of the application date's month becomes the end bound.
                var dataA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date);
                DataRegistrazioneA = dataA;
            }
        }
        #endregion
    }
}
