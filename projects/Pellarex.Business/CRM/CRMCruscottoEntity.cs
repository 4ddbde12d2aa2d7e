/*
 * Holds the data for the CRM opportunity dashboard: one entity with the filter values and results,
 * plus the row and chart-point types it carries. CruscottoCRMOpportunitaEntity pairs filter values
 * (date range, party, status, pipeline, opportunity, type code) with result holders: two
 * TempTable1N detail tables and four chart lists, each list matched by name with a ChartType
 * selector. The row classes bind properties to named source columns through Column attributes. The
 * three chart classes are small bindable records made of a label and a value. Each setter compares
 * the incoming value with the stored field and raises change notification only when they differ,
 * so assigning an equal value is silent, and each property declared here is a DataMember
 * serialized under one DataContract namespace.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Enum;

namespace Pellarex.CRM
{
    /// <summary>
    /// Entity per i filtri e i totali del cruscotto CRM
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoCRMOpportunitaEntity : AbstractDataViewEntity
    {
        #region Membri
        /// <summary>
        /// No initializer and an empty constructor, so both dates read DateTime.MinValue until
        /// assigned. Nothing in this class requires the start to come before the end.
        /// </summary>
        private DateTime mDataInizio;
        private DateTime mDataFine;
        /// <summary>
        /// Id filters start at 0 because nothing assigns them, so 0 is also what a caller reads
        /// when no selection has been made.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// This enum type differs from the TipoAnagrafica enum used by RigaOpportunitaCruscotto
        /// rows, and nothing in this file converts between the two.
        /// </summary>
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        private int mIdStatoOpportunita;
        private int mIdPipeline;
        private TipoStatoOpportunita mTipoStatoOpportunita;
        private int mIdOpportunita;
        /// <summary>
        /// String filters start as null, not as an empty string, and the setters treat null and ""
        /// as different values.
        /// </summary>
        private string mCodTipologiaOpportunita;
        private string mNoteAttivita;
        private string mCodiceUnivoco;
        /// <summary>
        /// Four chart-type selectors, each matched by name to one chart list below (TipoGrafico
        /// with mGraficoOpportunita, TipoGraficoRicavo with mGraficoRicavoOpportunita, and so on).
        /// Only the names link them; no code here ties a selector to its list.
        /// </summary>
        private ChartType mTipoGrafico;
        private ChartType mTipoGraficoRicavo;
        private ChartType mTipoGraficoRicavoPerPipeline;
        private ChartType mTipoGraficoOpportunitaPerProbabilitaChiusura;
        /// <summary>
        /// Detail tables start null because the constructor creates nothing, so readers must handle
        /// null until a table has been assigned.
        /// </summary>
        private TempTable1N mDettaglioOpportunita;
        private TempTable1N mDettaglioOpportunitaDocumenti;
        /// <summary>
        /// Chart lists also start null rather than empty; a consumer that enumerates them before
        /// assignment gets a null reference.
        /// </summary>
        private List<DatiGraficoCRM> mGraficoOpportunita;
        private List<DatiGraficoRicavoCRM> mGraficoRicavoOpportunita;
        private List<DatiGraficoRicavoCRM> mGraficoRicavoOpportunitaPerPipeline;
        private List<DatiGraficoOpportunitaPerProbabilitaCRM> mGraficoOpportunitaPerProbabilitaChiusura;
        #endregion

        #region Costruttori
        /// <summary>
        /// Costruttore di tipo predefinito. 
        /// </summary>
        public CruscottoCRMOpportunitaEntity()
        {
        }
        #endregion

        #region Proprieta' pubbliche
        /// <summary>
        /// Data inizio del range temportale
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public DateTime DataInizio
        {
            // Getter returns the stored field with no defaulting, so an unset date reads as
            // DateTime.MinValue.
            get { return this.mDataInizio; }
            set
            {
                // DateTime inequality compares ticks only, so a value with the same ticks but a
                // different Kind counts as equal, and the assignment is skipped along with both
                // notifications.
                if (this.mDataInizio != value)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // handlers of the first still read the old date and handlers of the second
                    // read the new one. Every setter in the first three classes keeps this order.
                    this.RaiseNotifyPropertyChanging("DataInizio");
                    this.mDataInizio = value;
                    this.RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }
        /// <summary>
        /// Data fine del range temportale
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public DateTime DataFine
        {
            get { return this.mDataFine; }
            set
            {
                // Same guard as DataInizio. Setting DataFine to a date earlier than DataInizio is
                // accepted as is, and OnIsValid below adds no range check.
                if (this.mDataFine != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFine");
                    this.mDataFine = value;
                    this.RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }
        /// <summary>
        /// Id anagrafica selezionato
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdAnagrafica
        {
            // Expression-bodied getter; it behaves the same as the block form used on the date
            // properties.
            get => this.mIdAnagrafica;
            set
            {
                // Integer comparison: assigning 5 over 5 raises nothing, while moving from 5 back
                // to 0 raises both events like any other change.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Tipo anagrafica
        /// </summary>
        [DataMember]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            // Unlike the id filters around it, this property carries DataMember but no
            // DataParameter in the "Refresh" group. NoteAttivita, CodiceUnivoco, the chart-type
            // selectors and the result holders are also outside that group.
            get => this.mTipoAnagrafica;
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Id stato opportunità
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdStatoOpportunita
        {
            get => this.mIdStatoOpportunita;
            set
            {
                // Plain value comparison on the id, so notifications fire only on a real change of
                // the selected status.
                if (this.mIdStatoOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdStatoOpportunita");
                    this.mIdStatoOpportunita = value;
                    this.RaiseNotifyPropertyChanged("IdStatoOpportunita");
                }
            }
        }
        /// <summary>
        /// Id pipeline
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdPipeline
        {
            get => this.mIdPipeline;
            set
            {
                // Same pattern for the pipeline id. A consumer listening for this property name
                // hears nothing when the same pipeline is chosen again.
                if (this.mIdPipeline != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPipeline");
                    this.mIdPipeline = value;
                    this.RaiseNotifyPropertyChanged("IdPipeline");
                }
            }
        }
        /// <summary>
        /// Tipo di stato opportunità
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public TipoStatoOpportunita TipoStatoOpportunita
        {
            get => this.mTipoStatoOpportunita;
            set
            {
                // Enum values compare by their underlying number, so choosing the same state twice
                // raises no events.
                if (this.mTipoStatoOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoStatoOpportunita");
                    this.mTipoStatoOpportunita = value;
                    this.RaiseNotifyPropertyChanged("TipoStatoOpportunita");
                }
            }
        }
        /// <summary>
        /// Id dell'opportunità
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public int IdOpportunita
        {
            get => this.mIdOpportunita;
            set
            {
                // Opportunity id filter, in the "Refresh" group like the other ids. It shares its
                // name with the IdOpportunita column on each row class below.
                if (this.mIdOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdOpportunita");
                    this.mIdOpportunita = value;
                    this.RaiseNotifyPropertyChanged("IdOpportunita");
                }
            }
        }
        /// <summary>
        /// Tipologia dell'opportunità
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string CodTipologiaOpportunita
        {
            get => this.mCodTipologiaOpportunita;
            set
            {
                // String inequality compares contents, so a different instance with the same text
                // is not a change. Changing null to "" is a change and raises both events.
                if (this.mCodTipologiaOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("CodTipologiaOpportunita");
                    this.mCodTipologiaOpportunita = value;
                    this.RaiseNotifyPropertyChanged("CodTipologiaOpportunita");
                }
            }
        }
        /// <summary>
        /// Note attività
        /// </summary>
        [DataMember]
        public string NoteAttivita
        {
            get => this.mNoteAttivita;
            set
            {
                // Notes use the same string comparison; the setter neither trims nor validates
                // length.
                if (this.mNoteAttivita != value)
                {
                    this.RaiseNotifyPropertyChanging("NoteAttivita");
                    this.mNoteAttivita = value;
                    this.RaiseNotifyPropertyChanged("NoteAttivita");
                }
            }
        }
        /// <summary>
        /// Codice univoco
        /// </summary>
        [DataMember]
        public string CodiceUnivoco
        {
            get { return this.mCodiceUnivoco; }
            set
            {
                // Same content comparison as the other string properties; the code is stored
                // exactly as given.
                if (this.mCodiceUnivoco != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceUnivoco");
                    this.mCodiceUnivoco = value;
                    this.RaiseNotifyPropertyChanged("CodiceUnivoco");
                }
            }
        }
        /// <summary>
        /// Tipo di grafico
        /// </summary>
        [DataMember]
        public ChartType TipoGrafico
        {
            get => this.mTipoGrafico;
            set
            {
                // Re-selecting the chart type already stored raises nothing, so a listener that
                // redraws on change will not redraw for it.
                if (this.mTipoGrafico != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGrafico");
                    this.mTipoGrafico = value;
                    this.RaiseNotifyPropertyChanged("TipoGrafico");
                }
            }
        }
        /// <summary>
        /// Tipo di grafico ricavo opportunita
        /// </summary>
        [DataMember]
        public ChartType TipoGraficoRicavo
        {
            get => this.mTipoGraficoRicavo;
            set
            {
                // Selector for the revenue chart list GraficoRicavoOpportunita; it is independent
                // of the per-pipeline selector below.
                if (this.mTipoGraficoRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGraficoRicavo");
                    this.mTipoGraficoRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoGraficoRicavo");
                }
            }
        }
        /// <summary>
        /// Tipo di grafico ricavo opportunita per pipeline
        /// </summary>
        [DataMember]
        public ChartType TipoGraficoRicavoPerPipeline
        {
            get => this.mTipoGraficoRicavoPerPipeline;
            set
            {
                // Selector for GraficoRicavoOpportunitaPerPipeline, which uses the same point type
                // as the plain revenue chart but has its own list and its own chart type.
                if (this.mTipoGraficoRicavoPerPipeline != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGraficoRicavoPerPipeline");
                    this.mTipoGraficoRicavoPerPipeline = value;
                    this.RaiseNotifyPropertyChanged("TipoGraficoRicavoPerPipeline");
                }
            }
        }
        /// <summary>
        /// Tipo di grafico opportunità per probabilità di chiusura
        /// </summary>
        [DataMember]
        public ChartType TipoGraficoOpportunitaPerProbabilitaChiusura
        {
            get => this.mTipoGraficoOpportunitaPerProbabilitaChiusura;
            set
            {
                // Selector for the chart list grouped by closing probability.
                if (this.mTipoGraficoOpportunitaPerProbabilitaChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGraficoOpportunitaPerProbabilitaChiusura");
                    this.mTipoGraficoOpportunitaPerProbabilitaChiusura = value;
                    this.RaiseNotifyPropertyChanged("TipoGraficoOpportunitaPerProbabilitaChiusura");
                }
            }
        }
        /// <summary>
        /// Lista opportunità
        /// </summary> 
        [DataMember]
        public TempTable1N DettaglioOpportunita
        {
            // The getter hands out the stored table reference itself, so callers that change it
            // are changing the entity's table.
            get { return this.mDettaglioOpportunita; }
            set
            {
                // The setter raises events only when the table is replaced. Rows added to the
                // current table do not pass through this setter and raise nothing from the entity.
                if (this.mDettaglioOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioOpportunita");
                    this.mDettaglioOpportunita = value;
                    this.RaiseNotifyPropertyChanged("DettaglioOpportunita");
                }
            }
        }
        /// <summary>
        /// Lista documenti collegati alle opportunità
        /// </summary>
        [DataMember]
        public TempTable1N DettaglioOpportunitaDocumenti
        {
            get { return this.mDettaglioOpportunitaDocumenti; }
            set
            {
                // Holds the documents linked to the opportunities. Its rows carry an IdOpportunita
                // column (see RigaDocumentoCruscotto) that refers back to the opportunity rows by
                // id.
                if (this.mDettaglioOpportunitaDocumenti != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioOpportunitaDocumenti");
                    this.mDettaglioOpportunitaDocumenti = value;
                    this.RaiseNotifyPropertyChanged("DettaglioOpportunitaDocumenti");
                }
            }
        }
        /// <summary>
        /// Lista per il gragico delle opportunità
        /// </summary>
        [DataMember]
        public List<DatiGraficoCRM> GraficoOpportunita
        {
            get { return this.mGraficoOpportunita; }
            set
            {
                // List<T> does not overload ==, so this is a reference comparison. Assigning a new
                // list with identical contents notifies, while Add or Remove on the current list
                // raises nothing from this entity.
                if (this.mGraficoOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoOpportunita");
                    this.mGraficoOpportunita = value;
                    this.RaiseNotifyPropertyChanged("GraficoOpportunita");
                }
            }
        }
        /// <summary>
        /// Lista per il gragico del ricavo delle opportunità
        /// </summary>
        [DataMember]
        public List<DatiGraficoRicavoCRM> GraficoRicavoOpportunita
        {
            get { return this.mGraficoRicavoOpportunita; }
            set
            {
                // Same reference comparison. Rebuilding a chart means assigning a new list, not
                // mutating the current one.
                if (this.mGraficoRicavoOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoRicavoOpportunita");
                    this.mGraficoRicavoOpportunita = value;
                    this.RaiseNotifyPropertyChanged("GraficoRicavoOpportunita");
                }
            }
        }
        /// <summary>
        /// Lista per il gragico del ricavo delle opportunità filtrato per pipeline
        /// </summary>
        [DataMember]
        public List<DatiGraficoRicavoCRM> GraficoRicavoOpportunitaPerPipeline
        {
            get { return this.mGraficoRicavoOpportunitaPerPipeline; }
            set
            {
                // Per-pipeline revenue points use the same DatiGraficoRicavoCRM type as the plain
                // revenue chart. Only the list they are stored in tells them apart.
                if (this.mGraficoRicavoOpportunitaPerPipeline != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoRicavoOpportunitaPerPipeline");
                    this.mGraficoRicavoOpportunitaPerPipeline = value;
                    this.RaiseNotifyPropertyChanged("GraficoRicavoOpportunitaPerPipeline");
                }
            }
        }
        /// <summary>
        /// Lista per il gragico delle opportunità per probabilità di chiusura
        /// </summary>
        [DataMember]
        public List<DatiGraficoOpportunitaPerProbabilitaCRM> GraficoOpportunitaPerProbabilitaChiusura
        {
            get { return this.mGraficoOpportunitaPerProbabilitaChiusura; }
            set
            {
                // Reference comparison again: assigning the same list object a second time raises
                // no events.
                if (this.mGraficoOpportunitaPerProbabilitaChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoOpportunitaPerProbabilitaChiusura");
                    this.mGraficoOpportunitaPerProbabilitaChiusura = value;
                    this.RaiseNotifyPropertyChanged("GraficoOpportunitaPerProbabilitaChiusura");
                }
            }
        }
        #endregion

        #region Metodi protetti
        /// <summary>
        /// Validation only defers to the base class. The entity adds no rules of its own, so an
        /// empty filter or a reversed date range is not reported from here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base call is the only work; removing it would drop whatever the base class
            // checks for this entity.
            base.OnIsValid(messageList);
        }
        #endregion
    }

    /// <summary>
    /// Riga tipo 1: opportunità
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaOpportunitaCruscotto : AbstractTempTableItem
    {
        /// <summary>
        /// Row fields start at their defaults (0, DateTime.MinValue, false, null) until the columns
        /// are loaded.
        /// </summary>
        private int mIdOpportunita;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        /// <summary>
        /// A bool column, so a row that was never filled reads as not closed.
        /// </summary>
        private bool mOpportunitaChiusa;
        private string mDescrizione;
        private int mIdStatoOpportunita;
        private string mStatoOpportunita;
        /// <summary>
        /// Decimal keeps the scale of the value assigned to it, such as 2 decimal places.
        /// </summary>
        private decimal mRicavo;
        private TipoAnagrafica mTipoAnagrafica;
        private string mRagioneSociale;
        private string mCodTipologiaOpportunita;


        /// <summary>
        /// Each Column attribute names the source column bound to the property. Most names match
        /// the property, but StatoOpportunita is bound to "DescrizioneStatoOpportunita", so
        /// renaming a property changes its notification name but not the column it reads.
        /// </summary>
        [DataMember]
        [Column(Name = "IdOpportunita")]
        public int IdOpportunita
        {
            get { return this.mIdOpportunita; }
            set
            {
                if (this.mIdOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdOpportunita");
                    this.mIdOpportunita = value;
                    this.RaiseNotifyPropertyChanged("IdOpportunita");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataInizio")]
        public DateTime DataInizio
        {
            get { return this.mDataInizio; }
            set
            {
                if (this.mDataInizio != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizio");
                    this.mDataInizio = value;
                    this.RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataFine")]
        public DateTime DataFine
        {
            get { return this.mDataFine; }
            set
            {
                if (this.mDataFine != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFine");
                    this.mDataFine = value;
                    this.RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpportunitaChiusa")]
        public bool OpportunitaChiusa
        {
            get { return this.mOpportunitaChiusa; }
            set
            {
                // Bool comparison: assigning false to a fresh row raises nothing, because false is
                // already the default.
                if (this.mOpportunitaChiusa != value)
                {
                    this.RaiseNotifyPropertyChanging("OpportunitaChiusa");
                    this.mOpportunitaChiusa = value;
                    this.RaiseNotifyPropertyChanged("OpportunitaChiusa");
                }
            }
        }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdStatoOpportunita")]
        public int IdStatoOpportunita
        {
            get { return this.mIdStatoOpportunita; }
            set
            {
                if (this.mIdStatoOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdStatoOpportunita");
                    this.mIdStatoOpportunita = value;
                    this.RaiseNotifyPropertyChanged("IdStatoOpportunita");
                }
            }
        }
        /// <summary>
        /// The column name differs from the property name. The notifications use the property name
        /// "StatoOpportunita", not the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneStatoOpportunita")]
        public string StatoOpportunita
        {
            get { return this.mStatoOpportunita; }
            set
            {
                if (this.mStatoOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoOpportunita");
                    this.mStatoOpportunita = value;
                    this.RaiseNotifyPropertyChanged("StatoOpportunita");
                }
            }
        }
        [DataMember]
        [Column(Name = "Ricavo")]
        public decimal Ricavo
        {
            get { return this.mRicavo; }
            set
            {
                // Decimal equality ignores scale: storing 10.00m over 10.0m counts as equal, so no
                // event fires and the old scale remains stored.
                if (this.mRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("Ricavo");
                    this.mRicavo = value;
                    this.RaiseNotifyPropertyChanged("Ricavo");
                }
            }
        }
        /// <summary>
        /// Row enum TipoAnagrafica; the dashboard filter uses TipoAnagraficaClienteFornitoreLeads
        /// instead.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// Same column name as the dashboard's CodTipologiaOpportunita filter, so row values and
        /// the filter value can be compared directly.
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipologiaOpportunita")]
        public string CodTipologiaOpportunita
        {
            get => this.mCodTipologiaOpportunita;
            set
            {
                if (this.mCodTipologiaOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("CodTipologiaOpportunita");
                    this.mCodTipologiaOpportunita = value;
                    this.RaiseNotifyPropertyChanged("CodTipologiaOpportunita");
                }
            }
        }
    }

    /// <summary>
    /// Riga tipo 2: attività
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAttivitaCruscotto : RigaAttivita
    {
        /// <summary>
        /// Extends RigaAttivita with two more columns. IdOpportunita ties each activity row to an
        /// opportunity row by id.
        /// </summary>
        private int mIdOpportunita;
        private int mIdStatoAttivita;

        [DataMember]
        [Column(Name = "IdOpportunita")]
        public int IdOpportunita
        {
            get { return this.mIdOpportunita; }
            set
            {
                if (this.mIdOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdOpportunita");
                    this.mIdOpportunita = value;
                    this.RaiseNotifyPropertyChanged("IdOpportunita");
                }
            }
        }
        /// <summary>
        /// Activity status id, a plain integer column that starts at 0 when unset.
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoAttivita")]
        public int IdStatoAttivita
        {
            get => this.mIdStatoAttivita;
            set
            {
                if (this.mIdStatoAttivita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdStatoAttivita");
                    this.mIdStatoAttivita = value;
                    this.RaiseNotifyPropertyChanged("IdStatoAttivita");
                }
            }
        }
    }

    /// <summary>
    /// Riga tipo 3: documenti
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoCruscotto : AbstractTempTableItem
    {
        /// <summary>
        /// Document row fields also start at their defaults; mTotaleDocumento is a decimal that
        /// keeps the scale it was assigned.
        /// </summary>
        private int mIdOpportunita;
        private TipologiaDocumento mTipoDocumento;
        private string mTipoDocumentoDescrizione;
        private string mRagioneSociale;
        private int mIdDocumento;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mCondizionePagamento;
        private string mDivisa;
        private decimal mTotaleDocumento;
        /// <summary>
        /// Link column: a document row is matched to its opportunity by this id.
        /// </summary>
        [DataMember]
        [Column(Name = "IdOpportunita")]
        public int IdOpportunita
        {
            get { return this.mIdOpportunita; }
            set
            {
                if (this.mIdOpportunita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdOpportunita");
                    this.mIdOpportunita = value;
                    this.RaiseNotifyPropertyChanged("IdOpportunita");
                }
            }
        }
        /// <summary>
        /// The enum TipoDocumento sits beside the text column TipoDocumentoDescrizione. They are
        /// loaded separately, and neither setter updates the other.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoDocumentoDescrizione")]
        public string TipoDocumentoDescrizione
        {
            get { return this.mTipoDocumentoDescrizione; }
            set
            {
                if (this.mTipoDocumentoDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoDescrizione");
                    this.mTipoDocumentoDescrizione = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoDescrizione");
                }
            }
        }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// The property IdDocumento is bound to column "IdDoc". The notifications still use
        /// "IdDocumento".
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        /// <summary>
        /// StringLen(20) records a length limit as metadata. The setter itself stores any string,
        /// whatever its length.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get => this.mNumeroDocumento;
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get => this.mDataDocumento;
            set
            {
                // DateTime comparison on ticks, as in the filter dates above.
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        /// <summary>
        /// Bound to column "CodPagamento", so this property holds whatever that column holds, under
        /// a different property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get => this.mCondizionePagamento;
            set
            {
                if (this.mCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }
        /// <summary>
        /// StringLen(4) and column "CodDivisa" carry the limit as metadata. The setter does not
        /// check or change the length.
        /// </summary>
        [DataMember]
        [StringLen(4)]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return this.mDivisa; }
            set
            {
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        /// <summary>
        /// Bound to column "TotDocumento". Equality ignores decimal scale, the same as Ricavo
        /// above.
        /// </summary>
        [DataMember]
        [Column(Name = "TotDocumento")]
        public decimal TotaleDocumento
        {
            get { return this.mTotaleDocumento; }
            set
            {
                if (this.mTotaleDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumento");
                    this.mTotaleDocumento = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }
    }

    /// <summary>
    /// Dati per il grafico delle opportunità
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoCRM : AbstractBindableEntity
    {
        /// <summary>
        /// One point for the opportunity chart: a text label and an integer count.
        /// </summary>
        private string mDescrizione;
        private int mQuantita;

        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        [Column("Descrizione")]
        public string Descrizione
        {
            get => this.mDescrizione;
            set
            {
                // The chart classes raise only the Changed notification, after the write; unlike
                // the classes above, they raise no Changing event before it.
                if (this.mDescrizione != value)
                {
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Quantita
        /// </summary>
        [DataMember]
        [Column("Quantita")]
        public int Quantita
        {
            get => this.mQuantita;
            set
            {
                // Integer count; assigning the same count raises nothing.
                if (this.mQuantita != value)
                {
                    this.mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }
    }
    /// <summary>
    /// Dati per il grafico del ricavo delle opportunità
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoRicavoCRM : AbstractBindableEntity
    {
        /// <summary>
        /// Revenue chart point. Serie is a second text key beside Descrizione, so two points may
        /// share a label and differ by series.
        /// </summary>
        private string mDescrizione;
        private string mSerie;
        private decimal mRicavo;

        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        [Column("Descrizione")]
        public string Descrizione
        {
            get => this.mDescrizione;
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
        /// Serie
        /// </summary> 
        [DataMember]
        [Column("Serie")]
        public string Serie
        {
            get => this.mSerie;
            set
            {
                // String content comparison, so a null series and an empty series count as
                // different values.
                if (this.mSerie != value)
                {
                    this.mSerie = value;
                    RaiseNotifyPropertyChanged("Serie");
                }
            }
        }
        /// <summary>
        /// Ricavo
        /// </summary>
        [DataMember]
        [Column("Ricavo")]
        public decimal Ricavo
        {
            get => this.mRicavo;
            set
            {
                // Decimal equality ignores scale, so 100.0m over 100.00m raises no notification.
                if (this.mRicavo != value)
                {
                    this.mRicavo = value;
                    RaiseNotifyPropertyChanged("Ricavo");
                }
            }
        }
    }

    /// <summary>
    /// Dati per il grafico delle opportunità per probabilità di chiusura
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoOpportunitaPerProbabilitaCRM : AbstractBindableEntity
    {
        /// <summary>
        /// Closing-probability chart point. The probability is stored as text, not as a number, and
        /// NumeroOpportunita holds the count for it.
        /// </summary>
        private int mNumeroOpportunita;
        private string mProbabilitaChiusura;

        /// <summary>
        /// Numero opportunità
        /// </summary>
        [DataMember]
        [Column("NumeroOpportunita")]
        public int NumeroOpportunita
        {
            get => this.mNumeroOpportunita;
            set
            {
                // Integer count compared by value. Only a different count raises the Changed
                // notification.
                if (this.mNumeroOpportunita != value)
                {
                    this.mNumeroOpportunita = value;
                    RaiseNotifyPropertyChanged("NumeroOpportunita");
                }
            }
        }
        /// <summary>
        /// Probabilita di chiusura opportunità
        /// </summary>
        [DataMember]
        [Column("ProbabilitaChiusura")]
        public string ProbabilitaChiusura
        {
            get => this.mProbabilitaChiusura;
            set
            {
                // The probability label is compared as a string, so "50" and "50.0" count as
                // different values.
                if (this.mProbabilitaChiusura != value)
                {
                    this.mProbabilitaChiusura = value;
                    RaiseNotifyPropertyChanged("ProbabilitaChiusura");
                }
            }
        }
    }
}
