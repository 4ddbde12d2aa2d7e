/*
 * Two kinds of data contract objects for a counterparty dashboard live here.
 * CruscottoControparteEntity carries the filter inputs: the period, the registry id and the
 * currency. It also holds the results for those inputs: paged detail sets for warehouse,
 * accounting and due-date data, plus chart types and chart series. OnIsValid checks only the
 * filter inputs. TestaDocumentoCommonCruscottoControparte and its subclass
 * TestaDocumentoCruscottoControparte are document-header rows whose properties are tied to column
 * names and to short serialized names. Nearly every property setter follows one sequence: compare
 * with the stored value, raise the changing notification, assign, then raise the changed
 * notification, so nothing is raised when the value is unchanged.
 */
using System;
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Inputs and result data travel together in one serialized object under this contract
    /// namespace. Only the four properties tagged with the Refresh group act as parameters; the
    /// detail, chart and visibility members are filled in separately.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoControparteEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// These four fields start at their type defaults: DateTime.MinValue, 0 and null. An
        /// IdAnagrafica of 0 and a null Divisa are exactly the values OnIsValid reports as not set.
        /// </summary>
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private int mIdAnagrafica;
        private string mDivisa;

        /// <summary>
        /// Warehouse movements are held as two sets: one typed as AbstractPagedData1N and a
        /// separate plain AbstractPagedData for the rows. All paged fields stay null until a caller
        /// assigns them.
        /// </summary>
        private AbstractPagedData1N mDettaglioMovimentiMagazzino;
        private AbstractPagedData mDettaglioMovimentiMagazzinoRighe;

        /// <summary>
        /// These are the four prima nota and due-date sets. The block below repeats the same four
        /// with the "Provvisorie" suffix and the same types, so each variant keeps its own
        /// independent instance.
        /// </summary>
        private AbstractPagedData1N mDettaglioPNDocumentoFatture;
        private AbstractPagedData1N mDettaglioPNDocumentoNoteCredito;
        private AbstractPagedData1N mDettaglioPNContabili;
        private AbstractPagedData mDettaglioScadenze;

        /// <summary>
        /// These provisional counterparts mirror the four fields above one for one. Code that fills
        /// one group usually needs the matching change in the other.
        /// </summary>
        private AbstractPagedData1N mDettaglioPNDocumentoFattureProvvisorie;
        private AbstractPagedData1N mDettaglioPNDocumentoNoteCreditoProvvisorie;
        private AbstractPagedData1N mDettaglioPNContabiliProvvisorie;
        private AbstractPagedData mDettaglioScadenzeProvvisorie;

        /// <summary>
        /// These are price and article/counterparty detail sets, both plain AbstractPagedData.
        /// </summary>
        private AbstractPagedData mDettaglioPrezziArticoli;
        private AbstractPagedData mDettaglioArticoliClientiFornitori;

        /// <summary>
        /// There is one chart type per chart. Each one pairs by name with a series list below, for
        /// example TipoGraficoFatturatoCategoriaStatistica with
        /// mGraficoFatturatoCategoriaStatistica.
        /// </summary>
        private ChartType mTipoGraficoFatturato;
        private ChartType mTipoGraficoFatturatoArticoliServizi;
        private ChartType mTipoGraficoFatturatoCategoriaMerceologica;
        private ChartType mTipoGraficoFatturatoCategoriaStatistica;

        /// <summary>
        /// The chart series lists are null until assigned. Their setters compare List references,
        /// so adding to or clearing an existing list raises no property notification; only
        /// assigning a different list instance does.
        /// </summary>
        private List<DatiGraficoCruscottoControparteCRM> mGraficoFatturatoControparte;
        private List<DatiGraficoCruscottoControparteCRM> mGraficoFatturatoArticoliServizi;
        private List<DatiGraficoCruscottoControparteCRM> mGraficoFatturatoCategoriaStatistica;
        private List<DatiGraficoCruscottoControparteCRM> mGraficoFatturatoCategoriaMerceologica;

        /// <summary>
        /// This is a plain flag exposed through VisualizzaGrafici with change notification. Nothing
        /// in this class reads it.
        /// </summary>
        private bool mVisualizzaGrafici;

        /// <summary>
        /// The constructor only prepares the visibility dictionary. The other reference-typed
        /// members stay null.
        /// </summary>
        public CruscottoControparteEntity()
        {
            // DataContractSerializer does not run constructors when it deserializes. On a received
            // instance, DictItemVisibility holds whatever was serialized, which may be null, and
            // not this fresh dictionary.
            this.DictItemVisibility = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Data inizio Anno ma anche filtro
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        public DateTime DataInizio
        {
            get { return this.mDataInizio; }
            // The inequality guard keeps repeated assignments of the same date from raising
            // notifications. Changing is raised before the field is written, so listeners can
            // still read the old value, and Changed is raised after it.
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

        /// <summary>
        /// DataFine bounds the period together with DataInizio and belongs to the same Refresh
        /// group. OnIsValid checks each date on its own for a null date.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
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

        /// <summary>
        /// The value 0 is treated as "no registry selected": OnIsValid adds an error on
        /// IdAnagrafica when it sees it.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// String inequality compares content, so assigning an equal string held in a different
        /// instance raises nothing. OnIsValid rejects both null and empty values.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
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
        /// Movimenti di magazzino
        /// </summary>
        [DataMember()]
        public AbstractPagedData1N DettaglioMovimentiMagazzino
        {
            // Whether reassigning an equal instance raises notifications depends on how
            // AbstractPagedData1N compares instances. The getter returns the stored instance as it
            // is.
            get { return this.mDettaglioMovimentiMagazzino; }
            set
            {
                if (this.mDettaglioMovimentiMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioMovimentiMagazzino");
                    this.mDettaglioMovimentiMagazzino = value;
                    this.RaiseNotifyPropertyChanged("DettaglioMovimentiMagazzino");
                }
            }
        }

        /// <summary>
        /// Movimenti di magazzino Righe
        /// </summary>
        [DataMember()]
        public AbstractPagedData DettaglioMovimentiMagazzinoRighe
        {
            get { return this.mDettaglioMovimentiMagazzinoRighe; }
            set
            {
                if (this.mDettaglioMovimentiMagazzinoRighe != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioMovimentiMagazzinoRighe");
                    this.mDettaglioMovimentiMagazzinoRighe = value;
                    this.RaiseNotifyPropertyChanged("DettaglioMovimentiMagazzinoRighe");
                }
            }
        }

        /// <summary>
        /// Prima Nota Documento (1 a N : MovimentiPrimanotaMagazzino)
        /// </summary>
        [DataMember()]
        public AbstractPagedData1N DettaglioPNDocumentoFatture
        {
            get { return this.mDettaglioPNDocumentoFatture; }
            set
            {
                if (this.mDettaglioPNDocumentoFatture != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioPNDocumentoFatture");
                    this.mDettaglioPNDocumentoFatture = value;
                    this.RaiseNotifyPropertyChanged("DettaglioPNDocumentoFatture");
                }
            }
        }

        /// <summary>
        /// Prima Nota Documento (1 a N : MovimentiPrimanotaMagazzino)
        /// </summary>
        [DataMember()]
        public AbstractPagedData1N DettaglioPNDocumentoNoteCredito
        {
            get { return this.mDettaglioPNDocumentoNoteCredito; }
            set
            {
                if (this.mDettaglioPNDocumentoNoteCredito != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioPNDocumentoNoteCredito");
                    this.mDettaglioPNDocumentoNoteCredito = value;
                    this.RaiseNotifyPropertyChanged("DettaglioPNDocumentoNoteCredito");
                }
            }
        }


        /// <summary>
        /// Prima Nota Contabile (1 a N : MovimentiContabiliPrimanota)
        /// </summary>
        [DataMember()]
        public AbstractPagedData1N DettaglioPNContabili
        {
            get { return this.mDettaglioPNContabili; }
            set
            {
                if (this.mDettaglioPNContabili != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioPNContabili");
                    this.mDettaglioPNContabili = value;
                    this.RaiseNotifyPropertyChanged("DettaglioPNContabili");
                }
            }
        }

        /// <summary>
        /// Dettaglio Scadenze
        /// </summary>
        [DataMember()]
        public AbstractPagedData DettaglioScadenze
        {
            get { return this.mDettaglioScadenze; }
            set
            {
                if (this.mDettaglioScadenze != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioScadenze");
                    this.mDettaglioScadenze = value;
                    this.RaiseNotifyPropertyChanged("DettaglioScadenze");
                }
            }
        }

        /// <summary>
        /// Prima Nota Documento (1 a N : MovimentiPrimanotaMagazzino)
        /// </summary>
        [DataMember()]
        public AbstractPagedData1N DettaglioPNDocumentoFattureProvvisorie
        {
            // This is the provisional counterpart of DettaglioPNDocumentoFatture. It has its own
            // field and notification name, so updating one never touches the other.
            get { return this.mDettaglioPNDocumentoFattureProvvisorie; }
            set
            {
                if (this.mDettaglioPNDocumentoFattureProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioPNDocumentoFattureProvvisorie");
                    this.mDettaglioPNDocumentoFattureProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("DettaglioPNDocumentoFattureProvvisorie");
                }
            }
        }

        /// <summary>
        /// Prima Nota Documento (1 a N : MovimentiPrimanotaMagazzino)
        /// </summary>
        [DataMember()]
        public AbstractPagedData1N DettaglioPNDocumentoNoteCreditoProvvisorie
        {
            get { return this.mDettaglioPNDocumentoNoteCreditoProvvisorie; }
            set
            {
                if (this.mDettaglioPNDocumentoNoteCreditoProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioPNDocumentoNoteCreditoProvvisorie");
                    this.mDettaglioPNDocumentoNoteCreditoProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("DettaglioPNDocumentoNoteCreditoProvvisorie");
                }
            }
        }

        /// <summary>
        /// Prima Nota Contabile (1 a N : MovimentiContabiliPrimanota)
        /// </summary>
        [DataMember()]
        public AbstractPagedData1N DettaglioPNContabiliProvvisorie
        {
            get { return this.mDettaglioPNContabiliProvvisorie; }
            set
            {
                if (this.mDettaglioPNContabiliProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioPNContabiliProvvisorie");
                    this.mDettaglioPNContabiliProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("DettaglioPNContabiliProvvisorie");
                }
            }
        }

        /// <summary>
        /// Dettaglio Scadenze
        /// </summary>
        [DataMember()]
        public AbstractPagedData DettaglioScadenzeProvvisorie
        {
            get { return this.mDettaglioScadenzeProvvisorie; }
            set
            {
                if (this.mDettaglioScadenzeProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioScadenzeProvvisorie");
                    this.mDettaglioScadenzeProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("DettaglioScadenzeProvvisorie");
                }
            }
        }

        /// <summary>
        /// DettaglioPrezziArticoli
        /// </summary>
        [DataMember()]
        public AbstractPagedData DettaglioPrezziArticoli
        {
            get { return this.mDettaglioPrezziArticoli; }
            set
            {
                if (this.mDettaglioPrezziArticoli != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioPrezziArticoli");
                    this.mDettaglioPrezziArticoli = value;
                    this.RaiseNotifyPropertyChanged("DettaglioPrezziArticoli");
                }
            }
        }

        /// <summary>
        /// DettaglioArticoliClientiFornitori
        /// </summary>
        [DataMember()]
        public AbstractPagedData DettaglioArticoliClientiFornitori
        {
            get { return this.mDettaglioArticoliClientiFornitori; }
            set
            {
                if (this.mDettaglioArticoliClientiFornitori != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioArticoliClientiFornitori");
                    this.mDettaglioArticoliClientiFornitori = value;
                    this.RaiseNotifyPropertyChanged("DettaglioArticoliClientiFornitori");
                }
            }
        }

        /// <summary>
        /// Tipo del grafico
        /// </summary>
        [DataMember()]
        public ChartType TipoGraficoFatturato
        {
            // This value pairs with the GraficoFatturatoControparte series. It is serialized
            // alongside the series but kept independent of it.
            get { return this.mTipoGraficoFatturato; }
            set
            {
                if (this.mTipoGraficoFatturato != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGraficoFatturato");
                    this.mTipoGraficoFatturato = value;
                    this.RaiseNotifyPropertyChanged("TipoGraficoFatturato");
                }
            }
        }

        [DataMember()]
        public ChartType TipoGraficoFatturatoArticoliServizi
        {
            get { return this.mTipoGraficoFatturatoArticoliServizi; }
            set
            {
                if (this.mTipoGraficoFatturatoArticoliServizi != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGraficoFatturatoArticoliServizi");
                    this.mTipoGraficoFatturatoArticoliServizi = value;
                    this.RaiseNotifyPropertyChanged("TipoGraficoFatturatoArticoliServizi");
                }
            }
        }

        [DataMember()]
        public ChartType TipoGraficoFatturatoCategoriaMerceologica
        {
            get { return this.mTipoGraficoFatturatoCategoriaMerceologica; }
            set
            {
                if (this.mTipoGraficoFatturatoCategoriaMerceologica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGraficoFatturatoCategoriaMerceologica");
                    this.mTipoGraficoFatturatoCategoriaMerceologica = value;
                    this.RaiseNotifyPropertyChanged("TipoGraficoFatturatoCategoriaMerceologica");
                }
            }
        }

        [DataMember()]
        public ChartType TipoGraficoFatturatoCategoriaStatistica
        {
            get { return this.mTipoGraficoFatturatoCategoriaStatistica; }
            set
            {
                if (this.mTipoGraficoFatturatoCategoriaStatistica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoGraficoFatturatoCategoriaStatistica");
                    this.mTipoGraficoFatturatoCategoriaStatistica = value;
                    this.RaiseNotifyPropertyChanged("TipoGraficoFatturatoCategoriaStatistica");
                }
            }
        }

        [DataMember()]
        public List<DatiGraficoCruscottoControparteCRM> GraficoFatturatoControparte
        {
            get { return this.mGraficoFatturatoControparte; }
            set
            {
                // List<T> does not overload equality, so this is a reference comparison. Callers
                // that want listeners to see new chart data must assign a new list rather than
                // mutate the current one.
                if (this.mGraficoFatturatoControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoFatturatoControparte");
                    this.mGraficoFatturatoControparte = value;
                    this.RaiseNotifyPropertyChanged("GraficoFatturatoControparte");
                }
            }
        }

        [DataMember()]
        public List<DatiGraficoCruscottoControparteCRM> GraficoFatturatoArticoliServizi
        {
            get { return this.mGraficoFatturatoArticoliServizi; }
            set
            {
                if (this.mGraficoFatturatoArticoliServizi != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoFatturatoArticoliServizi");
                    this.mGraficoFatturatoArticoliServizi = value;
                    this.RaiseNotifyPropertyChanged("GraficoFatturatoArticoliServizi");
                }
            }
        }

        /// <summary>
        /// Contiene tutte le categorie statistiche del rocord selezionato
        /// </summary>
        [DataMember()]
        public List<DatiGraficoCruscottoControparteCRM> GraficoFatturatoCategoriaStatistica
        {
            get { return this.mGraficoFatturatoCategoriaStatistica; }
            set
            {
                // This follows the same reference comparison as the other series lists. Replacing
                // the list with a different instance that has identical contents still raises both
                // notifications.
                if (this.mGraficoFatturatoCategoriaStatistica != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoFatturatoCategoriaStatistica");
                    this.mGraficoFatturatoCategoriaStatistica = value;
                    this.RaiseNotifyPropertyChanged("GraficoFatturatoCategoriaStatistica");
                }
            }
        }

        [DataMember()]
        public List<DatiGraficoCruscottoControparteCRM> GraficoFatturatoCategoriaMerceologica
        {
            get { return this.mGraficoFatturatoCategoriaMerceologica; }
            set
            {
                if (this.mGraficoFatturatoCategoriaMerceologica != value)
                {
                    this.RaiseNotifyPropertyChanging("GraficoFatturatoCategoriaMerceologica");
                    this.mGraficoFatturatoCategoriaMerceologica = value;
                    this.RaiseNotifyPropertyChanged("GraficoFatturatoCategoriaMerceologica");
                }
            }
        }

        [DataMember()]
        public bool VisualizzaGrafici
        {
            // This is a plain getter; the flag is settable by any caller and serialized like the
            // other members.
            get { return this.mVisualizzaGrafici; }
            set
            {
                if (this.mVisualizzaGrafici != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaGrafici");
                    this.mVisualizzaGrafici = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaGrafici");
                }
            }
        }

        /// <summary>
        /// This auto-property raises no notifications, and it can be replaced or set to null by
        /// callers or by deserialization. Code that indexes it should not assume the constructor's
        /// dictionary is still there.
        /// </summary>
        [DataMember()]
        public Dictionary<string, bool> DictItemVisibility { get; set; }


        /// <summary>
        /// Tipo Anagrafica
        /// </summary>
        public virtual TipoAnagrafica TipoAnagrafica
        {
            // The base entity reports Nessuno. The property is not a DataMember, so it is never
            // serialized, and a derived class has to override it to change the name OnIsValid puts
            // into the missing-registry message.
            get { return TipoAnagrafica.Nessuno; }
        }

        /// <summary>
        /// Tipo Registro
        /// </summary>
        public virtual TipoRegistro TipoRegistro
        {
            // This is also not serialized. It returns Nessuno unless a derived class overrides it;
            // nothing in this class reads it.
            get { return TipoRegistro.Nessuno; }
        }

        public virtual string StoredProcedureFatturato
        {
            // It returns string.Empty here and is not serialized. A derived class can override it
            // to supply a stored procedure name.
            get { return string.Empty; }
        }

        /// <summary>
        /// Unlike the properties above, these auto-properties raise no change notifications, so
        /// bound listeners are not told when they are assigned.
        /// </summary>
        [DataMember()]
        public short NumeroScontiVendite { get; set; }

        [DataMember()]
        public short NumeroScontiAcquisti { get; set; }

        /// <summary>
        /// RagioneSociale is a serialized auto-property without notification. OnIsValid does not
        /// check it.
        /// </summary>
        [DataMember()]
        public string RagioneSociale { get; set; }

        /// <summary>
        /// The base validation runs first, then four independent checks each append their own
        /// error, so every failing input is reported in one pass. For example, with IdAnagrafica 0
        /// and Divisa null on an entity whose TipoAnagrafica is Cliente, two errors are added: one
        /// on "IdAnagrafica" with argument "Cliente", and one on "Divisa".
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (IdAnagrafica == 0)
            {
                var nomeTipoAnagrafica = string.Empty;
                // Only Cliente, Fornitore and Lead get a name. Any other value, including the
                // Nessuno this class returns, leaves the argument as string.Empty while the error
                // is still added.
                switch (TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        nomeTipoAnagrafica = "Cliente";
                        break;
                    case TipoAnagrafica.Fornitore:
                        nomeTipoAnagrafica = "Fornitore";
                        break;
                    case TipoAnagrafica.Lead:
                        nomeTipoAnagrafica = "Lead";
                        break;
                }
                // The error is raised whatever the switch produced. The property name
                // "IdAnagrafica" is passed so the message can be tied to that field, and the name
                // is given as the format argument for {0}.
                messageList.Add(new MessageItem("Impostare l'anagrafica {0}.", -1, "IdAnagrafica", MessageType.Error, new[] { nomeTipoAnagrafica }));
            }
            // What counts as a null date is decided by DBHelper.IsNullDate. On a new entity that
            // was never assigned, DataInizio is DateTime.MinValue.
            if (DBHelper.IsNullDate(DataInizio))
            {
                messageList.Add(new MessageItem("Impostare la data di inzio.", -1, "DataInizio", MessageType.Error));
            }
            // This is the same test applied to DataFine. The two dates are validated separately,
            // and each adds its own error.
            if (DBHelper.IsNullDate(DataFine))
            {
                messageList.Add(new MessageItem("Impostare la data di fine.", -1, "DataFine", MessageType.Error));
            }
            // IsNullOrEmpty rejects null and "" only. A Divisa made of spaces passes this check.
            if (string.IsNullOrEmpty(Divisa))
            {
                messageList.Add(new MessageItem("Impostare la Divisa.", -1, "Divisa", MessageType.Error));
            }
        }
    }

    /// <summary>
    /// This is the common header row for dashboard documents, deriving from AbstractTempTableItem.
    /// Each property carries a short serialized name (TO1 to TO9), and most carry a Column name as
    /// well.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaDocumentoCommonCruscottoControparte : AbstractTempTableItem
    {
        /// <summary>
        /// These are the backing fields for the base properties. IdDocumento and DataRegistrazione
        /// also have fields here, but the subclass overrides those two properties with fields of
        /// its own.
        /// </summary>
        private int mTipoDocumento;
        private int mIdDocumento;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private string mCausale;
        private string mCommento;
        private string mUtente;
        private DateTime mUltimaModifica;

        /// <summary>
        /// DataMember Name fixes the serialized element name to TO1 instead of the property name.
        /// Renaming either the DataMember name or the Column name changes what the other side of
        /// the contract or the column mapping expects.
        /// </summary>
        [DataMember(Name = "TO1")]
        [Column(Name = "TipoDocumento")]
        public int TipoDocumento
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

        /// <summary>
        /// This property is virtual and has no Column attribute here. The subclass override adds
        /// the IdDoc column together with its own serialized name.
        /// </summary>
        [DataMember(Name = "TO2")]
        public virtual int IdDocumento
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
        /// The NumeroDocumento string is compared by content in the setter, so reassigning the same
        /// number raises nothing.
        /// </summary>
        [DataMember(Name = "TO3")]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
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

        [DataMember(Name = "TO4")]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Like IdDocumento, this is virtual and has no Column attribute at this level.
        /// TestaDocumentoCruscottoControparte overrides it and binds it to the DataRegistrazione
        /// column.
        /// </summary>
        [DataMember(Name = "TO5")]
        public virtual DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// The property name and the column name differ: Causale is tied to the column CodCausale.
        /// </summary>
        [DataMember(Name = "TO6")]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return this.mCausale; }
            set
            {
                if (this.mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMember(Name = "TO7")]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return this.mCommento; }
            set
            {
                if (this.mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        [DataMember(Name = "TO8")]
        [Column(Name = "Utente")]
        public string Utente
        {
            get { return this.mUtente; }
            set
            {
                if (this.mUtente != value)
                {
                    this.RaiseNotifyPropertyChanging("Utente");
                    this.mUtente = value;
                    this.RaiseNotifyPropertyChanged("Utente");
                }
            }
        }

        /// <summary>
        /// UltimaModifica uses the same guarded notification sequence. It is tagged with the column
        /// of the same name and the serialized name TO9.
        /// </summary>
        [DataMember(Name = "TO9")]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica
        {
            get { return this.mUltimaModifica; }
            set
            {
                if (this.mUltimaModifica != value)
                {
                    this.RaiseNotifyPropertyChanging("UltimaModifica");
                    this.mUltimaModifica = value;
                    this.RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }
        }
    }

    /// <summary>
    /// This subclass extends the common header with payment, reference, ledger, currency, totals,
    /// status and job-order data. It overrides IdDocumento and DataRegistrazione to attach column
    /// names to them.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaDocumentoCruscottoControparte : TestaDocumentoCommonCruscottoControparte
    {
        /// <summary>
        /// The overrides read and write these two fields, not the base ones. On an instance of this
        /// class, the base mIdDocumento and mDataRegistrazione are not touched through the
        /// properties.
        /// </summary>
        private int mIdDocumento;
        private DateTime mDataRegistrazione;
        private string mCondizionePagamento;
        private string mRiferimento;
        private string mPartita;
        private string mSezionale;
        private string mDivisa;
        private decimal mTotaleImponibile;
        private decimal mTotaleImposta;
        private decimal mTotaleDocumento;
        private string mStatoOfferta;
        private int mStatoChiusura;
        private string mCommessa;

        /// <summary>
        /// The override raises the same notification name, "IdDocumento", that the base setter
        /// uses. Listeners see no difference, but the value lives in this class's field.
        /// </summary>
        [DataMember(Name = "TCO1")]
        [Column(Name = "IdDoc")]
        public override int IdDocumento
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
        /// The DataRegistrazione override is bound to the DataRegistrazione column with serialized
        /// name TCO2. The base declaration has no column for it.
        /// </summary>
        [DataMember(Name = "TCO2")]
        [Column(Name = "DataRegistrazione")]
        public override DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// CondizionePagamento is tied to the CodPagamento column.
        /// </summary>
        [DataMember(Name = "TCO3")]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get { return this.mCondizionePagamento; }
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

        [DataMember(Name = "TCO4")]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return this.mRiferimento; }
            set
            {
                if (this.mRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("Riferimento");
                    this.mRiferimento = value;
                    this.RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        [DataMember(Name = "TCO5")]
        [Column(Name = "Partita")]
        public string Partita
        {
            get { return this.mPartita; }
            set
            {
                if (this.mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// Sezionale is tied to the SezionaleIva column.
        /// </summary>
        [DataMember(Name = "TCO6")]
        [Column(Name = "SezionaleIva")]
        public string Sezionale
        {
            get { return this.mSezionale; }
            set
            {
                if (this.mSezionale != value)
                {
                    this.RaiseNotifyPropertyChanging("Sezionale");
                    this.mSezionale = value;
                    this.RaiseNotifyPropertyChanged("Sezionale");
                }
            }
        }

        /// <summary>
        /// This is the document's own currency, from the CodDivisa column. It is separate from the
        /// Divisa filter on CruscottoControparteEntity, and nothing here compares the two.
        /// </summary>
        [DataMember(Name = "TCO7")]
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
        /// The three decimal totals are stored independently. No setter derives TotaleDocumento
        /// from TotaleImponibile and TotaleImposta, so they hold whatever the source row supplies.
        /// </summary>
        [DataMember(Name = "TCO8")]
        [Column(Name = "TotImponibile")]
        public decimal TotaleImponibile
        {
            get { return this.mTotaleImponibile; }
            set
            {
                if (this.mTotaleImponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImponibile");
                    this.mTotaleImponibile = value;
                    this.RaiseNotifyPropertyChanged("TotaleImponibile");
                }
            }
        }

        [DataMember(Name = "TCO9")]
        [Column(Name = "TotImposta")]
        public decimal TotaleImposta
        {
            get { return this.mTotaleImposta; }
            set
            {
                if (this.mTotaleImposta != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleImposta");
                    this.mTotaleImposta = value;
                    this.RaiseNotifyPropertyChanged("TotaleImposta");
                }
            }
        }

        /// <summary>
        /// From here on the serialized names use the TC prefix (TC10 to TC13). They are the
        /// contract names as written, and changing them changes the serialized form.
        /// </summary>
        [DataMember(Name = "TC10")]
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

        /// <summary>
        /// StatoOfferta is held as a string.
        /// </summary>
        [DataMember(Name = "TC11")]
        [Column(Name = "StatoOfferta")]
        public string StatoOfferta
        {
            get { return this.mStatoOfferta; }
            set
            {
                if (this.mStatoOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoOfferta");
                    this.mStatoOfferta = value;
                    this.RaiseNotifyPropertyChanged("StatoOfferta");
                }
            }
        }

        /// <summary>
        /// StatoChiusura is held as an int.
        /// </summary>
        [DataMember(Name = "TC12")]
        [Column(Name = "StatoChiusura")]
        public int StatoChiusura
        {
            get { return this.mStatoChiusura; }
            set
            {
                if (this.mStatoChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoChiusura");
                    this.mStatoChiusura = value;
                    this.RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }

        /// <summary>
        /// Commessa is tied to the CodCommessa column and serialized as TC13. It has the same
        /// guarded notification as the other properties.
        /// </summary>
        [DataMember(Name = "TC13")]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return this.mCommessa; }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
    }
}
