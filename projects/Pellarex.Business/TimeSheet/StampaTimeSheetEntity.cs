/*
 * Parameters for printing timesheets: a personale range, a month and year, a print type, and a
 * DataInizio/DataFine period. Mese and Anno are bound as equality filters on TSHTimesheetTeste.
 * Changing TipoStampa picks which report layout is used through FetchReportSource. SetDate turns
 * Mese, Anno and the company's month-closing day into the printed period, so
 * SetParametriAziendaTimeSheet, Mese and Anno must be set before SetDate is called.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;


namespace Pellarex.TimeSheet
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class StampaTimeSheetEntity : InvioMailBaseReportEntity
    {
        string mDalPersonale;
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Operaio")]
        public string DalPersonale
        {
            get
            {
                return mDalPersonale;
            }
            set
            {
                if (mDalPersonale != value)
                {
                    RaiseNotifyPropertyChanging("DalPersonale");
                    mDalPersonale = value;
                    RaiseNotifyPropertyChanged("DalPersonale");
                }
            }
        }

        string mAlPersonale;
        [DataMember]
        [StringLen(10)]              
        [MapInputProperty(SourcePropertyName = "Operaio")]
        public string AlPersonale
        {
            get
            {
                return mAlPersonale;
            }
            set
            {
                if (mAlPersonale != value)
                {
                    RaiseNotifyPropertyChanging("AlPersonale");
                    mAlPersonale = value;
                    RaiseNotifyPropertyChanged("AlPersonale");
                }
            }
        }

        /// <summary>
        /// Mese and Anno keep IgnoreIfDefault = false on their DataParameter binding to the Mese
        /// and Anno fields of TSHTimesheetTeste.
        /// </summary>
        RicorrenzaAnnualeMese mMese;
        [DataMember]
        [DataParameter(Group = "RecordSelections", Operator = Operator.Equal, TableName = "TSHTimesheetTeste", FieldName = "Mese", IgnoreIfDefault = false)]
        [MapInputProperty(SourcePropertyName = "Mese")]
        public RicorrenzaAnnualeMese Mese
        {
            get
            {
                return mMese;
            }
            set
            {
                if (mMese != value)
                {
                    RaiseNotifyPropertyChanging("Mese");
                    mMese = value;
                    RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

        int mAnno;
        [DataMember]
        [DataParameter(Group = "RecordSelections", Operator = Operator.Equal, TableName = "TSHTimesheetTeste", FieldName = "Anno", IgnoreIfDefault = false)]
        [MapInputProperty(SourcePropertyName = "Anno")]
        public int Anno
        {
            get
            {
                return mAnno;
            }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        TipoStampaTimeSheet mTipoStampa;
        [DataMember]
        public TipoStampaTimeSheet TipoStampa
        {
            get
            {
                return mTipoStampa;
            }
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
        /// Auto-properties, so the values SetDate writes here raise no change notification.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [MapInputProperty(SourcePropertyName = "DataInizio")]
        public DateTime DataInizio
        {
            get;
            set;
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [MapInputProperty(SourcePropertyName = "DataFine")]
        public DateTime DataFine
        {
            get;
            set;
        }

        [DataMember]
        public ParametriAziendaTimesheet ParametriAziendaTimesheetEDI { get; protected set; }

        /// <summary>
        /// The base runs first; only the "TipoStampa" name adds a choice here, and every other
        /// property name gets the base behavior alone.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            base.FetchReportSource(propertyName);

            switch (propertyName)
            {
                case "TipoStampa":
                    // Dettagliato selects the "TimeSheetDettagliato" source; every other
                    // TipoStampa value falls back to "TimeSheetStandard".
                    if (TipoStampa == TipoStampaTimeSheet.Dettagliato)
                        ReportSources.SelectedItem = ReportSources["TimeSheetDettagliato"];
                    else
                        ReportSources.SelectedItem = ReportSources["TimeSheetStandard"];
                    break;
            }
        }

        public void SetParametriAziendaTimeSheet(ParametriAziendaTimesheet parametriAziendaTimesheet)
        {
            ParametriAziendaTimesheetEDI = parametriAziendaTimesheet;
        }

        /// <summary>
        /// Builds the period from Mese and Anno: by default the whole month, or, when
        /// GiornoChiusuraMese is positive, from the day after the closing day of the previous month
        /// to the closing day of the selected month. Example for month 3 with a closing day of 25:
        /// the previous month starts on day 1 of month 2, and its last day (28 or 29) is at least
        /// 25, so DataInizio becomes day 26 of month 2; DataFine starts at day 31 of month 3, and
        /// 31 is at least 25, so it becomes day 25 of month 3.
        /// </summary>
        public void SetDate()
        {
            // Parameters must be attached, the month not Nessuno and the year positive; otherwise
            // both dates are reset in the else branch.
            if (ParametriAziendaTimesheetEDI != null && Mese != RicorrenzaAnnualeMese.Nessuno && Anno > 0)
            {
                // The enum's underlying value is used as the month number, so a value outside 1 to
                // 12 makes the DateTime constructor throw ArgumentOutOfRangeException.
                DataInizio = new DateTime(Anno, (int)Mese, 1);

                if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese > 0)
                {
                    // AddMonths(-1) gives the first day of the month before the selected one.
                    DateTime dataInizioMeseSuccessivo = DataInizio.AddMonths(-1);

                    // When the previous month is shorter than the closing day, for example a
                    // closing day of 30 with month 3, DataInizio stays on day 1 of the selected
                    // month.
                    if (DateHelper.LastDayOfTheMonth(dataInizioMeseSuccessivo).Day >= ParametriAziendaTimesheetEDI.GiornoChiusuraMese)
                    {
                        // AddDays(1) can roll over into the next month: a closing day of 31 with
                        // month 2 gives day 31 of month 1 plus one, which is day 1 of month 2.
                        DataInizio = new DateTime(dataInizioMeseSuccessivo.Year, dataInizioMeseSuccessivo.Month, ParametriAziendaTimesheetEDI.GiornoChiusuraMese).AddDays(1);
                    }
                }

                // DaysInMonth handles leap years, so month 2 ends on day 29 in a leap year and on
                // day 28 otherwise.
                DataFine = new DateTime(Anno, (int)Mese, DateTime.DaysInMonth(Anno, (int)Mese));

                if (ParametriAziendaTimesheetEDI.GiornoChiusuraMese > 0)
                {                   
                    // With a closing day of 30 and month 3, day 31 is at least 30, so DataFine
                    // becomes day 30; when the month is shorter than the closing day, the else
                    // branch applies.
                    if (DateHelper.LastDayOfTheMonth(DataFine).Day >= ParametriAziendaTimesheetEDI.GiornoChiusuraMese)
                    {
                        DataFine = new DateTime(DataFine.Year, DataFine.Month, ParametriAziendaTimesheetEDI.GiornoChiusuraMese);
                    }
                    else
                    {
                        DataFine = DateHelper.LastDayOfTheMonth(DataFine);
                    }
                }
            }
            else
            {
                // With no usable month, year or parameters, both dates get DBHelper.NullDateValue
                // instead of keeping an earlier period.
                DataInizio = DBHelper.NullDateValue;
                DataFine = DBHelper.NullDateValue;
            }
        }    

    }
}
