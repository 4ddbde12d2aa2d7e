/*
 * Holds the filters and output of a budget analysis view, along with the chart points it carries.
 * Most settable fields use setters that compare the new value with the stored one. Only when they
 * differ does the setter raise a changing notification, assign the field, then raise a changed
 * notification; the auto-properties raise nothing. OnIsValid adds warnings for a missing year or
 * month bound, and SetBudget copies the two grouping levels from a Budget record. The chart list
 * and pivot table are marked IgnoreDataMember, so data contract serialization leaves them out,
 * while the pivot layout string is a DataMember and travels with the entity.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Data;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnalisiDinamicheBudgetEntity : AbstractDataViewEntity
    {
        private bool mIncludiFattureNumerata;
        [DataMember]
        public bool IncludiFattureNumerata
        {
            get { return mIncludiFattureNumerata; }
            set
            {
                // An equal value returns without either notification, so assigning the current
                // value again is silent. The changing notification fires before the field is
                // written and the changed one after, and every notifying setter of this entity
                // keeps that order.
                if (mIncludiFattureNumerata != value)
                {
                    RaiseNotifyPropertyChanging("IncludiFattureNumerata");
                    mIncludiFattureNumerata = value;
                    RaiseNotifyPropertyChanged("IncludiFattureNumerata");
                }
            }
        }

        private RicorrenzaAnnualeMese mMeseDa;
        [DataMember]
        public RicorrenzaAnnualeMese MeseDa
        {
            get { return mMeseDa; }
            set
            {
                // MeseDa and MeseA are enum values compared by value; OnIsValid treats
                // RicorrenzaAnnualeMese.Nessuno as an unset month.
                if (mMeseDa != value)
                {
                    RaiseNotifyPropertyChanging("MeseDa");
                    mMeseDa = value;
                    RaiseNotifyPropertyChanged("MeseDa");
                }
            }
        }

        private RicorrenzaAnnualeMese mMeseA;
        [DataMember]
        public RicorrenzaAnnualeMese MeseA
        {
            get { return mMeseA; }
            set
            {
                if (mMeseA != value)
                {
                    RaiseNotifyPropertyChanging("MeseA");
                    mMeseA = value;
                    RaiseNotifyPropertyChanged("MeseA");
                }
            }
        }

        private int mAnno;
        [DataMember]
        public int Anno
        {
            get { return mAnno; }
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

        private int mIdBudget;
        [DataMember]
        [Required]
        public int IdBudget
        {
            get { return mIdBudget; }
            set
            {
                if (mIdBudget != value)
                {
                    RaiseNotifyPropertyChanging("IdBudget");
                    mIdBudget = value;
                    RaiseNotifyPropertyChanged("IdBudget");
                }
            }
        }

        /// <summary>
        /// Auto-property with no change notification, unlike IdBudget; nothing in this file reads
        /// or writes it.
        /// </summary>
        [DataMember]
        public int IdBudgetOld { get; set; }

        /// <summary>
        /// Set by SetBudget from the selected Budget, together with IdCampoSecondoLivello.
        /// </summary>
        private TipoValoreCriterioBudget mIdCampoPrimoLivello;
        [DataMember]
        public TipoValoreCriterioBudget IdCampoPrimoLivello
        {
            get { return mIdCampoPrimoLivello; }
            set
            {
                if (mIdCampoPrimoLivello != value)
                {
                    RaiseNotifyPropertyChanging("IdCampoPrimoLivello");
                    mIdCampoPrimoLivello = value;
                    RaiseNotifyPropertyChanged("IdCampoPrimoLivello");
                }
            }
        }

        private TipoValoreCriterioBudget mIdCampoSecondoLivello;
        [DataMember]
        public TipoValoreCriterioBudget IdCampoSecondoLivello
        {
            get { return mIdCampoSecondoLivello; }
            set
            {
                if (mIdCampoSecondoLivello != value)
                {
                    RaiseNotifyPropertyChanging("IdCampoSecondoLivello");
                    mIdCampoSecondoLivello = value;
                    RaiseNotifyPropertyChanged("IdCampoSecondoLivello");
                }
            }
        }

        private List<DatiGraficoAnalisiDinamicheBudget> mChartBindingList;
        [IgnoreDataMember]
        [NoTemplate]
        public List<DatiGraficoAnalisiDinamicheBudget> ChartBindingList
        {
            get { return mChartBindingList; }
            set
            {
                // Lists compare by reference, so assigning the same list instance again raises
                // nothing. Adding or removing items in place goes through no setter and raises no
                // notification either.
                if (mChartBindingList != value)
                {
                    RaiseNotifyPropertyChanging("ChartBindingList");
                    mChartBindingList = value;
                    RaiseNotifyPropertyChanged("ChartBindingList");
                }
            }
        }

        private bool mChartProvideDataByColumns;
        [DataMember]
        public bool ChartProvideDataByColumns
        {
            get { return mChartProvideDataByColumns; }
            set
            {
                if (mChartProvideDataByColumns != value)
                {
                    RaiseNotifyPropertyChanging("ChartProvideDataByColumns");
                    mChartProvideDataByColumns = value;
                    RaiseNotifyPropertyChanged("ChartProvideDataByColumns");
                }
            }
        }

        private string mLayoutPivot;
        [DataMember]
        [NoTemplate]
        public string LayoutPivot
        {
            get { return mLayoutPivot; }
            set
            {
                // Strings compare by content with !=, so assigning an equal string built elsewhere
                // is silent.
                if (mLayoutPivot != value)
                {
                    RaiseNotifyPropertyChanging("LayoutPivot");
                    mLayoutPivot = value;
                    RaiseNotifyPropertyChanged("LayoutPivot");
                }
            }
        }

        /// <summary>
        /// These auto-properties raise no notifications when they change; DatiPivot is also
        /// excluded from serialization.
        /// </summary>
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        [IgnoreDataMember]
        [NoTemplate]
        public DataTable DatiPivot { get; set; }

        [DataMember]
        public string CampiNCP { get; set; }

        [DataMember]
        public string PercorsoFile { get; set; }

        public AnalisiDinamicheBudgetEntity()
		{
        }

        /// <summary>
        /// Runs the base checks first, then appends one warning per missing value, each with -1 and
        /// the property name. All three are MessageType.Warning, so an entity with Anno 0 and both
        /// months Nessuno collects three extra warnings.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Zero is the unset year, which is also the default of an int field that was never
            // assigned.
            if (Anno == 0)
            {
                messageList.Add(new MessageItem("Indicare l'anno di inizio analisi.", -1, "Anno", MessageType.Warning));
            }

            if (MeseDa == RicorrenzaAnnualeMese.Nessuno)
            {
                messageList.Add(new MessageItem("Indicare il mese di inizio analisi.", -1, "MeseDa", MessageType.Warning));
            }

            if (MeseA == RicorrenzaAnnualeMese.Nessuno)
            {
                messageList.Add(new MessageItem("Indicare il mese di fine analisi.", -1, "MeseA", MessageType.Warning));
            }
        }

        /// <summary>
        /// budget must not be null, because IsValid is read without a check. When it is valid both
        /// level fields are overwritten, each raising notifications only if it changes; when it is
        /// not, the current levels stay as they are. IdBudget and Anno are never touched here.
        /// </summary>
        public void SetBudget(Budget budget)
        {
            if(budget.IsValid)
            {
                IdCampoPrimoLivello = budget.IdCampoPrimoLivello;
                IdCampoSecondoLivello = budget.IdCampoSecondoLivello;
            }
        }
    }

    /// <summary>
    /// One chart point made of an argument, a value and a series, all typed object so any kind of
    /// value can be bound.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DatiGraficoAnalisiDinamicheBudget : AbstractBindableEntity
    {
        private object mArgument;
        [DataMember]
        public object Argument
        {
            get { return mArgument; }
            set
            {
                // object != compares references, so two separately boxed equal numbers count as
                // different and raise the notification again. Unlike the entity above, only the
                // changed notification is raised, with no changing one before it.
                if (mArgument != value)
                {
                    mArgument = value;
                    RaiseNotifyPropertyChanged("Argument");
                }
            }
        }

        private object mValue;
        [DataMember]
        public object Value
        {
            get { return mValue; }
            set
            {
                if (mValue != value)
                {
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        private object mSeries;
        [DataMember]
        public object Series
        {
            get { return mSeries; }
            set
            {
                if (mSeries != value)
                {
                    mSeries = value;
                    RaiseNotifyPropertyChanged("Series");
                }
            }
        }
    }
}
