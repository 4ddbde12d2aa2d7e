/*
 * Describes one row of a temp table of asset records. Each property is bound by its Column
 * attribute to a named column, and that name often differs from the property name. Every property
 * follows one pattern: it compares the new value with its field and, only on a difference, raises
 * PropertyChanging, assigns the field, then raises PropertyChanged, passing its name as a string
 * literal. The public constants give callers the property names, so they can test which property a
 * change event refers to without typing strings.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class RigaPregressoCespiti : AbstractTempTableItem
    {
        /// <summary>
        /// Nomi delle proprietà, per i confronti sulla proprietà modificata e sulle colonne.
        /// </summary>
        public const string PropertyAmmCivilisticoDiversoDaFiscale = nameof(AmmCivilisticoDiversoDaFiscale);
        /// <summary>
        /// nameof yields a compile-time string equal to the property name, so renaming a property
        /// updates its constant automatically. The literals passed by the setters below do not
        /// follow a rename and must be edited by hand to stay equal to these constants.
        /// </summary>
        public const string PropertyAnagraficaCespite = nameof(AnagraficaCespite);
        public const string PropertyCategoria = nameof(Categoria);
        public const string PropertyDataAcquisto = nameof(DataAcquisto);
        public const string PropertyQuotaAmmortamentoCivilistica = nameof(QuotaAmmortamentoCivilistica);
        /// <summary>
        /// Only six properties have a constant. Names such as Descrizione or
        /// QuotaAmmortamentoFinanziario have none and must be written as literals by any code that
        /// compares them.
        /// </summary>
        public const string PropertyQuotaAmmortamentoOrdinaria = nameof(QuotaAmmortamentoOrdinaria);

        /// <summary>
        /// String fields start as null. Assigning null to a new row raises no event, but assigning
        /// an empty string does, because string != compares content and null differs from "".
        /// </summary>
        private string mAnagraficaCespite;
        private string mDescrizione;
        private string mCategoria;
        private bool mAmmCivilisticoDiversoDaFiscale;
        /// <summary>
        /// Decimal fields start at zero, so a value that was never loaded cannot be told apart from
        /// an explicit zero.
        /// </summary>
        private decimal mVariazioneFondo;
        private decimal mQuotaPersa;
        private decimal mCSNonAmmortizzabile;
        private decimal mVariazioneFondoBil;
        /// <summary>
        /// Short counters hold values from -32768 to 32767, and no setter here checks the range or
        /// rejects negatives.
        /// </summary>
        private short mNrGGEsercizio;
        /// <summary>
        /// DateTime fields start at DateTime.MinValue until assigned. An unset date therefore
        /// compares equal to an explicit MinValue, and assigning MinValue to a new row raises
        /// nothing.
        /// </summary>
        private DateTime mDataAcquisto;
        private int mQta;
        private decimal mCostoStorico;
        private short mNrEsercizi;
        private decimal mQuotaAmmortamentoOrdinaria;
        private decimal mQuotaAmmortamentoCivilistica;
        private decimal mQuotaAmmortamentoFinanziario;
        private string mClasseCespite;
        private string mSottoClasseCespite;
        private bool mManutenzioneOrdinaria;
        private decimal mPercentualeDeducibilita;
        private decimal mPercentualeFiscale;
        private decimal mPercentualeCivilistica;
        private DateTime mDataInizioVitaUtile;
        private DateTime mDataFineVitaUtile;
        private short mDurataVitaUtile;
        private string mCespiteInAmmortamento;
        private short mDurataConcessione;
        private decimal mContributoConcedente;
        private bool mGestitoAVitaUtile;
        /// <summary>
        /// Enum fields start at the member whose underlying value is zero, whatever that member is
        /// in the enum.
        /// </summary>
        private TipologiaCespite mTipoCespite;
        private bool mEsisteMovimento;
        private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;


       
        /// <summary>
        /// The property is AnagraficaCespite but the bound column is CodArt. Renaming the property
        /// leaves the binding alone, while changing Name rebinds it, so keep the two concerns
        /// separate when refactoring.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string AnagraficaCespite
        {
            get
            {
                return mAnagraficaCespite;
            }
            set
            {
                // String != is an ordinal, case-sensitive content comparison. Changing "a1" to
                // "A1" counts as a change and raises both events.
                if (mAnagraficaCespite != value)
                {
                    // Changing fires before the assignment, so handlers reading the getter still
                    // see the old value. Changed fires after the field holds the new one. A
                    // handler that sets the same property again re-enters this setter with the
                    // field already updated.
                    RaiseNotifyPropertyChanging("AnagraficaCespite");
                    mAnagraficaCespite = value;
                    RaiseNotifyPropertyChanged("AnagraficaCespite");
                }
            }
        }

        /// <summary>
        /// Descrizione is the only property here with StringLen, set to 50. The setter itself
        /// stores a string of any length without trimming it.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(50)]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Categoria")]
        public string Categoria
        {
            get
            {
                return mCategoria;
            }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// The column is AbilitaAmmCivilistico but the property is AmmCivilisticoDiversoDaFiscale.
        /// PropertyAmmCivilisticoDiversoDaFiscale holds the property name, not the column name, so
        /// do not use it to address the column.
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaAmmCivilistico")]
        public bool AmmCivilisticoDiversoDaFiscale
        {
            get
            {
                return mAmmCivilisticoDiversoDaFiscale;
            }
            set
            {
                if (mAmmCivilisticoDiversoDaFiscale != value)
                {
                    RaiseNotifyPropertyChanging("AmmCivilisticoDiversoDaFiscale");
                    mAmmCivilisticoDiversoDaFiscale = value;
                    RaiseNotifyPropertyChanged("AmmCivilisticoDiversoDaFiscale");
                }
            }
        }

        [DataMember]
        [Column(Name = "VariazioneFondo")]
        public decimal VariazioneFondo
        {
            get
            {
                return mVariazioneFondo;
            }
            set
            {
                // Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal,
                // so no events are raised and the field keeps 1.0. Formatting it later shows one
                // decimal place, not two.
                if (mVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondo");
                    mVariazioneFondo = value;
                    RaiseNotifyPropertyChanged("VariazioneFondo");
                }
            }
        }

        [DataMember]
        [Column(Name = "QuotaPersaPost2003")]
        public decimal QuotaPersa
        {
            get
            {
                return mQuotaPersa;
            }
            set
            {
                if (mQuotaPersa != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPersa");
                    mQuotaPersa = value;
                    RaiseNotifyPropertyChanged("QuotaPersa");
                }
            }
        }

        /// <summary>
        /// Several columns carry an Agg suffix that the property names drop:
        /// CSNonAmmortizzabileAgg, QtaAgg, CostoStoricoAgg, DurataConcessioneAgg and
        /// ContributoConcedenteAgg. Code that addresses columns by name must use the suffixed form.
        /// </summary>
        [DataMember]
        [Column(Name = "CSNonAmmortizzabileAgg")]
        public decimal CSNonAmmortizzabile
        {
            get
            {
                return mCSNonAmmortizzabile;
            }
            set
            {
                if (mCSNonAmmortizzabile != value)
                {
                    RaiseNotifyPropertyChanging("CSNonAmmortizzabile");
                    mCSNonAmmortizzabile = value;
                    RaiseNotifyPropertyChanged("CSNonAmmortizzabile");
                }
            }
        }

        [DataMember]
        [Column(Name = "VariazioneFondoBil")]
        public decimal VariazioneFondoBil
        {
            get
            {
                return mVariazioneFondoBil;
            }
            set
            {
                if (mVariazioneFondoBil != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondoBil");
                    mVariazioneFondoBil = value;
                    RaiseNotifyPropertyChanged("VariazioneFondoBil");
                }
            }
        }

        /// <summary>
        /// NrGGEsercizio and NrEsercizi are short and stored without checks. Any relation between
        /// them, or with the dates below, is left to other code.
        /// </summary>
        [DataMember]
        [Column(Name = "NrGGEsercizio")]
        public short NrGGEsercizio
        {
            get
            {
                return mNrGGEsercizio;
            }
            set
            {
                if (mNrGGEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("NrGGEsercizio");
                    mNrGGEsercizio = value;
                    RaiseNotifyPropertyChanged("NrGGEsercizio");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataAcquisto")]
        public DateTime DataAcquisto
        {
            get
            {
                return mDataAcquisto;
            }
            set
            {
                // DateTime != compares ticks only and ignores Kind. The same tick count with a
                // different Kind counts as equal and is not stored, while the same date with a
                // later time of day counts as different and raises both events.
                if (mDataAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("DataAcquisto");
                    mDataAcquisto = value;
                    RaiseNotifyPropertyChanged("DataAcquisto");
                }
            }
        }

        /// <summary>
        /// Qta is an int, unlike the short counters beside it, and is bound to the suffixed column
        /// QtaAgg.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaAgg")]
        public int Qta
        {
            get
            {
                return mQta;
            }
            set
            {
                if (mQta != value)
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        [DataMember]
        [Column(Name = "CostoStoricoAgg")]
        public decimal CostoStorico
        {
            get
            {
                return mCostoStorico;
            }
            // Assigning a negative cost is accepted and notified like any other value, because the
            // setter only checks for a difference.
            set
            {
                if (mCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrEsercizi")]
        public short NrEsercizi
        {
            get
            {
                return mNrEsercizi;
            }
            set
            {
                if (mNrEsercizi != value)
                {
                    RaiseNotifyPropertyChanging("NrEsercizi");
                    mNrEsercizi = value;
                    RaiseNotifyPropertyChanged("NrEsercizi");
                }
            }
        }

        /// <summary>
        /// The column is Ordinario. PropertyQuotaAmmortamentoOrdinaria lets a change handler tell
        /// an edit to this quota apart from one to the civilistica quota.
        /// </summary>
        [DataMember]
        [Column(Name = "Ordinario")]
        public decimal QuotaAmmortamentoOrdinaria
        {
            get
            {
                return mQuotaAmmortamentoOrdinaria;
            }
            set
            {
                if (mQuotaAmmortamentoOrdinaria != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoOrdinaria");
                    mQuotaAmmortamentoOrdinaria = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoOrdinaria");
                }
            }
        }

        /// <summary>
        /// The column is Bilancio. This quota and the one above are separate fields, and changing
        /// one never updates the other here.
        /// </summary>
        [DataMember]
        [Column(Name = "Bilancio")]
        public decimal QuotaAmmortamentoCivilistica
        {
            get
            {
                return mQuotaAmmortamentoCivilistica;
            }
            set
            {
                if (mQuotaAmmortamentoCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoCivilistica");
                    mQuotaAmmortamentoCivilistica = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoCivilistica");
                }
            }
        }

        /// <summary>
        /// The column is Finanziario. This is the one quota without a name constant, so handlers
        /// that test changes must compare it against the literal "QuotaAmmortamentoFinanziario".
        /// </summary>
        [DataMember]
        [Column(Name = "Finanziario")]
        public decimal QuotaAmmortamentoFinanziario
        {
            get
            {
                return mQuotaAmmortamentoFinanziario;
            }
            set
            {
                if (mQuotaAmmortamentoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoFinanziario");
                    mQuotaAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoFinanziario");
                }
            }
        }

        /// <summary>
        /// ClasseCespite and SottoClasseCespite are stored as separate codes. Nothing here checks
        /// that the subclass belongs to the class.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string ClasseCespite
        {
            get
            {
                return mClasseCespite;
            }
            set
            {
                if (mClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string SottoClasseCespite
        {
            get
            {
                return mSottoClasseCespite;
            }
            set
            {
                if (mSottoClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasseCespite");
                    mSottoClasseCespite = value;
                    RaiseNotifyPropertyChanged("SottoClasseCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "ManutenzioneOrdinaria")]
        public bool ManutenzioneOrdinaria
        {
            get
            {
                return mManutenzioneOrdinaria;
            }
            set
            {
                if (mManutenzioneOrdinaria != value)
                {
                    RaiseNotifyPropertyChanging("ManutenzioneOrdinaria");
                    mManutenzioneOrdinaria = value;
                    RaiseNotifyPropertyChanged("ManutenzioneOrdinaria");
                }
            }
        }

        /// <summary>
        /// The three percentages are plain decimals with no range check. Whether 20 or 0.20 is
        /// stored depends on whoever loads the columns PercDeducibile, PercFiscale and
        /// PercCivilistica, and the decimal rule above means 20 and 20.00 compare equal.
        /// </summary>
        [DataMember]
        [Column(Name = "PercDeducibile")]
        public decimal PercentualeDeducibilita
        {
            get
            {
                return mPercentualeDeducibilita;
            }
            set
            {
                if (mPercentualeDeducibilita != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeDeducibilita");
                    mPercentualeDeducibilita = value;
                    RaiseNotifyPropertyChanged("PercentualeDeducibilita");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercFiscale")]
        public decimal PercentualeFiscale
        {
            get
            {
                return mPercentualeFiscale;
            }
            set
            {
                if (mPercentualeFiscale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeFiscale");
                    mPercentualeFiscale = value;
                    RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercCivilistica")]
        public decimal PercentualeCivilistica
        {
            get
            {
                return mPercentualeCivilistica;
            }
            set
            {
                if (mPercentualeCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCivilistica");
                    mPercentualeCivilistica = value;
                    RaiseNotifyPropertyChanged("PercentualeCivilistica");
                }
            }
        }

        /// <summary>
        /// DataInizioVitaUtile, DataFineVitaUtile and DurataVitaUtile are independent fields.
        /// Setting one never recomputes or validates the others, so an end date before the start
        /// date is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioVitaUtile")]
        public DateTime DataInizioVitaUtile
        {
            get
            {
                return mDataInizioVitaUtile;
            }
            set
            {
                if (mDataInizioVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioVitaUtile");
                    mDataInizioVitaUtile = value;
                    RaiseNotifyPropertyChanged("DataInizioVitaUtile");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataFineVitaUtile")]
        public DateTime DataFineVitaUtile
        {
            get
            {
                return mDataFineVitaUtile;
            }
            set
            {
                if (mDataFineVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DataFineVitaUtile");
                    mDataFineVitaUtile = value;
                    RaiseNotifyPropertyChanged("DataFineVitaUtile");
                }
            }
        }

        [DataMember]
        [Column(Name = "DurataVitaUtile")]
        public short DurataVitaUtile
        {
            get
            {
                return mDurataVitaUtile;
            }
            set
            {
                if (mDurataVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DurataVitaUtile");
                    mDurataVitaUtile = value;
                    RaiseNotifyPropertyChanged("DurataVitaUtile");
                }
            }
        }        

        /// <summary>
        /// The column named Cespite is bound to CespiteInAmmortamento, not to AnagraficaCespite,
        /// which is bound to CodArt. Mixing these up swaps the two codes.
        /// </summary>
        [DataMember]
        [Column(Name = "Cespite")]
        public string CespiteInAmmortamento
        {
            get
            {
                return mCespiteInAmmortamento;
            }
            set
            {
                if (mCespiteInAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("CespiteInAmmortamento");
                    mCespiteInAmmortamento = value;
                    RaiseNotifyPropertyChanged("CespiteInAmmortamento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DurataConcessioneAgg")]
        public short DurataConcessione
        {
            get
            {
                return mDurataConcessione;
            }
            set
            {
                if (mDurataConcessione != value)
                {
                    RaiseNotifyPropertyChanging("DurataConcessione");
                    mDurataConcessione = value;
                    RaiseNotifyPropertyChanged("DurataConcessione");
                }
            }
        }

        /// <summary>
        /// This value is bound to ContributoConcedenteAgg and has no relation enforced here to
        /// DurataConcessione or CostoStorico.
        /// </summary>
        [DataMember]
        [Column(Name = "ContributoConcedenteAgg")]
        public decimal ContributoConcedente
        {
            get
            {
                return mContributoConcedente;
            }
            set
            {
                if (mContributoConcedente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoConcedente");
                    mContributoConcedente = value;
                    RaiseNotifyPropertyChanged("ContributoConcedente");
                }
            }
        }

        /// <summary>
        /// The column is AmmCivileAVitaUtile. This flag and AmmCivilisticoDiversoDaFiscale are
        /// separate booleans, and any combination of the two is stored.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmCivileAVitaUtile")]
        public bool GestitoAVitaUtile
        {
            get
            {
                return mGestitoAVitaUtile;
            }
            set
            {
                if (mGestitoAVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("GestitoAVitaUtile");
                    mGestitoAVitaUtile = value;
                    RaiseNotifyPropertyChanged("GestitoAVitaUtile");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoCespite")]
        public TipologiaCespite TipoCespite
        {
            get
            {
                return mTipoCespite;
            }
            set
            {
                // Enum != compares underlying integer values. A cast value that no
                // TipologiaCespite member defines is still stored and notified like any other.
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging("TipoCespite");
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged("TipoCespite");
                }
            }
        }

        /// <summary>
        /// This flag is bound to a column like every other property, so it is read and written with
        /// the row rather than computed here.
        /// </summary>
        [DataMember]
        [Column(Name = "EsisteMovimento")]
        public bool EsisteMovimento
        {
            get
            {
                return mEsisteMovimento;
            }
            set
            {
                if (mEsisteMovimento != value)
                {
                    RaiseNotifyPropertyChanging("EsisteMovimento");
                    mEsisteMovimento = value;
                    RaiseNotifyPropertyChanged("EsisteMovimento");
                }
            }
        }

        /// <summary>
        /// The property is TipoAmmortamento, its type is TipoAmmortamentoFiscaleFinanziario and its
        /// column is TipoAcquisizione. All three names differ, so search for the column name when
        /// tracing where the value is loaded.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAcquisizione")]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get
            {
                return mTipoAmmortamento;
            }
            set
            {
                if (mTipoAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAmmortamento");
                    mTipoAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipoAmmortamento");
                }
            }
        }
    }
}
