/*
 * Holds the inputs, validation and results of an analysis over a date range for one Commessa, plus
 * the row and chart-point types that carry its data. AnalisiRedditivitaCommessaEntity holds the
 * date range, the Commessa and optional sottocommessa codes, and three document-type flags that
 * OnIsValid checks. It also holds the results: pivot data as both a string and a DataTable, a
 * pivot layout string and two chart-point lists. Its hand-written setters raise changing and
 * changed notifications only when the value actually differs. RigaAnalisiRedditivitaCommessa maps
 * temp-table columns to properties through Column attributes. The two chart-point classes raise
 * only changed notifications.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Data;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Every class here uses this same contract namespace, so both ends of a serialization exchange
    /// must agree on it or members will not match.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiRedditivitaCommessaEntity : AbstractDataViewEntity
    {
        private DateTime mDataDa;
        private DateTime mDataA;
        private string mCommessa;
        private string mCodSottocommessa;
        private string mDatiPivotString;
        /// <summary>
        /// This list is excluded from serialization (see ChartBindingList), so it is empty or null
        /// after a round trip, unlike the list at mGraficoCommessaTipoMovimentazione.
        /// </summary>
        private List<DatiGraficoAnalisiRedditivitaCommessa> mChartBindingList;
        /// <summary>
        /// Backing field for a serialized flag that no code in this class reads.
        /// </summary>
        private bool mChartProvideDataByColumns;
        /// <summary>
        /// Together with the next two flags, at least one must be true for OnIsValid to pass.
        /// </summary>
        private bool mConsideraDocumentiIncerti;
        private bool mConsideraDocumentiDefinitivi;
        private bool mConsideraDocumentiProvvisori;
        /// <summary>
        /// Serialized string layout for the pivot; the entity only stores it.
        /// </summary>
        private string mLayoutPivot;
        private List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> mGraficoCommessaTipoMovimentazione;

        public AnalisiRedditivitaCommessaEntity()
        {
        }

        /// <summary>
        /// Runs the base checks first, so their messages come before these ones in messageList;
        /// each failed check here appends one Error message tied to a property name rather than
        /// throwing.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // DBHelper.IsNullDate decides what counts as an unset date; a default DateTime is the
            // value a new entity starts with.
            if (DBHelper.IsNullDate(this.DataDa))
                messageList.Add(new MessageItem("Indicare la data di inizio analisi. ", -1, "DataDa", MessageType.Error));
            if (DBHelper.IsNullDate(this.DataA))
                messageList.Add(new MessageItem("Indicare la data di fine analisi. ", -1, "DataA", MessageType.Error));
            // If all three flags are false, exactly one message is added, attached to
            // ConsideraDocumentiDefinitivi so the UI can point at that field; any single true flag
            // avoids it.
            if (!this.ConsideraDocumentiDefinitivi && !this.ConsideraDocumentiProvvisori && !this.ConsideraDocumentiIncerti)
                messageList.Add(new MessageItem("Indicare almeno un tipo di documento per l'analisi.", -1, "ConsideraDocumentiDefinitivi", MessageType.Error));
        }
        [System.Runtime.Serialization.DataMember]
        public DateTime DataDa
        {
            get
            {
                return mDataDa;
            }
            set
            {
                // Assigning the current value raises no events; PropertyChanging fires before the
                // field changes, so listeners still see the old value, and PropertyChanged fires
                // after.
                if (mDataDa != value)
                {
                    RaiseNotifyPropertyChanging("DataDa");
                    mDataDa = value;
                    RaiseNotifyPropertyChanged("DataDa");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public DateTime DataA
        {
            get
            {
                return mDataA;
            }
            set
            {
                if (mDataA != value)
                {
                    RaiseNotifyPropertyChanging("DataA");
                    mDataA = value;
                    RaiseNotifyPropertyChanged("DataA");
                }
            }
        }
        /// <summary>
        /// Column maps this property to the CodCommessa column even though the property is named
        /// Commessa; renaming either side breaks that mapping.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "CodCommessa"), Required()]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                // String != compares contents, so assigning an equal string from another source
                // raises no notification.
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "CodSottocommessa")]
        public string CodSottocommessa
        {
            get
            {
                return mCodSottocommessa;
            }
            set
            {
                if (mCodSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("CodSottocommessa");
                    mCodSottocommessa = value;
                    RaiseNotifyPropertyChanged("CodSottocommessa");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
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
                    RaiseNotifyPropertyChanging("DatiPivotString");
                    mDatiPivotString = value;
                    RaiseNotifyPropertyChanged("DatiPivotString");
                }
            }
        }
        /// <summary>
        /// Ignored by the data contract, so this chart list is never sent; callers on the other
        /// side must rebuild it.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember, NoTemplate]
        public List<DatiGraficoAnalisiRedditivitaCommessa> ChartBindingList
        {
            get
            {
                return mChartBindingList;
            }
            set
            {
                // Lists compare by reference: assigning a new list with the same items still
                // raises events, while adding items to the current list raises none.
                if (mChartBindingList != value)
                {
                    RaiseNotifyPropertyChanging("ChartBindingList");
                    mChartBindingList = value;
                    RaiseNotifyPropertyChanged("ChartBindingList");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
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
                    RaiseNotifyPropertyChanging("ChartProvideDataByColumns");
                    mChartProvideDataByColumns = value;
                    RaiseNotifyPropertyChanged("ChartProvideDataByColumns");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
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
                    RaiseNotifyPropertyChanging("ConsideraDocumentiIncerti");
                    mConsideraDocumentiIncerti = value;
                    RaiseNotifyPropertyChanged("ConsideraDocumentiIncerti");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public bool ConsideraDocumentiDefinitivi
        {
            get
            {
                return mConsideraDocumentiDefinitivi;
            }
            set
            {
                if (mConsideraDocumentiDefinitivi != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraDocumentiDefinitivi");
                    mConsideraDocumentiDefinitivi = value;
                    RaiseNotifyPropertyChanged("ConsideraDocumentiDefinitivi");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public bool ConsideraDocumentiProvvisori
        {
            get
            {
                return mConsideraDocumentiProvvisori;
            }
            set
            {
                if (mConsideraDocumentiProvvisori != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraDocumentiProvvisori");
                    mConsideraDocumentiProvvisori = value;
                    RaiseNotifyPropertyChanged("ConsideraDocumentiProvvisori");
                }
            }
        }
        [System.Runtime.Serialization.DataMember, NoTemplate]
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
                    RaiseNotifyPropertyChanging("LayoutPivot");
                    mLayoutPivot = value;
                    RaiseNotifyPropertyChanged("LayoutPivot");
                }
            }
        }
        /// <summary>
        /// Unlike ChartBindingList this list is a DataMember, so it travels with the entity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> GraficoCommessaTipoMovimentazione
        {
            get
            {
                return mGraficoCommessaTipoMovimentazione;
            }
            set
            {
                if (mGraficoCommessaTipoMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("GraficoCommessaTipoMovimentazione");
                    mGraficoCommessaTipoMovimentazione = value;
                    RaiseNotifyPropertyChanged("GraficoCommessaTipoMovimentazione");
                }
            }
        }
        /// <summary>
        /// Auto-property with no change notification and excluded from serialization; of the pivot
        /// data only DatiPivotString and LayoutPivot travel in the contract.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember, NoTemplate]
        public DataTable DatiPivot { get; set; }

        /// <summary>
        /// Plain auto-property: serialized, but setting it raises no notification, unlike the
        /// hand-written properties above.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string CampiNCP { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string PercorsoFile { get; set; }
    }

    /// <summary>
    /// Chart point whose three values are typed as object, so any value type can be bound.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoAnalisiRedditivitaCommessa: AbstractBindableEntity
    {
        //PROPRIETA'
        private object mArgument;
        /// <summary>
        /// Because the field is object, the setter's != compares references: two separately boxed
        /// 5s are different objects, so re-assigning 5 still raises Changed.
        /// </summary>
        private object mValue;
        private object mSeries;

        [System.Runtime.Serialization.DataMember]
        public object Argument
        {
            get
            {
                return this.mArgument;
            }
            set
            {
                // Only PropertyChanged is raised here; this class never raises PropertyChanging.
                if (this.mArgument != value)
                {
                    this.mArgument = value;
                    RaiseNotifyPropertyChanged("Argument");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public object Value
        {
            get
            {
                return this.mValue;
            }
            set
            {
                if (this.mValue != value)
                {
                    this.mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public object Series
        {
            get
            {
                return this.mSeries;
            }
            set
            {
                if (this.mSeries != value)
                {
                    this.mSeries = value;
                    RaiseNotifyPropertyChanged("Series");
                }
            }
        }
    }

    /// <summary>
    /// One row of a temp table; each Column attribute names the column that fills the property.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAnalisiRedditivitaCommessa : AbstractTempTableItem
    {
        /// <summary>
        /// Integer key column of the row.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "IdMovCommessa")]
        public int IdMovCommessa { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "Anno")]
        public int Anno { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "Mese")]
        public int Mese { get; set; }

        /// <summary>
        /// The property name differs from its column name "Datareg"; the mapping relies on the
        /// attribute, not the name.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "Datareg")]
        public DateTime DataRegistrazione { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodConto")]
        public string CodConto { get; set; }

        /// <summary>
        /// Enum-typed columns: the stored value must convert to a member of the enum type.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "TipoRipartizione")]
        public Pellarex.Enum.TipoRipartoAnalitico TipoRipartizione { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "TipoMovimento")]
        public string TipoMovimento { get; set; }

        /// <summary>
        /// Same rule as TipoRipartizione, using the TipologiaDocumento enum.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "NumDoc")]
        public string NumDoc { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodCommessa")]
        public string CodCommessa { get; set; }

        /// <summary>
        /// Same code as the entity's CodSottocommessa filter, stored here per row.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "CodSottocommessa")]
        public string CodSottocommessa { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodOperaio")]
        public string CodOperaio { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodArt")]
        public string CodArt { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodRuolo")]
        public string CodRuolo { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodMacchina")]
        public string CodMacchina { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodLavInterna")]
        public string CodLavInterna { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodLavEsterna")]
        public string CodLavEsterna { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodMerc")]
        public string CodMerc { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodLineaProdotto")]
        public string CodLineaProdotto { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodUnitaBusiness")]
        public string CodUnitaBusiness { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodAnagLavorazioni")]
        public string CodAnagLavorazioni { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodCentroLavoro")]
        public string CodCentroLavoro { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodCausale")]
        public string CodCausale { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "Servizio")]
        public string Servizio { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "CodCatServizi")]
        public string CodCatServizi { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "RagSocCliente")]
        public string RagSocCliente { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "RagSocFornitore")]
        public string RagSocFornitore { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "RagSocTerzista")]
        public string RagSocTerzista { get; set; }

        /// <summary>
        /// The three decimal columns are read as stored; Margine is not computed from CostoVB and
        /// RicavoVB anywhere in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "CostoVB")]
        public Decimal CostoVB { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "RicavoVB")]
        public Decimal RicavoVB { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name = "Margine")]
        public Decimal Margine { get; set; }
    }

    /// <summary>
    /// Chart point with a typed decimal value, in contrast to the object-typed
    /// DatiGraficoAnalisiRedditivitaCommessa.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione: AbstractBindableEntity
    {
        //PROPRIETA'
        private string mDescrizione;
        private string mSerie;
        private decimal mValore;

        /// <summary>
        /// The column name "TipoMovimento" fills Descrizione, so a query must return that column
        /// name for this property to be populated.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column("TipoMovimento")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Series label of the point; equal strings raise no notification.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column("Serie")]
        public string Serie
        {
            get
            {
                return this.mSerie;
            }
            set
            {
                if (this.mSerie != value)
                {
                    this.mSerie = value;
                    RaiseNotifyPropertyChanged("Serie");
                }
            }
        }

        /// <summary>
        /// Amount bound from the "Valore" column.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column("Valore")]
        public decimal Valore
        {
            get
            {
                return this.mValore;
            }
            set
            {
                // Decimal != compares numeric value, so assigning 1.00m over 1.0m counts as equal
                // and raises no event.
                if (this.mValore != value)
                {
                    this.mValore = value;
                    RaiseNotifyPropertyChanged("Valore");
                }
            }
        }
    }
}
