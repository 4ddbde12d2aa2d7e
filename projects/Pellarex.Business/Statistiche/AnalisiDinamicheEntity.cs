/*
 * Holds the settings of a dynamic analysis as bindable properties, plus a small chart-point class.
 * Each backed property of the entity raises Changing before the field is stored and Changed after,
 * and only when the new value differs, so bound views stay in step. OnIsValid runs the base checks
 * and then requires both months and both years of the period. The chart class keeps its three
 * values as object, so its change test compares references rather than contents.
 */
using System.Data;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Filters and results of a dynamic analysis: the period, the document sources to include, and
    /// the pivot or chart output.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiDinamicheEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// Sets nothing, so a new instance has every flag false, months and years at 0 and strings
        /// null. OnIsValid then reports all four period errors until they are filled in.
        /// </summary>
        public AnalisiDinamicheEntity()
        {
            
        }
        #region Validation
        /// <summary>
        /// Base checks run first. A month or year of 0 means unset, so each missing bound adds its
        /// own error and all four can be reported at once.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base messages come first in the list, ahead of the period errors added below.
            base.OnIsValid(messageList);
            // Only presence is checked. MeseDa 6 with MeseA 3, or AnnoDa later than AnnoA, adds no
            // message here. The cast lets 0 be tested even if the enum has no member for it.
            if (MeseDa == (RicorrenzaAnnualeMese)0) { messageList.Add(new MessageItem("Indicare il mese di inizio analisi.", -1, "MeseDa", MessageType.Error)); }
            if (MeseA == (RicorrenzaAnnualeMese)0) { messageList.Add(new MessageItem("Indicare il mese di fine analisi.", -1, "MeseA", MessageType.Error)); }
            // Each message carries its own property name, so a view can mark the exact missing
            // input.
            if (AnnoDa == 0) { messageList.Add(new MessageItem("Indicare l'anno di inizio analisi.", -1, "AnnoDa", MessageType.Error)); }
            if (AnnoA == 0) { messageList.Add(new MessageItem("Indicare l'anno di fine analisi.", -1, "AnnoA", MessageType.Error)); }

        }
        #endregion Validation

        #region Properties
        private bool mIncludiFattureNumerata;
        [DataMember]
        public bool IncludiFattureNumerata
        {
            get { return mIncludiFattureNumerata; }
            // Assigning true twice in a row raises the Changing and Changed pair only once,
            // because the second assignment finds the value unchanged.
            set { if (mIncludiFattureNumerata != value) { RaiseNotifyPropertyChanging("IncludiFattureNumerata"); mIncludiFattureNumerata = value; RaiseNotifyPropertyChanged("IncludiFattureNumerata"); } }
        }

        /// <summary>
        /// Auto-properties here, including CampiNCP and PercorsoFile, raise no change notification,
        /// so bound views are not told when they change.
        /// </summary>
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia
        {
            get;
            set;
        }

        private bool mIncludiDDTDaFatturare;
        [DataMember]
        public bool IncludiDDTDaFatturare
        {
            get { return mIncludiDDTDaFatturare; }
            set { if (mIncludiDDTDaFatturare != value) { RaiseNotifyPropertyChanging("IncludiDDTDaFatturare"); mIncludiDDTDaFatturare = value; RaiseNotifyPropertyChanged("IncludiDDTDaFatturare"); } }
        }

        /// <summary>
        /// The default 0 is the unset value that OnIsValid rejects.
        /// </summary>
        private RicorrenzaAnnualeMese mMeseDa;
        [DataMember]
        public RicorrenzaAnnualeMese MeseDa
        {
            get { return mMeseDa; }
            set { if (mMeseDa != value) { RaiseNotifyPropertyChanging("MeseDa"); mMeseDa = value; RaiseNotifyPropertyChanged("MeseDa"); } }
        }

        private RicorrenzaAnnualeMese mMeseA;
        [DataMember]
        public RicorrenzaAnnualeMese MeseA
        {
            get { return mMeseA; }
            set { if (mMeseA != value) { RaiseNotifyPropertyChanging("MeseA"); mMeseA = value; RaiseNotifyPropertyChanged("MeseA"); } }
        }

        /// <summary>
        /// A year of 0 is the unset value. Any non-zero year, even a negative one, passes
        /// validation.
        /// </summary>
        private int mAnnoDa;
        [DataMember]
        public int AnnoDa
        {
            get { return mAnnoDa; }
            set { if (mAnnoDa != value) { RaiseNotifyPropertyChanging("AnnoDa"); mAnnoDa = value; RaiseNotifyPropertyChanged("AnnoDa"); } }
        }

        private int mAnnoA;
        [DataMember]
        public int AnnoA
        {
            get { return mAnnoA; }
            set { if (mAnnoA != value) { RaiseNotifyPropertyChanging("AnnoA"); mAnnoA = value; RaiseNotifyPropertyChanged("AnnoA"); } }
        }

        private int mIdAnagrafica;
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } }
        }

        private int mAgenteRiga;
        [DataMember]
        public int AgenteRiga
        {
            get { return mAgenteRiga; }
            set { if (mAgenteRiga != value) { RaiseNotifyPropertyChanging("AgenteRiga"); mAgenteRiga = value; RaiseNotifyPropertyChanged("AgenteRiga"); } }
        }

        private string mProdotto;
        [DataMember]
        public string Prodotto
        {
            get { return mProdotto; }
            // Strings compare by content here, so assigning an equal string from a new instance
            // raises no events.
            set { if (mProdotto != value) { RaiseNotifyPropertyChanging("Prodotto"); mProdotto = value; RaiseNotifyPropertyChanged("Prodotto"); } }
        }

        private string mDatiPivotString;
        [DataMember]
        public string DatiPivotString
        {
            get { return mDatiPivotString; }
            set { if (mDatiPivotString != value) { RaiseNotifyPropertyChanging("DatiPivotString"); mDatiPivotString = value; RaiseNotifyPropertyChanged("DatiPivotString"); } }
        }

        /// <summary>
        /// Kept out of the data contract, so this list is null after deserialization. The same
        /// holds for DatiPivot, while DatiPivotString and LayoutPivot are serialized.
        /// </summary>
        private List<DatiGraficoAnalisiDinamiche> mChartBindingList;
        [IgnoreDataMember, NoTemplate]
        public List<DatiGraficoAnalisiDinamiche> ChartBindingList
        {
            get { return mChartBindingList; }
            // The test compares list references. Adding items to the current list raises nothing,
            // while assigning a new list with the same contents raises both events.
            set { if (mChartBindingList != value) { RaiseNotifyPropertyChanging("ChartBindingList"); mChartBindingList = value; RaiseNotifyPropertyChanged("ChartBindingList"); } }
        }

        private bool mChartProvideDataByColumns;
        [DataMember]
        public bool ChartProvideDataByColumns
        {
            get { return mChartProvideDataByColumns; }
            set { if (mChartProvideDataByColumns != value) { RaiseNotifyPropertyChanging("ChartProvideDataByColumns"); mChartProvideDataByColumns = value; RaiseNotifyPropertyChanged("ChartProvideDataByColumns"); } }
        }

        [IgnoreDataMember, NoTemplate]
        public DataTable DatiPivot { get; set; }

        private string mLayoutPivot;
        [DataMember, NoTemplate]
        public string LayoutPivot
        {
            get { return mLayoutPivot; }
            set { if (mLayoutPivot != value) { RaiseNotifyPropertyChanging("LayoutPivot"); mLayoutPivot = value; RaiseNotifyPropertyChanged("LayoutPivot"); } }
        }


        private bool mIncludiScontrini;
        [DataMember]
        public bool IncludiScontrini
        {
            get { return mIncludiScontrini; }
            set { if (mIncludiScontrini != value) { RaiseNotifyPropertyChanging("IncludiScontrini"); mIncludiScontrini = value; RaiseNotifyPropertyChanged("IncludiScontrini"); } }
        }

        [DataMember]
        public string CampiNCP
        { get; set; }

        [DataMember]
        public string PercorsoFile
        { get; set; }



        private bool mConsideraVarianti;
        [DataMember]
        public bool ConsideraVarianti
        {
            get { return mConsideraVarianti; }
            set { if (mConsideraVarianti != value) { RaiseNotifyPropertyChanging("ConsideraVarianti"); mConsideraVarianti = value; RaiseNotifyPropertyChanged("ConsideraVarianti"); } }
        }
        #endregion Properties
    }

    /// <summary>
    /// One chart point, with its argument, value and series held as untyped objects.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoAnalisiDinamiche : AbstractBindableEntity
    {
        /// <summary>
        /// Argument, Value and Series accept any type. Nothing here converts or checks them, so
        /// whoever reads them must know what was stored.
        /// </summary>
        private object mArgument;
        [DataMember]
        public object Argument
        {
            get { return mArgument; }
            // The != test compares object references, so assigning an equal value in a new box
            // still raises Changed. Only Changed is raised here, with no Changing event before it.
            set { if (mArgument != value) { mArgument = value; RaiseNotifyPropertyChanged("Argument"); } }
        }

        private object mValue;
        [DataMember]
        public object Value
        {
            get { return mValue; }
            set { if (mValue != value) { mValue = value; RaiseNotifyPropertyChanged("Value"); } }
        }

        private object mSeries;
        [DataMember]
        public object Series
        {
            get { return mSeries; }
            // Because the field is typed object, a string series name also compares by reference.
            // Two equal strings built separately raise Changed unless they are the same instance.
            set { if (mSeries != value) { mSeries = value; RaiseNotifyPropertyChanged("Series"); } }
        }
    }
}
