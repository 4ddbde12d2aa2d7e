/*
 * Holds the filter criteria and the result values of an on-screen accounting card as a
 * data-contract entity with change notification. Filters such as the prima nota kinds, the
 * competence and registration date ranges, the account range, the counterparty and several options
 * are properties tagged with DataParameter in the "Refresh" group. Results sit beside them: the
 * paged movements, the summary table, and the Dare, Avere and Saldo amounts for three scopes.
 * ImpostaDate fills one date range from the application date and clears the other, depending on
 * the ordering. OnIsValid then completes half-open date ranges and adds errors or warnings to the
 * supplied list.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, so the heading strings,
    /// the SaldiScheda object, RefreshWidget and the nine decimal totals below are not sent with
    /// the entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchedaContabileVideoEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// The only field given a non-default start value here is TipoStampa; every other field
        /// starts at its CLR default (false, 0, null, DateTime.MinValue).
        /// </summary>
        public SchedaContabileVideoEntity()
        {
            // This goes through the setter, so changing and changed notifications fire during
            // construction whenever MovimentiDettaglio differs from the enum's default value.
            TipoStampa = TipoStampaSchedaContabile.MovimentiDettaglio;
        }
        /// <summary>
        /// OnIsValid reads this flag only when the PrimeNoteProvvisorie module is licensed;
        /// otherwise the validation ignores it.
        /// </summary>
        private bool mPrimeNoteProvvisorie;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "pnProvvisorie")]
        public bool PrimeNoteProvvisorie
        {
            get { return mPrimeNoteProvvisorie; }
            set
            {
                // The equality guard keeps repeated assignments of the same value silent, so
                // listeners see a notification pair only on a real change; every full property
                // setter in this class follows the same pattern.
                if (mPrimeNoteProvvisorie != value)
                {
                    // Changing is raised while the field still holds the old value, so a handler
                    // of this event can still read it; changed follows once the new value is
                    // stored.
                    RaiseNotifyPropertyChanging(nameof(PrimeNoteProvvisorie));

                    mPrimeNoteProvvisorie = value;

                    RaiseNotifyPropertyChanged(nameof(PrimeNoteProvvisorie));
                }
            }
        }

        #region Data Members

        /// <summary>
        /// Without the PrimeNoteProvvisorie license this flag must be true for OnIsValid to pass;
        /// with the license, it or PrimeNoteProvvisorie must be true.
        /// </summary>
        private bool mPrimeNoteDefinitive;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "pnDefinitive")]
        public bool PrimeNoteDefinitive
        {
            get { return mPrimeNoteDefinitive; }
            set
            {
                if (mPrimeNoteDefinitive != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PrimeNoteDefinitive));

                    mPrimeNoteDefinitive = value;

                    RaiseNotifyPropertyChanged(nameof(PrimeNoteDefinitive));
                }
            }
        }

        /// <summary>
        /// Together with DataCompetenzaAl this forms the competence range; ImpostaDate sets it to
        /// the null date whenever Ordinamento is TipoOrdinamento.Data.
        /// </summary>
        private DateTime mDataCompetenzaDal;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "dataCompetenzaDal")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataCompetenzaDal
        {
            get { return mDataCompetenzaDal; }
            set
            {
                if (mDataCompetenzaDal != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataCompetenzaDal));
                    mDataCompetenzaDal = value;
                    RaiseNotifyPropertyChanged(nameof(DataCompetenzaDal));
                }
            }
        }

        /// <summary>
        /// When Infrannuale is set, OnIsValid warns unless this date is the last day of its month.
        /// </summary>
        private DateTime mDataCompetenzaAl;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "dataCompetenzaAl")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataCompetenzaAl
        {
            get { return mDataCompetenzaAl; }
            set
            {
                if (mDataCompetenzaAl != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataCompetenzaAl));

                    mDataCompetenzaAl = value;

                    RaiseNotifyPropertyChanged(nameof(DataCompetenzaAl));
                }
            }
        }

        /// <summary>
        /// The registration range uses DynamicDateValues.None on both ends, unlike the competence
        /// range; ImpostaDate fills it only when Ordinamento is TipoOrdinamento.Data and both ends
        /// are null dates.
        /// </summary>
        private DateTime mDataRegistrazioneDal;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "dataRegistrazioneDal")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataRegistrazioneDal
        {
            get { return mDataRegistrazioneDal; }
            set
            {
                if (mDataRegistrazioneDal != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazioneDal));

                    mDataRegistrazioneDal = value;

                    RaiseNotifyPropertyChanged(nameof(DataRegistrazioneDal));
                }
            }
        }

        private DateTime mDataRegistrazioneAl;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "dataRegistrazioneAl")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataRegistrazioneAl
        {
            get { return mDataRegistrazioneAl; }
            set
            {
                if (mDataRegistrazioneAl != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazioneAl));
                    mDataRegistrazioneAl = value;
                    RaiseNotifyPropertyChanged(nameof(DataRegistrazioneAl));
                }
            }
        }

        /// <summary>
        /// Exposed to the Refresh parameters under the name "tipoCliFor" rather than under the
        /// property name.
        /// </summary>
        private TipoAnagraficaOperativa mTipoAnagrafica;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "tipoCliFor")]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));

                    mTipoAnagrafica = value;

                    RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }

        /// <summary>
        /// Zero is the "not chosen" value: OnIsValid rejects it when SaldaConto is set.
        /// </summary>
        private int mIdAnagrafica;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "idAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));

                    mIdAnagrafica = value;

                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// Strings are compared by value, so null and an empty string count as different: assigning
        /// "" over null raises both notifications.
        /// </summary>
        private string mCausale;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "causale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Causale));

                    mCausale = value;

                    RaiseNotifyPropertyChanged(nameof(Causale));
                }
            }
        }

        /// <summary>
        /// OnIsValid requires a non-blank value here unless SaldaConto is set; a value made only of
        /// spaces counts as blank.
        /// </summary>
        private string mContoDal;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "contoDal")]
        public string ContoDal
        {
            get { return mContoDal; }
            set
            {
                if (mContoDal != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoDal));

                    mContoDal = value;

                    RaiseNotifyPropertyChanged(nameof(ContoDal));
                }
            }
        }

        /// <summary>
        /// OnIsValid puts no check on this end of the account range and does not compare it with
        /// ContoDal.
        /// </summary>
        private string mContoAl;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "contoAl")]
        public string ContoAl
        {
            get { return mContoAl; }
            set
            {
                if (mContoAl != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAl));

                    mContoAl = value;

                    RaiseNotifyPropertyChanged(nameof(ContoAl));
                }
            }
        }

        /// <summary>
        /// A plain option flag passed with the Refresh parameters as "saldiProgressivi"; nothing in
        /// this class reads it.
        /// </summary>
        private bool mSaldiProgressivi;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "saldiProgressivi")]
        public bool SaldiProgressivi
        {
            get { return mSaldiProgressivi; }
            set
            {
                if (mSaldiProgressivi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SaldiProgressivi));
                    mSaldiProgressivi = value;
                    RaiseNotifyPropertyChanged(nameof(SaldiProgressivi));
                }
            }
        }

        /// <summary>
        /// SaldaConto changes validation in two ways: it lifts the requirement for ContoDal and
        /// adds a requirement for a non-zero IdAnagrafica.
        /// </summary>
        private bool mSaldaConto;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "saldaConto")]
        public bool SaldaConto
        {
            get { return mSaldaConto; }
            set
            {
                if (mSaldaConto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SaldaConto));
                    mSaldaConto = value;
                    RaiseNotifyPropertyChanged(nameof(SaldaConto));
                }
            }
        }

        /// <summary>
        /// Passed as the "inValuta" Refresh parameter; Divisa below is not tied to it by any code
        /// here.
        /// </summary>
        private bool mInValuta;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "inValuta")]
        public bool InValuta
        {
            get { return mInValuta; }
            set
            {
                if (mInValuta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(InValuta));
                    mInValuta = value;
                    RaiseNotifyPropertyChanged(nameof(InValuta));
                }
            }
        }

        /// <summary>
        /// Serialized but carries no DataParameter attribute, so it is not one of the "Refresh"
        /// group values.
        /// </summary>
        private string mDivisa;

        [DataMember()]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Divisa));
                    mDivisa = value;
                    RaiseNotifyPropertyChanged(nameof(Divisa));
                }
            }
        }

        private bool mDettaglioCliFor;

        /// <summary>
        /// DettaglioCliFor, RagioneSociale and TipoSchedaRichiesta are the members marked
        /// MapInputProperty; none of them is a Refresh parameter.
        /// </summary>
        [DataMember()]
        [MapInputProperty()]
        public bool DettaglioCliFor
        {
            get { return mDettaglioCliFor; }
            set
            {
                if (mDettaglioCliFor != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DettaglioCliFor));

                    mDettaglioCliFor = value;

                    RaiseNotifyPropertyChanged(nameof(DettaglioCliFor));
                }
            }
        }

        private string mRagioneSociale;

        [DataMember()]
        [MapInputProperty()]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale));

                    mRagioneSociale = value;

                    RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }

        /// <summary>
        /// ImpostaDate branches on this value: TipoOrdinamento.Data selects the registration range,
        /// and any other value selects the competence range.
        /// </summary>
        private TipoOrdinamento mOrdinamento;

        [DataMember()]
        public TipoOrdinamento Ordinamento
        {
            get { return mOrdinamento; }
            set
            {
                if (mOrdinamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Ordinamento));
                    mOrdinamento = value;
                    RaiseNotifyPropertyChanged(nameof(Ordinamento));
                }
            }
        }

        /// <summary>
        /// Serialized and marked MapInputProperty, but no logic in this class reads it.
        /// </summary>
        private TipoSchedaContabile mTipoSchedaRichiesta;

        [DataMember()]
        [MapInputProperty()]
        public TipoSchedaContabile TipoSchedaRichiesta
        {
            get { return mTipoSchedaRichiesta; }
            set
            {
                if (mTipoSchedaRichiesta != value)
                {

                    RaiseNotifyPropertyChanging(nameof(TipoSchedaRichiesta));

                    mTipoSchedaRichiesta = value;

                    RaiseNotifyPropertyChanged(nameof(TipoSchedaRichiesta));
                }
            }
        }

        /// <summary>
        /// The guard compares references, so assigning the same instance again raises nothing, and
        /// changes made inside the paged data do not notify through this property.
        /// </summary>
        private AbstractPagedData1N mMovimentieContropartite;

        [DataMember()]
        public AbstractPagedData1N MovimentieContropartite
        {
            get { return mMovimentieContropartite; }
            set
            {
                if (mMovimentieContropartite != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MovimentieContropartite));

                    mMovimentieContropartite = value;

                    RaiseNotifyPropertyChanged(nameof(MovimentieContropartite));
                }
            }
        }

        /// <summary>
        /// Like DatiRegistrazione below, this string is not a DataMember, so it exists only on the
        /// instance that sets it.
        /// </summary>
        private string mIntestazioneScheda;

        public string IntestazioneScheda
        {
            get { return mIntestazioneScheda; }
            set
            {
                if (mIntestazioneScheda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IntestazioneScheda));

                    mIntestazioneScheda = value;

                    RaiseNotifyPropertyChanged(nameof(IntestazioneScheda));
                }
            }
        }

        private string mDatiRegistrazione;

        public string DatiRegistrazione
        {
            get { return mDatiRegistrazione; }
            set
            {
                if (mDatiRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DatiRegistrazione));

                    mDatiRegistrazione = value;

                    RaiseNotifyPropertyChanged(nameof(DatiRegistrazione));
                }
            }
        }

        /// <summary>
        /// Passed under the parameter name "EscludiVerificate", which keeps the property's own
        /// casing.
        /// </summary>
        private bool mEscludiVerificate;

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "EscludiVerificate")]
        public bool EscludiVerificate
        {
            get { return mEscludiVerificate; }
            set
            {
                if (mEscludiVerificate != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EscludiVerificate));

                    mEscludiVerificate = value;

                    RaiseNotifyPropertyChanged(nameof(EscludiVerificate));
                }
            }
        }

        /// <summary>
        /// A reference-type result holder compared by reference in the setter; it is not
        /// serialized.
        /// </summary>
        private SaldiSchedaContabileAVideo mSaldiScheda;

        public SaldiSchedaContabileAVideo SaldiScheda
        {
            get { return mSaldiScheda; }
            set
            {
                if (mSaldiScheda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SaldiScheda));

                    mSaldiScheda = value;

                    RaiseNotifyPropertyChanged(nameof(SaldiScheda));
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale, so setting 1.00m over 1.0m counts as no change and
        /// raises no notification; this holds for every decimal total below.
        /// </summary>
        private decimal mDarePrecedente;

        public decimal DarePrecedente
        {
            get { return mDarePrecedente; }
            set
            {
                if (mDarePrecedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DarePrecedente));

                    mDarePrecedente = value;

                    RaiseNotifyPropertyChanged(nameof(DarePrecedente));
                }
            }
        }

        /// <summary>
        /// Nothing in this class computes the Precedente, Periodo or Scheda totals or keeps each
        /// Saldo in step with its Dare and Avere; callers assign all nine.
        /// </summary>
        private decimal mAverePrecedente;

        public decimal AverePrecedente
        {
            get { return mAverePrecedente; }
            set
            {
                if (mAverePrecedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AverePrecedente));

                    mAverePrecedente = value;

                    RaiseNotifyPropertyChanged(nameof(AverePrecedente));
                }
            }
        }

        private decimal mSaldoPrecedente;

        public decimal SaldoPrecedente
        {
            get { return mSaldoPrecedente; }
            set
            {
                if (mSaldoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SaldoPrecedente));

                    mSaldoPrecedente = value;

                    RaiseNotifyPropertyChanged(nameof(SaldoPrecedente));
                }
            }
        }

        /// <summary>
        /// Second group of the three totals; like the Precedente group it is not serialized.
        /// </summary>
        private decimal mDarePeriodo;

        public decimal DarePeriodo
        {
            get { return mDarePeriodo; }
            set
            {
                if (mDarePeriodo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DarePeriodo));

                    mDarePeriodo = value;

                    RaiseNotifyPropertyChanged(nameof(DarePeriodo));
                }
            }
        }

        private decimal mAverePeriodo;

        public decimal AverePeriodo
        {
            get { return mAverePeriodo; }
            set
            {
                if (mAverePeriodo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AverePeriodo));

                    mAverePeriodo = value;

                    RaiseNotifyPropertyChanged(nameof(AverePeriodo));
                }
            }
        }

        private decimal mSaldoPeriodo;

        public decimal SaldoPeriodo
        {
            get { return mSaldoPeriodo; }
            set
            {
                if (mSaldoPeriodo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SaldoPeriodo));

                    mSaldoPeriodo = value;

                    RaiseNotifyPropertyChanged(nameof(SaldoPeriodo));
                }
            }
        }

        /// <summary>
        /// Third group of totals, set the same way as the two groups above.
        /// </summary>
        private decimal mDareScheda;

        public decimal DareScheda
        {
            get { return mDareScheda; }
            set
            {
                if (mDareScheda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DareScheda));

                    mDareScheda = value;

                    RaiseNotifyPropertyChanged(nameof(DareScheda));
                }
            }
        }

        private decimal mAvereScheda;

        public decimal AvereScheda
        {
            get { return mAvereScheda; }
            set
            {
                if (mAvereScheda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AvereScheda));

                    mAvereScheda = value;

                    RaiseNotifyPropertyChanged(nameof(AvereScheda));
                }
            }
        }

        private decimal mSaldoScheda;

        public decimal SaldoScheda
        {
            get { return mSaldoScheda; }
            set
            {
                if (mSaldoScheda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SaldoScheda));

                    mSaldoScheda = value;

                    RaiseNotifyPropertyChanged(nameof(SaldoScheda));
                }
            }
        }

        /// <summary>
        /// Starts as MovimentiDettaglio because of the constructor rather than at the enum's
        /// default.
        /// </summary>
        private TipoStampaSchedaContabile mTipoStampa;

        [DataMember()]
        public TipoStampaSchedaContabile TipoStampa
        {
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoStampa));

                    mTipoStampa = value;

                    RaiseNotifyPropertyChanged(nameof(TipoStampa));
                }
            }
        }

        /// <summary>
        /// Not serialized and not read anywhere in this class; only the notification pair is raised
        /// on change.
        /// </summary>
        private bool mRefreshWidget;

        public bool RefreshWidget
        {
            get { return mRefreshWidget; }
            set
            {
                if (mRefreshWidget != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RefreshWidget));

                    mRefreshWidget = value;

                    RaiseNotifyPropertyChanged(nameof(RefreshWidget));
                }
            }
        }

        /// <summary>
        /// An auto-property: assigning it raises no changing or changed notification, unlike the
        /// full properties around it.
        /// </summary>
        [DataMember()]
        public bool IsContoClienteFornitore { get; set; }

        /// <summary>
        /// Tagged for the Refresh group without a Name, unlike the other Refresh parameters; when
        /// set, it makes OnIsValid add the end-of-month warning.
        /// </summary>
        private bool mInfrannuale;

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        public bool Infrannuale
        {
            get { return mInfrannuale; }
            set
            {
                if (mInfrannuale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Infrannuale));

                    mInfrannuale = value;

                    RaiseNotifyPropertyChanged(nameof(Infrannuale));
                }
            }
        }

        /// <summary>
        /// Also an auto-property, so changes to it are not notified.
        /// </summary>
        [DataMember()]
        public DateTime DataInizioEsercizio { get; set; }

        /// <summary>
        /// A serialized TempTable compared by reference in the setter.
        /// </summary>
        private TempTable mSaldiComplessivi;

        [DataMember()]
        public TempTable SaldiComplessivi
        {
            get { return mSaldiComplessivi; }
            set
            {
                if (mSaldiComplessivi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SaldiComplessivi));

                    mSaldiComplessivi = value;

                    RaiseNotifyPropertyChanged(nameof(SaldiComplessivi));
                }
            }
        }


        #endregion

        #region Override

        /// <summary>
        /// Besides adding messages, this override writes to the date properties, so validating can
        /// change the entity and raise notifications.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the ones added here.
            base.OnIsValid(messageList);

            // The single & evaluates both operands; the outcome is the same as with &&, since both
            // sides are plain reads.
            if (string.IsNullOrWhiteSpace(ContoDal) & !SaldaConto)
            {
                messageList.Add(new MessageItem("Selezionare un Conto", -1, "ContoDal"));
            }
            // Pairs an open range into one day: if only DataCompetenzaDal is set, DataCompetenzaAl
            // copies it. For example, a start on the 10th with a null end becomes the 10th to the
            // 10th.
            if (DBHelper.IsNullDate(DataCompetenzaDal) == false && DBHelper.IsNullDate(DataCompetenzaAl) == true)
                DataCompetenzaAl = DataCompetenzaDal;
            // The mirror case: when only the end is set, the start copies it, so a range is never
            // left with one null end.
            if (DBHelper.IsNullDate(DataCompetenzaDal) == true && DBHelper.IsNullDate(DataCompetenzaAl) == false)
                DataCompetenzaDal = DataCompetenzaAl;
            // The registration range is completed the same way as the competence range.
            if (DBHelper.IsNullDate(DataRegistrazioneDal) == false && DBHelper.IsNullDate(DataRegistrazioneAl) == true)
                DataRegistrazioneAl = DataRegistrazioneDal;
            if (DBHelper.IsNullDate(DataRegistrazioneDal) == true && DBHelper.IsNullDate(DataRegistrazioneAl) == false)
                DataRegistrazioneDal = DataRegistrazioneAl;

            // Runs after the pairing, so a range completed above always passes. A start on the
            // 20th with an end on the 5th of the same month adds this error on DataCompetenzaDal.
            if (DBHelper.IsNullDate(DataCompetenzaDal) == false & DataCompetenzaDal > DataCompetenzaAl)
            {
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataCompetenzaDal"));
            }

            // Same ordering check for the registration range, reported on DataRegistrazioneDal.
            if (DBHelper.IsNullDate(DataRegistrazioneDal) == false & DataRegistrazioneDal > DataRegistrazioneAl)
            {
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataRegistrazioneDal"));
            }

            // With Infrannuale set, an end date on the 15th gives a mismatch with the month's last
            // day and adds a Warning rather than an error.
            if (this.Infrannuale)
            {
                if (this.DataCompetenzaAl != DateUtility.UltimoGiornoMese(this.DataCompetenzaAl))
                    messageList.Add(new MessageItem("In caso di elaborazione infrannuale il periodo di competenza finale deve corrispondere all'ultimo giorno del mese", -1, MessageType.Warning, new[] { "DataCompetenzaAL" }));
            }

            // The license decides which prima nota rule applies: with the module, either kind is
            // enough; without it, only definitive ones are accepted.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                if (PrimeNoteProvvisorie == false && PrimeNoteDefinitive == false)
                {
                    // The same text is added twice, once per field, so the message is attached to
                    // both checkboxes.
                    messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", -1, "PrimeNoteProvvisorie"));
                    messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", -1, "PrimeNoteDefinitive"));
                }
            }
            else
            {
                // Without the license the provisional flag is not checked at all, and only
                // PrimeNoteDefinitive decides this error.
                if (PrimeNoteDefinitive == false)
                {
                    messageList.Add(new MessageItem("Impostare l'elaborazione per prime note definitive", -1, "PrimeNoteDefinitive"));
                }
            }

            // With SaldaConto set, an IdAnagrafica still at 0 means no counterparty was chosen.
            if (SaldaConto & IdAnagrafica == 0)
            {
                messageList.Add(new MessageItem("Impostare il Cliente / Fornitore", -1, "IdAnagrafica"));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prepares the date filters before a search: only the range that matches the ordering is
        /// kept, and it gets a default if both of its ends are null dates.
        /// </summary>
        public void ImpostaDate()
        {
            // Data ordering works on registration dates, so the competence range is cleared; any
            // other ordering does the reverse.
            if (Ordinamento == TipoOrdinamento.Data)
            {
                // Imposta le date registrazione
                if (DBHelper.IsNullDate(DataRegistrazioneDal) && DBHelper.IsNullDate(DataRegistrazioneAl))
                {
                    // The default covers the whole month of the application date: an application
                    // date in month 3 gives the first through the last day of month 3 of that
                    // year.
                    DataRegistrazioneDal = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
                    DataRegistrazioneAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
                }

                // Clearing the other range even when it held values means only one range is ever
                // sent for filtering after this call.
                DataCompetenzaDal = DBHelper.NullDateValue;
                DataCompetenzaAl = DBHelper.NullDateValue;
            }
            else
            {
                // Imposta le date competenza
                if (DBHelper.IsNullDate(DataCompetenzaDal) && DBHelper.IsNullDate(DataCompetenzaAl))
                {
                    // Same month-of-application-date default as in the Data branch, this time for
                    // competence dates.
                    DataCompetenzaDal = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
                    DataCompetenzaAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Month, UserContext.Current.DataApplicazione.Year);
                }

                // Registration dates are reset to the null date so they do not also filter when
                // ordering by competence.
                DataRegistrazioneDal = DBHelper.NullDateValue;
                DataRegistrazioneAl = DBHelper.NullDateValue;
            }
        }
        #endregion

    }
}
