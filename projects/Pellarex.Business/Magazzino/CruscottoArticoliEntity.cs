/*
 * Holds the inputs and results of the article dashboard. The item, deposit, date and flag
 * properties are the query inputs, and their DataParameter groups mark which of them feed
 * "Refresh1" and "Refresh2". The AbstractPagedData properties and Grafico carry the computed
 * results back. Each field-backed setter raises changing and then changed notifications only when
 * the value actually differs: scalars are compared by value and result sets by reference. The
 * constructor seeds the calculation date, OnIsValid checks the input combination, and DatiGrafico
 * is one point of the chart series.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Entità contenente le informazioni necessarie al Cruscotto Articoli
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoArticoliEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties; the auto-properties further down have no
        /// fields and raise no notifications.
        /// </summary>
        private string mArticolo;
        private string mDeposito;
        private string mMagazzino;
        private DateTime mDataCalcolo;
        private DateTime mDataPresuntaConsegna;
        private bool mCalcolaPresunto;
        private bool mCalcolaDatiGrafico;
        private SceltaDettaglio mSceltaDettaglio;
        private int mTipoDettaglioGrafico;
        private bool mVisualizzaDettMovMag;
        private bool mVisualizzaMovimentiAValore;
        private DateTime mDataInizioMovimentazione;
        private string mUnitaMisuraBase;
        private decimal mCostoStandard;
        private decimal mUltimoCosto;
        private decimal mCostoMedio;
        private AbstractPagedData mDisponibilitaArticoli;
        private AbstractPagedData mDisponibilitaArticoliDettagli;
        private AbstractPagedData mDettaglioMovimentazioni;
        private AbstractPagedData mDettaglioVariazioni;
        private List<DatiGrafico> mGrafico;

        /// <summary>
        /// Sets a calculation date up front, so the null-date check in OnIsValid only fires if a
        /// caller clears it afterwards.
        /// </summary>
        public CruscottoArticoliEntity()
        {
            // Takes only the date part of the application date, so 14:30 on a day becomes midnight
            // of that day; the assignment goes through the setter and so raises both
            // notifications.
            DataCalcolo = UserContext.Current.DataApplicazione.Date;
        }

        /// <summary>
        /// Item code, at most 50 characters, required and included in both refresh groups under the
        /// explicit name "Articolo".
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [DataParameter(Group = "Refresh1,Refresh2", Name = "Articolo")]
        [Required]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                // The inequality guard skips both notifications when the same string is assigned
                // again; string != compares content, not reference.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Deposit code, at most 10 characters; it belongs to both refresh groups but, unlike
        /// Articolo and Magazzino, it is not marked Required.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Refresh1,Refresh2")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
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
        /// Warehouse code is Required but has no DataParameter attribute, so it is not part of
        /// either refresh group.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [Required]
        public string Magazzino
        {
            get
            {
                return mMagazzino;
            }
            set
            {
                if (mMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("Magazzino");
                    mMagazzino = value;
                    RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }

        /// <summary>
        /// Besides the constructor seed, the DynamicDate attribute also declares the application
        /// date as this property's default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh1,Refresh2")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataCalcolo
        {
            get
            {
                return mDataCalcolo;
            }
            set
            {
                if (mDataCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("DataCalcolo");
                    mDataCalcolo = value;
                    RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        /// <summary>
        /// Never initialised here, so it holds default(DateTime) until assigned.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh1,Refresh2")]
        public DateTime DataPresuntaConsegna
        {
            get
            {
                return mDataPresuntaConsegna;
            }
            set
            {
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// Flag sent with both refresh groups, next to DataPresuntaConsegna.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh1,Refresh2")]
        public bool CalcolaPresunto
        {
            get
            {
                return mCalcolaPresunto;
            }
            set
            {
                if (mCalcolaPresunto != value)
                {
                    RaiseNotifyPropertyChanging("CalcolaPresunto");
                    mCalcolaPresunto = value;
                    RaiseNotifyPropertyChanged("CalcolaPresunto");
                }
            }
        }

        /// <summary>
        /// Flag che indica se calcolare o meno i dati che serviranno per il grafico
        /// </summary>
        [DataMember]
        public bool CalcolaDatiGrafico
        {
            get
            {
                return mCalcolaDatiGrafico;
            }
            set
            {
                if (mCalcolaDatiGrafico != value)
                {
                    RaiseNotifyPropertyChanging("CalcolaDatiGrafico");
                    mCalcolaDatiGrafico = value;
                    RaiseNotifyPropertyChanged("CalcolaDatiGrafico");
                }
            }
        }

        /// <summary>
        /// Detail choice that belongs only to "Refresh2"; OnIsValid also reads it to decide whether
        /// chart data may be computed.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh2", Name = "")]
        public SceltaDettaglio SceltaDettaglio
        {
            get
            {
                return mSceltaDettaglio;
            }
            set
            {
                if (mSceltaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("SceltaDettaglio");
                    mSceltaDettaglio = value;
                    RaiseNotifyPropertyChanged("SceltaDettaglio");
                }
            }
        }

        /// <summary>
        /// Plain int with no range check in this class; any value is accepted and passed on with
        /// "Refresh2".
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh2", Name = "")]
        public int TipoDettaglioGrafico
        {
            get
            {
                return mTipoDettaglioGrafico;
            }
            set
            {
                if (mTipoDettaglioGrafico != value)
                {
                    RaiseNotifyPropertyChanging("TipoDettaglioGrafico");
                    mTipoDettaglioGrafico = value;
                    RaiseNotifyPropertyChanged("TipoDettaglioGrafico");
                }
            }
        }

        /// <summary>
        /// Only in "Refresh2", so it has no part in the first refresh group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh2", Name = "")]
        public bool VisualizzaDettMovMag
        {
            get
            {
                return mVisualizzaDettMovMag;
            }
            set
            {
                if (mVisualizzaDettMovMag != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaDettMovMag");
                    mVisualizzaDettMovMag = value;
                    RaiseNotifyPropertyChanged("VisualizzaDettMovMag");
                }
            }
        }

        /// <summary>
        /// The parameter name "VisualizzaMovAValore" differs from the property name, so anything
        /// matching by parameter name must use the shorter form.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh2", Name = "VisualizzaMovAValore")]
        public bool VisualizzaMovimentiAValore
        {
            get
            {
                return mVisualizzaMovimentiAValore;
            }
            set
            {
                if (mVisualizzaMovimentiAValore != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaMovimentiAValore");
                    mVisualizzaMovimentiAValore = value;
                    RaiseNotifyPropertyChanged("VisualizzaMovimentiAValore");
                }
            }
        }

        /// <summary>
        /// Start date for the movement detail, sent only with "Refresh2"; like DataPresuntaConsegna
        /// it is not set by the constructor.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh2", Name = "DataInizioMovimentazione")]
        public DateTime DataInizioMovimentazione
        {
            get
            {
                return mDataInizioMovimentazione;
            }
            set
            {
                if (mDataInizioMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioMovimentazione");
                    mDataInizioMovimentazione = value;
                    RaiseNotifyPropertyChanged("DataInizioMovimentazione");
                }
            }
        }

        /// <summary>
        /// Item data that does not name "Refresh1" or "Refresh2" in its DataParameter group, unlike
        /// the query inputs above.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "", Name = "")]
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Standard, last and average costs are plain decimals; the setters accept any value,
        /// including zero and negatives.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal CostoStandard
        {
            get
            {
                return mCostoStandard;
            }
            set
            {
                if (mCostoStandard != value)
                {
                    RaiseNotifyPropertyChanging("CostoStandard");
                    mCostoStandard = value;
                    RaiseNotifyPropertyChanged("CostoStandard");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal UltimoCosto
        {
            get
            {
                return mUltimoCosto;
            }
            set
            {
                if (mUltimoCosto != value)
                {
                    RaiseNotifyPropertyChanging("UltimoCosto");
                    mUltimoCosto = value;
                    RaiseNotifyPropertyChanged("UltimoCosto");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal CostoMedio
        {
            get
            {
                return mCostoMedio;
            }
            set
            {
                if (mCostoMedio != value)
                {
                    RaiseNotifyPropertyChanging("CostoMedio");
                    mCostoMedio = value;
                    RaiseNotifyPropertyChanged("CostoMedio");
                }
            }
        }

        /// <summary>
        /// This and the auto-properties below do not raise change notifications, so a bound view is
        /// not told when they change.
        /// </summary>
        [DataMember]
        public bool GestitoLotti { get; set; }

        [DataMember]
        public bool GestitoMatricole { get; set; }

        [DataMember]
        public bool MatricolaEsterna { get; set; }

        [DataMember]
        public bool GestitoVarianti { get; set; }

        [DataMember]
        public int NrVarianti { get; set; }

        [DataMember]
        public int NrCoordinate { get; set; }

        [DataMember]
        public bool NumerazionePerAnno { get; set; }

        [DataMember]
        public bool ConsideraRDA { get; set; }

        [DataMember]
        public bool ConsideraRDO { get; set; }

        /// <summary>
        /// Indica se il magazzino dell'esercizio è da aggiornare
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// Risultato dell'esecuzione della query che calcola le disponibilità
        /// </summary>
        [DataMember]
        public AbstractPagedData DisponibilitaArticoli
        {
            get
            {
                return mDisponibilitaArticoli;
            }
            set
            {
                // Reference comparison: assigning a new result object with identical rows still
                // notifies, while changing the rows inside the current object notifies nothing.
                if (!ReferenceEquals(mDisponibilitaArticoli, value))
                {
                    RaiseNotifyPropertyChanging("DisponibilitaArticoli");
                    mDisponibilitaArticoli = value;
                    RaiseNotifyPropertyChanged("DisponibilitaArticoli");
                }
            }
        }

        /// <summary>
        /// Risultato dell'esecuzione della query che calcola il dettaglio delle disponibilità
        /// </summary>
        [DataMember]
        public AbstractPagedData DisponibilitaArticoliDettagli
        {
            get
            {
                return mDisponibilitaArticoliDettagli;
            }
            set
            {
                if (!ReferenceEquals(mDisponibilitaArticoliDettagli, value))
                {
                    RaiseNotifyPropertyChanging("DisponibilitaArticoliDettagli");
                    mDisponibilitaArticoliDettagli = value;
                    RaiseNotifyPropertyChanged("DisponibilitaArticoliDettagli");
                }
            }
        }

        /// <summary>
        /// Risultato dell'esecuzione della query che estrae il dettaglio delle movimentazioni
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioMovimentazioni
        {
            get
            {
                return mDettaglioMovimentazioni;
            }
            set
            {
                if (!ReferenceEquals(mDettaglioMovimentazioni, value))
                {
                    RaiseNotifyPropertyChanging("DettaglioMovimentazioni");
                    mDettaglioMovimentazioni = value;
                    RaiseNotifyPropertyChanged("DettaglioMovimentazioni");
                }
            }
        }

        /// <summary>
        /// Risultato dell'esecuzione della query che estrae il dettaglio delle variazioni
        /// </summary>
        [DataMember]
        public AbstractPagedData DettaglioVariazioni
        {
            get
            {
                return mDettaglioVariazioni;
            }
            set
            {
                if (!ReferenceEquals(mDettaglioVariazioni, value))
                {
                    RaiseNotifyPropertyChanging("DettaglioVariazioni");
                    mDettaglioVariazioni = value;
                    RaiseNotifyPropertyChanged("DettaglioVariazioni");
                }
            }
        }

        /// <summary>
        /// Chart series produced when CalcolaDatiGrafico is requested; adding points to the
        /// existing list in place does not raise a notification, only assigning a different list
        /// does.
        /// </summary>
        [DataMember]
        public List<DatiGrafico> Grafico
        {
            get
            {
                return mGrafico;
            }
            set
            {
                if (!ReferenceEquals(mGrafico, value))
                {
                    RaiseNotifyPropertyChanging("Grafico");
                    mGrafico = value;
                    RaiseNotifyPropertyChanged("Grafico");
                }
            }
        }

        #region IsValid
        /// <summary>
        /// Convalida dei dati da salvare.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, and the checks below append to the same list, so several
            // errors can be returned together.
            base.OnIsValid(messageList);

            // Only reachable when DataCalcolo was cleared after construction, because the
            // constructor always assigns the application date.
            if (DBHelper.IsNullDate(DataCalcolo))
            {
                messageList.Add(new MessageItem("Impostare una Data Calcolo", -1, "DataCalcolo", MessageType.Error));
            }

            // Example: CalcolaDatiGrafico = true with any SceltaDettaglio other than
            // TuttiDettagliMovimentazione adds an error attached to the SceltaDettaglio field;
            // when CalcolaDatiGrafico is false the choice is unrestricted.
            if (CalcolaDatiGrafico && SceltaDettaglio != SceltaDettaglio.TuttiDettagliMovimentazione)
            {
                messageList.Add(new MessageItem("I dati per la visualizzazione del grafico Analisi nel Tempo " +
                    "possono essere calcolati solo se il Dettaglio di Movimentazione " +
                    "è impostato su Tutti i Dettagli di Movimentazione", -1, "SceltaDettaglio", MessageType.Error));
            }
        }
        #endregion

        /// <summary>
        /// Effettua il prelievo dei valori dall'esercizio
        /// </summary>
        public void SetEsercizio(Common.Esercizio esercizio)
        {
            // Copies only this one flag from the financial year; a null esercizio throws
            // NullReferenceException.
            MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }
    }

    /// <summary>
    /// One chart point: an availability date and the available quantity, read from the
    /// "DataDisponibile" and "Disponibile" columns, plus a text form of the date for display.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGrafico : AbstractBindableEntity
    {
        /// <summary>
        /// Starts at DBHelper.NullDateValue rather than default(DateTime), so a point that never
        /// gets a date carries that value.
        /// </summary>
        private DateTime mDataDisponibile = DBHelper.NullDateValue;
        private decimal mDisponibile;

        /// <summary>
        /// Data di disponibilità estratta
        /// </summary>
        [DataMember]
        [Column(Name = "DataDisponibile")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDisponibile
        {
            get
            {
                return mDataDisponibile;
            }
            set
            {
                // Also notifies DataDisponibileTesto because that text is derived from this field;
                // unlike the dashboard entity, no changing notification is raised before the
                // change.
                if (mDataDisponibile != value)
                {
                    mDataDisponibile = value;
                    RaiseNotifyPropertyChanged("DataDisponibile");
                    RaiseNotifyPropertyChanged("DataDisponibileTesto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Disponibile")]
        public decimal Disponibile
        {
            get
            {
                return mDisponibile;
            }
            set
            {
                // Equal values are ignored, so assigning the same quantity again raises nothing.
                if (mDisponibile != value)
                {
                    mDisponibile = value;
                    RaiseNotifyPropertyChanged("Disponibile");
                }
            }
        }

        /// <summary>
        /// Return the date in the Current User format
        /// </summary>
        public string DataDisponibileTesto
        {
            get
            {
                // Formats on every read using the current user's context, so the text follows the
                // user's date format and is never cached.
                return Common.TypeExtensions.ToString(mDataDisponibile, Common.CurrentUserContext.Data(UserContext.Current));
            }
            // Assignments are accepted and discarded; the value shown always comes from
            // DataDisponibile.
            set
            {
                //Necessita di un Set, altrimenti errore di databinding
            }
        }
    }
}
