/*
 * Holds one row of asset depreciation figures as plain values. The row can be serialized as a data
 * contract and is mapped to named storage columns, with one backing field behind each public
 * property. Every setter follows the same pattern: it compares the incoming value with the stored
 * one and returns silently when they are equal. Otherwise it announces the coming change, stores
 * the value, then announces the completed change. No property reads or updates another, so keeping
 * related figures consistent is up to the callers.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Data contract serialization picks up only members marked DataMember, so the private fields
    /// are not written directly. Deserialization assigns through the property setters, so the
    /// change notifications fire for every incoming value that differs from the field's default.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaQuoteFinanziarie : AbstractTempTableItem, IQuoteAmmortamentoFinanziarie, IUpdatableEntity
    {
        /// <summary>
        /// The backing fields start at the language defaults: null for the strings, zero for the
        /// numbers, false for the booleans. Assigning a field directly instead of through its
        /// property bypasses both notifications.
        /// </summary>
        private string mCespite;
        private string mDescrizione;
        /// <summary>
        /// Int16 limits this value to -32768..32767; a wider integer has to be cast or checked by
        /// the caller before it is assigned.
        /// </summary>
        private Int16 mEsercizio;
        /// <summary>
        /// Quantita and QuantitaCorrente are independent fields, and nothing in this class compares
        /// them or derives one from the other.
        /// </summary>
        private Int32 mQuantita;
        private Int32 mQuantitaCorrente;
        /// <summary>
        /// The monetary figures are decimal, so sums and differences computed by callers avoid
        /// binary floating-point rounding.
        /// </summary>
        private Decimal mQuotaAmmortamentoFinanziario;
        private Decimal mContributoConcedente;
        private Int32 mDurataConcessione;
        private Decimal mRivalutazioni;
        private Decimal mSvalutazioni;
        private Decimal mManutenzioneStraordinaria;
        private Decimal mAmmodernamentoTrasformazione;
        private Decimal mFondoDismesso;
        private Decimal mFondoPrecedente;
        private Decimal mValoreDismesso;
        private Decimal mPlusvalenza;
        private Decimal mMinusvalenza;
        private Decimal mInsussistenza;
        private Decimal mRicavoVendita;
        private Decimal mVariazioneFondo;
        /// <summary>
        /// An enum field defaults to the member whose value is zero. The setter accepts any value
        /// of the enum's underlying type, including ones with no named member.
        /// </summary>
        private TipoAmmortamento mTipologiaAmmortamento;
        private Decimal mValoreResiduoFinanziario;
        private Decimal mCostoStorico;
        /// <summary>
        /// These two booleans default to false and are never changed by the class itself; only
        /// callers set them.
        /// </summary>
        private Boolean mAmmortamentoSospeso;
        private Decimal mCostoStoricoVisualizzato;
        private Decimal mResiduo;
        private Boolean mDatiRicalcolati;

        /// <summary>
        /// The Column Name is the text used for storage, and it does not always match the property
        /// name. The mapping follows the attribute, so a property can be renamed without changing
        /// the column, but not the other way round.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string Cespite
        {
            get => mCespite;
            // Every setter in the class repeats this shape: an equality guard, then a changing
            // notice, then the assignment, then a changed notice. A maintainer adding a property
            // should copy all four steps so that listeners see the same sequence.
            set
            {
                // String != compares contents ordinally, not references. Null and an empty string
                // count as different, so replacing null with an empty string raises both
                // notifications.
                if (mCespite != value)
                {
                    // The changing notice is raised while the field still holds the old value, so
                    // a handler that reads Cespite at this point sees the previous code. Moving
                    // the assignment above it would hide the old value from such handlers.
                    RaiseNotifyPropertyChanging(nameof(Cespite));
                    mCespite = value;
                    // The changed notice comes after the store, so handlers reading the property
                    // see the new value.
                    RaiseNotifyPropertyChanged(nameof(Cespite));
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get => mDescrizione;
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        /// <summary>
        /// Esercizio is stored exactly as given; no range or fiscal-year check is made here.
        /// </summary>
        [DataMember]
        [Column(Name = "Esercizio")]
        public Int16 Esercizio
        {
            get => mEsercizio;
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Esercizio));
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged(nameof(Esercizio));
                }
            }
        }

        /// <summary>
        /// The property is named Quantita but the column is Qta; any query or mapping written by
        /// hand must use the column text.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public Int32 Quantita
        {
            get => mQuantita;
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Quantita));
                    mQuantita = value;
                    RaiseNotifyPropertyChanged(nameof(Quantita));
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaCorrente")]
        public Int32 QuantitaCorrente
        {
            get => mQuantitaCorrente;
            set
            {
                if (mQuantitaCorrente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(QuantitaCorrente));
                    mQuantitaCorrente = value;
                    RaiseNotifyPropertyChanged(nameof(QuantitaCorrente));
                }
            }
        }

        [DataMember]
        [Column(Name = "QuotaAmmortamentoFin")]
        public Decimal QuotaAmmortamentoFinanziario
        {
            get => mQuotaAmmortamentoFinanziario;
            set
            {
                // Decimal equality compares numeric value and ignores scale. Setting 100.00 when
                // 100.0 is stored counts as no change, so no notice fires and the stored value
                // keeps the old scale.
                if (mQuotaAmmortamentoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(QuotaAmmortamentoFinanziario));
                    mQuotaAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged(nameof(QuotaAmmortamentoFinanziario));
                }
            }
        }

        [DataMember]
        [Column(Name = "ContributoConcedente")]
        public Decimal ContributoConcedente
        {
            get => mContributoConcedente;
            set
            {
                if (mContributoConcedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContributoConcedente));
                    mContributoConcedente = value;
                    RaiseNotifyPropertyChanged(nameof(ContributoConcedente));
                }
            }
        }

        /// <summary>
        /// DurataConcessione is a plain integer with no validation, so zero or negative values are
        /// stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "DurataConcessione")]
        public Int32 DurataConcessione
        {
            get => mDurataConcessione;
            set
            {
                if (mDurataConcessione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DurataConcessione));
                    mDurataConcessione = value;
                    RaiseNotifyPropertyChanged(nameof(DurataConcessione));
                }
            }
        }

        [DataMember]
        [Column(Name = "Rivalutazioni")]
        public Decimal Rivalutazioni
        {
            get => mRivalutazioni;
            set
            {
                if (mRivalutazioni != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Rivalutazioni));
                    mRivalutazioni = value;
                    RaiseNotifyPropertyChanged(nameof(Rivalutazioni));
                }
            }
        }

        [DataMember]
        [Column(Name = "Svalutazioni")]
        public Decimal Svalutazioni
        {
            get => mSvalutazioni;
            set
            {
                if (mSvalutazioni != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Svalutazioni));
                    mSvalutazioni = value;
                    RaiseNotifyPropertyChanged(nameof(Svalutazioni));
                }
            }
        }

        /// <summary>
        /// The column text here is spelled differently from the property name. Storage binds to
        /// that exact string, so it must be kept character for character when the mapping is
        /// touched.
        /// </summary>
        [DataMember]
        [Column(Name = "ManutenzineStraordinaria")]
        public Decimal ManutenzioneStraordinaria
        {
            get => mManutenzioneStraordinaria;
            set
            {
                if (mManutenzioneStraordinaria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ManutenzioneStraordinaria));
                    mManutenzioneStraordinaria = value;
                    RaiseNotifyPropertyChanged(nameof(ManutenzioneStraordinaria));
                }
            }
        }

        [DataMember]
        [Column(Name = "AmmodernamentoTrasformazione")]
        public Decimal AmmodernamentoTrasformazione
        {
            get => mAmmodernamentoTrasformazione;
            set
            {
                if (mAmmodernamentoTrasformazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AmmodernamentoTrasformazione));
                    mAmmodernamentoTrasformazione = value;
                    RaiseNotifyPropertyChanged(nameof(AmmodernamentoTrasformazione));
                }
            }
        }

        [DataMember]
        [Column(Name = "FondoDismesso")]
        public Decimal FondoDismesso
        {
            get => mFondoDismesso;
            set
            {
                if (mFondoDismesso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FondoDismesso));
                    mFondoDismesso = value;
                    RaiseNotifyPropertyChanged(nameof(FondoDismesso));
                }
            }
        }

        /// <summary>
        /// The column name FondoPrec is shorter than the property name FondoPrecedente; lookups by
        /// column must use the short form.
        /// </summary>
        [DataMember]
        [Column(Name = "FondoPrec")]
        public Decimal FondoPrecedente
        {
            get => mFondoPrecedente;
            set
            {
                if (mFondoPrecedente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FondoPrecedente));
                    mFondoPrecedente = value;
                    RaiseNotifyPropertyChanged(nameof(FondoPrecedente));
                }
            }
        }

        [DataMember]
        [Column(Name = "ValoreDismesso")]
        public Decimal ValoreDismesso
        {
            get => mValoreDismesso;
            set
            {
                if (mValoreDismesso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ValoreDismesso));
                    mValoreDismesso = value;
                    RaiseNotifyPropertyChanged(nameof(ValoreDismesso));
                }
            }
        }

        /// <summary>
        /// Plusvalenza and Minusvalenza are separate fields. Nothing here stops both being nonzero
        /// at once or computes either from ValoreDismesso and RicavoVendita.
        /// </summary>
        [DataMember]
        [Column(Name = "Plusvalenza")]
        public Decimal Plusvalenza
        {
            get => mPlusvalenza;
            set
            {
                if (mPlusvalenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Plusvalenza));
                    mPlusvalenza = value;
                    RaiseNotifyPropertyChanged(nameof(Plusvalenza));
                }
            }
        }

        [DataMember]
        [Column(Name = "Minusvalenza")]
        public Decimal Minusvalenza
        {
            get => mMinusvalenza;
            set
            {
                if (mMinusvalenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Minusvalenza));
                    mMinusvalenza = value;
                    RaiseNotifyPropertyChanged(nameof(Minusvalenza));
                }
            }
        }

        [DataMember]
        [Column(Name = "Insussistenza")]
        public Decimal Insussistenza
        {
            get => mInsussistenza;
            set
            {
                if (mInsussistenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Insussistenza));
                    mInsussistenza = value;
                    RaiseNotifyPropertyChanged(nameof(Insussistenza));
                }
            }
        }

        [DataMember]
        [Column(Name = "RicavoVendita")]
        public Decimal RicavoVendita
        {
            get => mRicavoVendita;
            set
            {
                if (mRicavoVendita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RicavoVendita));
                    mRicavoVendita = value;
                    RaiseNotifyPropertyChanged(nameof(RicavoVendita));
                }
            }
        }

        /// <summary>
        /// VariazioneFondo is stored as given and is not derived from FondoPrecedente or
        /// FondoDismesso in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "VariazioneFondo")]
        public Decimal VariazioneFondo
        {
            get => mVariazioneFondo;
            set
            {
                if (mVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(VariazioneFondo));
                    mVariazioneFondo = value;
                    RaiseNotifyPropertyChanged(nameof(VariazioneFondo));
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoAmmortamento")]
        public TipoAmmortamento TipologiaAmmortamento
        {
            get => mTipologiaAmmortamento;
            set
            {
                // Enum values are compared by their underlying number, so two differently named
                // members that share a value count as equal and raise no notice.
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipologiaAmmortamento));
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged(nameof(TipologiaAmmortamento));
                }
            }
        }

        /// <summary>
        /// ValoreResiduoFinanziario and Residuo are distinct fields, and neither setter updates the
        /// other.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreResiduoFinanziario")]
        public Decimal ValoreResiduoFinanziario
        {
            get => mValoreResiduoFinanziario;
            set
            {
                if (mValoreResiduoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ValoreResiduoFinanziario));
                    mValoreResiduoFinanziario = value;
                    RaiseNotifyPropertyChanged(nameof(ValoreResiduoFinanziario));
                }
            }
        }

        /// <summary>
        /// CostoStorico and CostoStoricoVisualizzato are kept in separate fields. Changing one
        /// leaves the other unchanged, so callers that need both in step must set both.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStorico")]
        public Decimal CostoStorico
        {
            get => mCostoStorico;
            set
            {
                if (mCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CostoStorico));
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged(nameof(CostoStorico));
                }
            }
        }

        [DataMember]
        [Column(Name = "AmmortamentoSospeso")]
        public Boolean AmmortamentoSospeso
        {
            get => mAmmortamentoSospeso;
            set
            {
                if (mAmmortamentoSospeso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AmmortamentoSospeso));
                    mAmmortamentoSospeso = value;
                    RaiseNotifyPropertyChanged(nameof(AmmortamentoSospeso));
                }
            }
        }

        [DataMember]
        [Column(Name = "CostoStoricoVisualizzato")]
        public Decimal CostoStoricoVisualizzato
        {
            get => mCostoStoricoVisualizzato;
            set
            {
                if (mCostoStoricoVisualizzato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CostoStoricoVisualizzato));
                    mCostoStoricoVisualizzato = value;
                    RaiseNotifyPropertyChanged(nameof(CostoStoricoVisualizzato));
                }
            }
        }

        /// <summary>
        /// The property Residuo maps to the column ResiduoAttuale; the column text is what storage
        /// uses.
        /// </summary>
        [DataMember]
        [Column(Name = "ResiduoAttuale")]
        public Decimal Residuo
        {
            get => mResiduo;
            set
            {
                if (mResiduo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Residuo));
                    mResiduo = value;
                    RaiseNotifyPropertyChanged(nameof(Residuo));
                }
            }
        }

        /// <summary>
        /// DatiRicalcolati is only a stored flag. Setting it does not trigger any recalculation,
        /// and changing other properties does not reset it.
        /// </summary>
        [DataMember]
        [Column(Name = "DatiRicalcolati")]
        public Boolean DatiRicalcolati
        {
            get => mDatiRicalcolati;
            set
            {
                // As with the other setters, assigning the value already stored is a no-op with no
                // notifications. Repeated writes of true therefore raise the pair of notices only
                // on the first write.
                if (mDatiRicalcolati != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DatiRicalcolati));
                    mDatiRicalcolati = value;
                    RaiseNotifyPropertyChanged(nameof(DatiRicalcolati));
                }
            }
        }
    }
}
