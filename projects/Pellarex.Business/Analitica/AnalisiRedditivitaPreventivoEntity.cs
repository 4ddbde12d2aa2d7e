/*
 * Carries the parameters and results of a profitability analysis of a quote (preventivo) or a job
 * (commessa). The validation messages show that one date range covers the quote side and another
 * covers the actual (consuntivo) side. Three independent flags choose which kinds of documents
 * enter the analysis. The results are the pivot data as a string and as a DataTable, the general
 * chart rows, and three Pareto series of cost, revenue and margin delta per movement type.
 * Notifying setters fire only on a real change, changing before the store and changed after it.
 * OnIsValid collects every missing input into the MessageList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiRedditivitaPreventivoEntity : AbstractDataViewEntity
    {
        #region Dichiarazioni

        /// <summary>
        /// Both ids start at 0. OnIsValid reads IdPreventivo 0 as no quote chosen.
        /// </summary>
        private int mIdAnagrafica;
        private int mIdPreventivo;
        private string mCommessa;
        private string mCodSottocommessa;
        /// <summary>
        /// All four dates start at default(DateTime). OnIsValid checks each one with
        /// DBHelper.IsNullDate.
        /// </summary>
        private DateTime mDataDa;
        private DateTime mDataA;
        private DateTime mDataDaPrev;
        private DateTime mDataAPrev;

        private string mDatiPivotString;

        private List<DatiGraficoAnalisiRedditivitaPreventivo> mChartBindingList;
        private bool mChartProvideDataByColumns = false;

        /// <summary>
        /// All three flags start false, so a new entity fails the at-least-one-document-type check
        /// until one of them is set.
        /// </summary>
        private bool mConsideraDocumentiIncerti = false;
        private bool mConsideraDocumentiDefinitivi = false;
        private bool mConsideraDocumentiProvvisori = false; 

        private string mLayoutPivot;

        /// <summary>
        /// The three Pareto lists are null until assigned. Unlike ChartBindingList they are data
        /// members, so they travel with the entity.
        /// </summary>
        private List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> mGraficoDeltaCostoTipoMovimentazione;
        private List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> mGraficoDeltaRicavoTipoMovimentazione;
        private List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> mGraficoDeltaMargineTipoMovimentazione;
        #endregion

        #region Costruttore
        public AnalisiRedditivitaPreventivoEntity() { }
        #endregion

        #region Proprietà
        /// <summary>
        /// Column gives the source column name, which here matches the property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.IdAnagrafica);
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(PropertyName.IdAnagrafica);
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdPreventivo")]
        public int IdPreventivo
        {
            get
            {
                return mIdPreventivo;
            }
            set
            {
                if (mIdPreventivo != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.IdPreventivo);
                    mIdPreventivo = value;
                    RaiseNotifyPropertyChanged(PropertyName.IdPreventivo);
                }
            }
        }

        /// <summary>
        /// The column is named CodCommessa while the property is Commessa. Anything that maps by
        /// column name must use CodCommessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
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
                    RaiseNotifyPropertyChanging(PropertyName.Commessa);
                    mCommessa = value;
                    RaiseNotifyPropertyChanged(PropertyName.Commessa);
                }
            }
        }

        [DataMember()]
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
                    RaiseNotifyPropertyChanging(PropertyName.CodSottocommessa);
                    mCodSottocommessa = value;
                    RaiseNotifyPropertyChanged(PropertyName.CodSottocommessa);
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only and ignores Kind, so setting the same instant with a
        /// different Kind raises nothing.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataDa")]
        public DateTime DataDa
        {
            get
            {
                return mDataDa;
            }
            set
            {
                if (mDataDa != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.DataDa);
                    mDataDa = value;
                    RaiseNotifyPropertyChanged(PropertyName.DataDa);
                }
            }
        }

        [DataMember()]
        [Column(Name = "DataA")]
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
                    RaiseNotifyPropertyChanging(PropertyName.DataA);
                    mDataA = value;
                    RaiseNotifyPropertyChanged(PropertyName.DataA);
                }
            }
        }

        /// <summary>
        /// Start of the quote-side range, checked separately from the actual-side DataDa.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataDaPrev")]
        public DateTime DataDaPrev
        {
            get
            {
                return mDataDaPrev;
            }
            set
            {
                if (mDataDaPrev != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.DataDaPrev);
                    mDataDaPrev = value;
                    RaiseNotifyPropertyChanged(PropertyName.DataDaPrev);
                }
            }
        }

        [DataMember()]
        [Column(Name = "DataAPrev")]
        public DateTime DataAPrev
        {
            get
            {
                return mDataAPrev;
            }
            set
            {
                if (mDataAPrev != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.DataAPrev);
                    mDataAPrev = value;
                    RaiseNotifyPropertyChanged(PropertyName.DataAPrev);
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
        /// Excluded from the data contract, so a deserialized copy lacks these rows until they are
        /// assigned.
        /// </summary>
        [IgnoreDataMember()]
        [NoTemplate()]
        public List<DatiGraficoAnalisiRedditivitaPreventivo> ChartBindingList
        {
            get
            {
                return mChartBindingList;
            }
            set
            {
                // Reference comparison: replacing the list notifies, but changing the current list
                // in place does not.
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

        /// <summary>
        /// Not serialized, and as an auto-property it raises no notification when assigned.
        /// </summary>
        [NoTemplate()]
        [IgnoreDataMember()]
        public DataTable DatiPivot
        {
            get;
            set;
        }

        /// <summary>
        /// Plain auto-property: it is serialized but raises no change notification.
        /// </summary>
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
        /// Consente di indicare se si desiderano ricevere le 
        /// informazioni sui documenti incerti.
        /// </summary>
        [DataMember()]
        public bool ConsideraDocumentiIncerti
        {
            get
            {
                return mConsideraDocumentiIncerti;
            }
            set
            {
                // The three document flags are independent. Any combination with at least one true
                // passes OnIsValid.
                if (mConsideraDocumentiIncerti != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.ConsideraDocumentiIncerti);
                    mConsideraDocumentiIncerti = value;
                    RaiseNotifyPropertyChanged(PropertyName.ConsideraDocumentiIncerti);
                }
            }
        }

        /// <summary>
        /// Consente di indicare se si desiderano ricevere le 
        /// informazioni sui documenti definitivi.
        /// </summary>
        [DataMember()]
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
                    RaiseNotifyPropertyChanging(PropertyName.ConsideraDocumentiDefinitivi);
                    mConsideraDocumentiDefinitivi = value;
                    RaiseNotifyPropertyChanged(PropertyName.ConsideraDocumentiDefinitivi);
                }
            }
        }

        /// <summary>
        /// Consente di indicare se si desiderano ricevere le 
        /// informazioni sui documenti provvisori.
        /// </summary>
        [DataMember()]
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
                    RaiseNotifyPropertyChanging(PropertyName.ConsideraDocumentiProvvisori);
                    mConsideraDocumentiProvvisori = value;
                    RaiseNotifyPropertyChanged(PropertyName.ConsideraDocumentiProvvisori);
                }
            }
        }

        /// <summary>
        /// Layout in forma di stringa xml della maschera di analisi
        /// </summary>
        [DataMember()]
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
        /// Vale true se il documento supporta la gestione dei periodi di validità del prezzo di una risorsa. 
        /// </summary>
        [DataMember()] 
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Dati per il diagramma di Pareto del delta del costo per tipo movimentazione
        /// </summary>
        [DataMember()]
        public List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> GraficoDeltaCostoTipoMovimentazione
        {
            get
            {
                return mGraficoDeltaCostoTipoMovimentazione;
            }
            set
            {
                // Compared by reference like ChartBindingList. Editing the current list's items
                // raises nothing.
                if (mGraficoDeltaCostoTipoMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.GraficoDeltaCostoTipoMovimentazione);
                    mGraficoDeltaCostoTipoMovimentazione = value;
                    RaiseNotifyPropertyChanged(PropertyName.GraficoDeltaCostoTipoMovimentazione);
                }
            }
        }

        /// <summary>
        /// Dati per il diagramma di Pareto del delta del ricavo per tipo movimentazione
        /// </summary>
        [DataMember()]
        public List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> GraficoDeltaRicavoTipoMovimentazione
        {
            get
            {
                return mGraficoDeltaRicavoTipoMovimentazione;
            }
            set
            {
                if (mGraficoDeltaRicavoTipoMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.GraficoDeltaRicavoTipoMovimentazione);
                    mGraficoDeltaRicavoTipoMovimentazione = value;
                    RaiseNotifyPropertyChanged(PropertyName.GraficoDeltaRicavoTipoMovimentazione);
                }
            }
        }

        /// <summary>
        /// Dati per il diagramma di Pareto del delta del margine per tipo movimentazione
        /// </summary>
        [DataMember()]
        public List<DatiGraficoAnalisiRedditivitaCommessaTipoMovimentazione> GraficoDeltaMargineTipoMovimentazione
        {
            get
            {
                return mGraficoDeltaMargineTipoMovimentazione;
            }
            set
            {
                if (mGraficoDeltaMargineTipoMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging(PropertyName.GraficoDeltaMargineTipoMovimentazione);
                    mGraficoDeltaMargineTipoMovimentazione = value;
                    RaiseNotifyPropertyChanged(PropertyName.GraficoDeltaMargineTipoMovimentazione);
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Base checks run first, then each rule adds its own Error, so one call can report several
        /// problems. Example: a new entity with IdPreventivo 0, Commessa null and all three flags
        /// false gets the quote-or-job message and the document-type message. It also gets one
        /// message for each date that DBHelper.IsNullDate flags.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Either a quote id or a job code is enough. The message is keyed to the literal
            // "Preventivo" rather than a PropertyName constant. A job code made only of whitespace
            // counts as missing.
            if(IdPreventivo==0 && String.IsNullOrWhiteSpace(Commessa))
            {
                messageList.Add(new MessageItem("Indicare un preventivo o una commessa. ", -1, "Preventivo", MessageType.Error));
            }
            // The four date checks are independent, and each flagged date adds its own message.
            if (DBHelper.IsNullDate(this.DataDaPrev))
            {
                messageList.Add(new MessageItem("Indicare la data di inizio analisi preventivo. ", -1, PropertyName.DataDaPrev, MessageType.Error));
            }
            if (DBHelper.IsNullDate(this.DataAPrev))
            {
                messageList.Add(new MessageItem("Indicare la data di fine analisi preventivo. ", -1, PropertyName.DataAPrev, MessageType.Error));
            }
            if (DBHelper.IsNullDate(this.DataDa))
            {
                messageList.Add(new MessageItem("Indicare la data di inizio analisi consuntivo. ", -1, PropertyName.DataDa, MessageType.Error));
            }
            if (DBHelper.IsNullDate(this.DataA))
            {
                messageList.Add(new MessageItem("Indicare la data di fine analisi consuntivo. ", -1, PropertyName.DataA, MessageType.Error));
            }
            // The message is attached to ConsideraDocumentiDefinitivi, even though it concerns all
            // three flags.
            if (!ConsideraDocumentiDefinitivi && !ConsideraDocumentiProvvisori && !ConsideraDocumentiIncerti)
            {
                messageList.Add(new MessageItem("Indicare almeno un tipo di documento per l'analisi.", -1, PropertyName.ConsideraDocumentiDefinitivi, MessageType.Error));
            }
        }
        #endregion
    }
}
