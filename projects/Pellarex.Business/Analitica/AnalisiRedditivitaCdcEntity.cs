/*
 * Holds both the filters and the results of a profitability analysis by cost centre, and checks
 * the filters before the analysis runs. The filters are budget code, centre, sub-centre, month
 * range, uncertain-document flag and periodicity. The results are the pivot data as a string and
 * as a DataTable, the chart rows and the pivot layout. Most setters compare the new value with the
 * stored one and act only when they differ: they raise a changing notification, store the value,
 * then raise a changed notification. The auto-properties raise nothing. OnIsValid adds every
 * problem it finds to the supplied MessageList rather than stopping at the first.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Data;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    /// <summary>
    /// The contract namespace is part of the serialized type name, so both sides of an exchange
    /// must use the same one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiRedditivitaCdcEntity : AbstractDataViewEntity
    {
        #region Dichiarazioni
        /// <summary>
        /// Both months start at Nessuno, which OnIsValid reads as no month chosen. A new entity
        /// with monthly periodicity therefore fails validation until both months are set.
        /// </summary>
        private RicorrenzaAnnualeMese mMeseDa = RicorrenzaAnnualeMese.Nessuno;
        private RicorrenzaAnnualeMese mMeseA = RicorrenzaAnnualeMese.Nessuno;
        private string mCodBudget;
        private string mCodCdc;
        private string mCodSottoCentro;
        private bool mConsideraDocumentiIncerti;

        /// <summary>
        /// Pivot result as text. It is a data member, so unlike DatiPivot it travels with the
        /// serialized entity.
        /// </summary>
        private string mDatiPivotString;

        /// <summary>
        /// Chart rows, excluded from the data contract through IgnoreDataMember on the property.
        /// </summary>
        private List<DatiGraficoAnalisiRedditivitaCdc> mChartBindingList;
        private bool mChartProvideDataByColumns = false;

        private string mLayoutPivot;
        #endregion

        #region Costruttore
        public AnalisiRedditivitaCdcEntity() { }
        #endregion

        #region Overrides

        /// <summary>
        /// Runs the base checks first, then adds one Error per missing filter. Example: CodBudget
        /// "" with PeriodicitaBudget Mensile and both months Nessuno yields three messages from
        /// this method. With any other periodicity the months are never checked. A budget code made
        /// only of spaces passes, because IsNullOrEmpty does not trim.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (String.IsNullOrEmpty(CodBudget))
            {
                messageList.Add(new MessageItem("Indicare un codice Budget.", -1, PropertyName.CodBudget, MessageType.Error));
            }
            // The month range matters only for monthly budgets, so only Mensile requires it.
            if(PeriodicitaBudget == PeriodicitaBudgetCdc.Mensile)
            {
                if(MeseDa == RicorrenzaAnnualeMese.Nessuno)
                {
                    messageList.Add(new MessageItem("Indicare il mese di inizio analisi.", -1, PropertyName.MeseDa, MessageType.Error));
                }
                if(MeseA == RicorrenzaAnnualeMese.Nessuno)
                {
                    messageList.Add(new MessageItem("Indicare il mese di fine analisi.", -1, PropertyName.MeseA, MessageType.Error));
                }
            }
        } 

        #endregion

        #region Proprietà

        /// <summary>
        /// Mese di partenza
        /// </summary>
        [DataMember]
        public RicorrenzaAnnualeMese MeseDa
        {
            get
            {
                return mMeseDa;
            }
            set
            {
                // The guard keeps a repeated assignment of the same month from raising
                // notifications. The changing call comes before the store, so the getter still
                // returns the old month while that notification runs.
                if (mMeseDa != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.MeseDa);
                    mMeseDa = value;
                    RaiseNotifyPropertyChanged(PropertyName.MeseDa);
                }
            }
        }

        /// <summary>
        /// Mese di fine
        /// </summary>
        [DataMember]
        public RicorrenzaAnnualeMese MeseA
        {
            get
            {
                return mMeseA;
            }
            set
            {
                if (mMeseA != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.MeseA);
                    mMeseA = value;
                    RaiseNotifyPropertyChanged(PropertyName.MeseA);
                }
            }
        }

        [DataMember]
        public string CodBudget
        {
            get
            {
                return mCodBudget;
            }
            set
            {
                // String != compares contents, so assigning an equal string obtained elsewhere
                // raises nothing.
                if (mCodBudget != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.CodBudget);
                    mCodBudget = value;
                    RaiseNotifyPropertyChanged(PropertyName.CodBudget);
                }
            }
        }

        [DataMember]
        public string CodCdc
        {
            get
            {
                return mCodCdc;
            }
            set
            {
                if (mCodCdc != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.CodCdc);
                    mCodCdc = value;
                    RaiseNotifyPropertyChanged(PropertyName.CodCdc);
                }
            }
        }

        [DataMember]
        public string CodSottoCentro
        {
            get
            {
                return mCodSottoCentro;
            }
            set
            {
                if (mCodSottoCentro != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.CodSottoCentro);
                    mCodSottoCentro = value;
                    RaiseNotifyPropertyChanged(PropertyName.CodSottoCentro);
                }
            }
        }

        [DataMember]
        public bool ConsideraDocumentiIncerti
        {
            get
            {
                return mConsideraDocumentiIncerti;
            }
            set
            {
                if (mConsideraDocumentiIncerti != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.ConsideraDocumentiIncerti);
                    mConsideraDocumentiIncerti = value;
                    RaiseNotifyPropertyChanged(PropertyName.ConsideraDocumentiIncerti);
                }
            }
        }


        [DataMember]
        public string DatiPivotString
        {
            get
            {
                return mDatiPivotString;
            }
            set
            {
                if (mDatiPivotString != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.DatiPivotString);
                    mDatiPivotString = value;
                    RaiseNotifyPropertyChanged(PropertyName.DatiPivotString);
                }
            }
        }

        /// <summary>
        /// Not carried when the entity is serialized, so a deserialized copy has no chart rows
        /// until someone assigns them.
        /// </summary>
        [IgnoreDataMember()]
        [NoTemplate()]
        public List<DatiGraficoAnalisiRedditivitaCdc> ChartBindingList
        {
            get
            {
                return mChartBindingList;
            }
            set
            {
                // List != compares references. Assigning a different list with the same items
                // notifies, but adding items to the current list does not.
                if (mChartBindingList != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.ChartBindingList);
                    mChartBindingList = value;
                    RaiseNotifyPropertyChanged(PropertyName.ChartBindingList);
                }
            }
        }

        [DataMember()]
        public bool ChartProvideDataByColumns
        {
            get
            {
                return mChartProvideDataByColumns;
            }
            set
            {
                if (mChartProvideDataByColumns != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.ChartProvideDataByColumns);
                    mChartProvideDataByColumns = value;
                    RaiseNotifyPropertyChanged(PropertyName.ChartProvideDataByColumns);
                }
            }
        }

        [DataMember]
        [NoTemplate()]
        public string LayoutPivot
        {
            get
            {
                return mLayoutPivot;
            }
            set
            {
                if (mLayoutPivot != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.LayoutPivot);
                    mLayoutPivot = value;
                    RaiseNotifyPropertyChanged(PropertyName.LayoutPivot);
                }
            }
        }

        /// <summary>
        /// Excluded from the contract and implemented as an auto-property, so assigning it raises
        /// no notification.
        /// </summary>
        [IgnoreDataMember]
        [NoTemplate()]
        public DataTable DatiPivot
        {
            get;
            set;
        }

        [DataMember]
        public string CampiNCP
        {
            get;
            set;
        }

        [DataMember]
        public string PercorsoFile
        {
            get;
            set;
        }

        /// <summary>
        /// Auto-property with no notification, yet OnIsValid reads it to decide whether the months
        /// are required. If it is never set it keeps the enum's default value.
        /// </summary>
        [DataMember]
        public PeriodicitaBudgetCdc PeriodicitaBudget { get; set; }


        #endregion
    }
}
