/*
 * Report parameters for the nota spese report: a personale range, a Dal/Al date range, a
 * document-number range, and Commessa and SottoCommessa filters. Attributes set how each value is
 * used: MapInputProperty names a source property, DataParameter binds the value as a named
 * equality parameter in the LocationParameters group, and DynamicDate gives the dates a
 * month-start and month-end default. Each setter raises changing and changed notifications only on
 * a real change. The timesheet company parameters are attached through
 * SetParametriAziendaTimeSheet.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.TimeSheet
{
    [DataContractAttribute]
    public class NotaSpeseReportEntity : AbstractReportEntity
    {

        /// <summary>
        /// Both ends of the personale range name Operaio as their MapInputProperty source;
        /// StringLen limits each bound to 10 characters.
        /// </summary>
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
        /// Dal and Al are passed as two separate parameters named "Dal" and "Al", both with
        /// Operator.Equal; DynamicDate makes Dal default to the first day of the month and Al to
        /// the last.
        /// </summary>
        DateTime mDal;
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "Dal", Operator = Operator.Equal)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [MapInputProperty(SourcePropertyName = "DataInizio")]
        public DateTime Dal
        {
            get
            {
                return mDal;
            }
            set
            {
                if (mDal != value)
                {
                    RaiseNotifyPropertyChanging("Dal");
                    mDal = value;
                    RaiseNotifyPropertyChanged("Dal");
                }
            }
        }

        /// <summary>
        /// Mirrors Dal: source property DataFine, parameter name "Al", default LastDayOfMonth.
        /// </summary>
        DateTime mAl;
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "Al", Operator = Operator.Equal)]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        [MapInputProperty(SourcePropertyName = "DataFine")]
        public DateTime Al
        {
            get
            {
                return mAl;
            }
            set
            {
                if (mAl != value)
                {
                    RaiseNotifyPropertyChanging("Al");
                    mAl = value;
                    RaiseNotifyPropertyChanged("Al");
                }
            }
        }

        /// <summary>
        /// Both ends of the document-number range name NumeroDocumento as their source; they are
        /// strings, so any bounds comparison done with them is by text, not by number.
        /// </summary>
        string mDaNumeroDocumento;
        [DataMember]
        [DataParameter(Group ="LocationParameters",Name ="DaNumeroDocumento",Operator =Operator.Equal)]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string DaNumeroDocumento
        {
            get
            {
                return mDaNumeroDocumento;
            }
            set
            {
                if (mDaNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DaNumeroDocumento");
                    mDaNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("DaNumeroDocumento");
                }
            }
        }

        string mANumeroDocumento;
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "ANumeroDocumento", Operator = Operator.Equal)]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string ANumeroDocumento
        {
            get
            {
                return mANumeroDocumento;
            }
            set
            {
                if (mANumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("ANumeroDocumento");
                    mANumeroDocumento = value;
                    RaiseNotifyPropertyChanged("ANumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Commessa and SottoCommessa have no MapInputProperty, so only the DataParameter binding
        /// applies to them.
        /// </summary>
        string mCommessa;
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "Commessa", Operator = Operator.Equal)]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        string mSottoCommessa;
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "SottoCommessa", Operator = Operator.Equal)]
        public string SottoCommessa
        {
            get
            {
                return mSottoCommessa;
            }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// The setter is protected, so outside the class hierarchy this value can be set only
        /// through SetParametriAziendaTimeSheet.
        /// </summary>
        [DataMember]
        public ParametriAziendaTimesheet ParametriAziendaTimesheetEDI { get; protected set; }

        public void SetParametriAziendaTimeSheet(ParametriAziendaTimesheet parametriAziendaTimesheet)
        {
            ParametriAziendaTimesheetEDI = parametriAziendaTimesheet;
        }

        /// <summary>
        /// Adds no checks of its own and only forwards to the base validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
        
    }
}
