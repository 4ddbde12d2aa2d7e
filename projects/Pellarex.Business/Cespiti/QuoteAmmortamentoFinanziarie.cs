/*
 * Holds one row of the QuoteAmmortamentoFinanziarie table as an entity. Each persisted value sits
 * in a private field and is exposed through a property with a DataMember attribute, for
 * data-contract serialization, and a Column attribute naming its database column. Every setter
 * that has a backing field compares the incoming value with the stored one. Only when they differ
 * does it raise a changing notification, assign the field, then raise a changed notification,
 * through members inherited from AbstractUpdatableEntity. CostoStoricoVisualizzato and
 * DatiRicalcolati carry no Column attribute, and CostoStoricoVisualizzato raises no notifications
 * at all. Clone builds a fresh instance with the parameterless constructor and passes both objects
 * to EntityMapper.Copy.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
#region Generated Code

using System.Runtime.Serialization;

#pragma warning disable CS0108 // reference is hiding an inherited member; missing new keyword -- generated code, can't change
//File Generato automaticamente

namespace Pellarex.Cespiti {
    /// <summary> 
    /// Entity della tabella QuoteAmmortamentoFinanziarie.
	/// <summary>
	[DataContract(Namespace = "http://www.fornitore.example/entity")]
    public class QuoteAmmortamentoFinanziarie : AbstractUpdatableEntity, ICloneable, IQuoteAmmortamentoFinanziarie, IUpdatableEntity
    {
        #region Private
        /// <summary>
        /// No field is initialised, so a new instance starts with null here, zero in every numeric
        /// field, false in both bool fields and the zero value of TipoAmmortamento. Code that
        /// writes these fields directly skips the notifications the setters raise.
        /// </summary>
        private string mCespite;
        private short mEsercizio;
        private decimal mQuotaAmmortamentoFinanziario;
        private decimal mContributoConcedente;
        /// <summary>
        /// Int32 fields accept negative values as well; the setters compare them numerically and
        /// apply no range check of their own.
        /// </summary>
        private Int32 mDurataConcessione;
        private Int32 mQuantita;
        private decimal mRivalutazioni;
        private decimal mSvalutazioni;
        private decimal mManutenzioneStraordinaria;
        private decimal mAmmodernamentoTrasformazione;
        private decimal mFondoDismesso;
        private decimal mValoreDismesso;
        private decimal mPlusvalenza;
        private decimal mMinusvalenza;
        private decimal mInsussistenza;
        private decimal mRicavoVendita;
        private decimal mVariazioneFondo;
        /// <summary>
        /// Exposed as TipologiaAmmortamento but mapped to column TipoAmmortamento; being an enum it
        /// can hold any value of its underlying type, including values the enum does not name,
        /// because the setter only tests for inequality.
        /// </summary>
        private TipoAmmortamento mTipologiaAmmortamento;
        private decimal mValoreResiduoFinanziario;
        private decimal mCostoStorico;
        private bool mAmmortamentoSospeso;
        private decimal mCostoStoricoNonAmmortizzabile;
        /// <summary>
        /// Its property maps to column PercAmmtoEs, not to a column of the same name, and as a
        /// decimal it keeps fractional values exactly as assigned.
        /// </summary>
        private decimal mNumeroEserciziPerRigaPregresso;
        /// <summary>
        /// Unlike most fields here it is not tied to a column, yet its property still raises change
        /// notifications.
        /// </summary>
        private bool mDatiRicalcolati;
        /// <summary>
        /// This Es-suffixed pair maps to its own columns, separate from mContributoConcedente and
        /// mDurataConcessione, so setting one pair leaves the other untouched.
        /// </summary>
        private decimal mContributoConcedenteEs;
        private Int32 mDurataConcessioneEs;

		#endregion Private
        /// <summary>
        /// Leaves every field at its default and raises no notifications; Clone depends on this
        /// constructor to create the copy target.
        /// </summary>
        public QuoteAmmortamentoFinanziarie()
		{
		}

		#region Properties
		
        /// <summary>
		/// Cespite
		/// </summary>
		[DataMember]
		[Column(Name="CodCespite")]
		public string Cespite 
		{ 
			// Returns the field as stored, so a freshly constructed entity reports null until a
			// value is assigned.
			get { return mCespite; }
			set
            {
                // String inequality compares contents ordinally and case-sensitively: going from
                // null to an empty string, or from "ab" to "AB", counts as a change and raises
                // both notifications, while an equal string raises nothing and keeps the existing
                // reference.
                if (mCespite != value)
                {
                    // Sent before the assignment, so a listener reading Cespite at this point
                    // still sees the old value; the name passed is the property name, not the
                    // column name CodCespite.
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    // Raised only once the field holds the new value, so handlers read the updated
                    // Cespite. The literal must match the property name: renaming the property
                    // without editing these strings leaves listeners keyed on the old name.
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
		}
		
        /// <summary>
		/// Esercizio
		/// </summary>
		[DataMember]
		[Column(Name="Esercizio")]
		public short Esercizio 
		{ 
			get { return mEsercizio; }
			set
            {
                // A short holds -32768 to 32767, so wider values must be cast by the caller before
                // reaching this comparison.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
		}
		
        /// <summary>
		/// QuotaAmmortamentoFinanziario
		/// </summary>
		[DataMember]
		[Column(Name="QuotaAmmortamentoFin")]
		public decimal QuotaAmmortamentoFinanziario 
		{ 
			// The property name differs from its column, QuotaAmmortamentoFin; notifications below
			// use the property name.
			get { return mQuotaAmmortamentoFinanziario; }
			set
            {
                // Decimal inequality ignores scale: if the field holds 1.0m, assigning 1.00m
                // counts as no change, so nothing is raised and the stored value keeps one decimal
                // place.
                if (mQuotaAmmortamentoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoFinanziario");
                    mQuotaAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoFinanziario");
                }
            }
		}
		
        /// <summary>
		/// ContributoConcedente
		/// </summary>
		[DataMember]
		[Column(Name="ContributoConcedente")]
		public decimal ContributoConcedente 
		{ 
			get { return mContributoConcedente; }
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
		/// DurataConcessione
		/// </summary>
		[DataMember]
		[Column(Name="DurataConcessione")]
		public Int32 DurataConcessione 
		{ 
			get { return mDurataConcessione; }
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
		/// Quantita
		/// </summary>
		[DataMember]
		[Column(Name="Qta")]
		public Int32 Quantita 
		{ 
			// Maps to column Qta; the property name Quantita is what the notifications carry.
			get { return mQuantita; }
			set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
		}
		
        /// <summary>
		/// Rivalutazioni
		/// </summary>
		[DataMember]
		[Column(Name="Rivalutazioni")]
		public decimal Rivalutazioni 
		{ 
			get { return mRivalutazioni; }
			set
            {
                if (mRivalutazioni != value)
                {
                    RaiseNotifyPropertyChanging("Rivalutazioni");
                    mRivalutazioni = value;
                    RaiseNotifyPropertyChanged("Rivalutazioni");
                }
            }
		}
		
        /// <summary>
		/// Svalutazioni
		/// </summary>
		[DataMember]
		[Column(Name="Svalutazioni")]
		public decimal Svalutazioni 
		{ 
			get { return mSvalutazioni; }
			set
            {
                if (mSvalutazioni != value)
                {
                    RaiseNotifyPropertyChanging("Svalutazioni");
                    mSvalutazioni = value;
                    RaiseNotifyPropertyChanged("Svalutazioni");
                }
            }
		}
		
        /// <summary>
		/// ManutenzioneStraordinaria
		/// </summary>
		[DataMember]
		[Column(Name="ManutenzioneStraordinaria")]
		public decimal ManutenzioneStraordinaria 
		{ 
			get { return mManutenzioneStraordinaria; }
			set
            {
                if (mManutenzioneStraordinaria != value)
                {
                    RaiseNotifyPropertyChanging("ManutenzioneStraordinaria");
                    mManutenzioneStraordinaria = value;
                    RaiseNotifyPropertyChanged("ManutenzioneStraordinaria");
                }
            }
		}
		
        /// <summary>
		/// AmmodernamentoTrasformazione
		/// </summary>
		[DataMember]
		[Column(Name="AmmodernamentoTrasformazione")]
		public decimal AmmodernamentoTrasformazione 
		{ 
			get { return mAmmodernamentoTrasformazione; }
			set
            {
                if (mAmmodernamentoTrasformazione != value)
                {
                    RaiseNotifyPropertyChanging("AmmodernamentoTrasformazione");
                    mAmmodernamentoTrasformazione = value;
                    RaiseNotifyPropertyChanged("AmmodernamentoTrasformazione");
                }
            }
		}
		
        /// <summary>
		/// FondoDismesso
		/// </summary>
		[DataMember]
		[Column(Name="FondoDismesso")]
		public decimal FondoDismesso 
		{ 
			get { return mFondoDismesso; }
			set
            {
                if (mFondoDismesso != value)
                {
                    RaiseNotifyPropertyChanging("FondoDismesso");
                    mFondoDismesso = value;
                    RaiseNotifyPropertyChanged("FondoDismesso");
                }
            }
		}
		
        /// <summary>
		/// ValoreDismesso
		/// </summary>
		[DataMember]
		[Column(Name="ValoreDismesso")]
		public decimal ValoreDismesso 
		{ 
			get { return mValoreDismesso; }
			set
            {
                if (mValoreDismesso != value)
                {
                    RaiseNotifyPropertyChanging("ValoreDismesso");
                    mValoreDismesso = value;
                    RaiseNotifyPropertyChanged("ValoreDismesso");
                }
            }
		}
		
        /// <summary>
		/// Plusvalenza
		/// </summary>
		[DataMember]
		[Column(Name="Plusvalenza")]
		public decimal Plusvalenza 
		{ 
			get { return mPlusvalenza; }
			set
            {
                if (mPlusvalenza != value)
                {
                    RaiseNotifyPropertyChanging("Plusvalenza");
                    mPlusvalenza = value;
                    RaiseNotifyPropertyChanged("Plusvalenza");
                }
            }
		}
		
        /// <summary>
		/// Minusvalenza
		/// </summary>
		[DataMember]
		[Column(Name="Minusvalenza")]
		public decimal Minusvalenza 
		{ 
			get { return mMinusvalenza; }
			set
            {
                if (mMinusvalenza != value)
                {
                    RaiseNotifyPropertyChanging("Minusvalenza");
                    mMinusvalenza = value;
                    RaiseNotifyPropertyChanged("Minusvalenza");
                }
            }
		}
		
        /// <summary>
		/// Insussistenza
		/// </summary>
		[DataMember]
		[Column(Name="Insussistenza")]
		public decimal Insussistenza 
		{ 
			get { return mInsussistenza; }
			set
            {
                if (mInsussistenza != value)
                {
                    RaiseNotifyPropertyChanging("Insussistenza");
                    mInsussistenza = value;
                    RaiseNotifyPropertyChanged("Insussistenza");
                }
            }
		}
		
        /// <summary>
		/// RicavoVendita
		/// </summary>
		[DataMember]
		[Column(Name="RicavoVendita")]
		public decimal RicavoVendita 
		{ 
			get { return mRicavoVendita; }
			set
            {
                if (mRicavoVendita != value)
                {
                    RaiseNotifyPropertyChanging("RicavoVendita");
                    mRicavoVendita = value;
                    RaiseNotifyPropertyChanged("RicavoVendita");
                }
            }
		}
		
        /// <summary>
		/// VariazioneFondo
		/// </summary>
		[DataMember]
		[Column(Name="VariazioneFondo")]
		public decimal VariazioneFondo 
		{ 
			get { return mVariazioneFondo; }
			set
            {
                if (mVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondo");
                    mVariazioneFondo = value;
                    RaiseNotifyPropertyChanged("VariazioneFondo");
                }
            }
		}
		
        /// <summary>
		/// TipologiaAmmortamento
		/// </summary>
		[DataMember]
		[Column(Name="TipoAmmortamento")]
		public TipoAmmortamento TipologiaAmmortamento 
		{ 
			get { return mTipologiaAmmortamento; }
			set
            {
                // Enum comparison is on the underlying value, so two enum names sharing one value
                // would count as equal and raise nothing.
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAmmortamento");
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipologiaAmmortamento");
                }
            }
		}
		
        /// <summary>
		/// ValoreResiduoFinanziario
		/// </summary>
		[DataMember]
		[Column(Name="ValoreResiduoFinanziario")]
		public decimal ValoreResiduoFinanziario 
		{ 
			get { return mValoreResiduoFinanziario; }
			set
            {
                if (mValoreResiduoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreResiduoFinanziario");
                    mValoreResiduoFinanziario = value;
                    RaiseNotifyPropertyChanged("ValoreResiduoFinanziario");
                }
            }
		}
		
        /// <summary>
		/// CostoStorico
		/// </summary>
		[DataMember]
		[Column(Name="CostoStorico")]
		public decimal CostoStorico 
		{ 
			get { return mCostoStorico; }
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
		
        /// <summary>
		/// AmmortamentoSospeso
		/// </summary>
		[DataMember]
		[Column(Name="AmmortamentoSospeso")]
		public bool AmmortamentoSospeso 
		{ 
			get { return mAmmortamentoSospeso; }
			set
            {
                // On a new instance, assigning false raises nothing, because the field already
                // defaults to false; the first assignment of true raises both notifications.
                if (mAmmortamentoSospeso != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoSospeso");
                    mAmmortamentoSospeso = value;
                    RaiseNotifyPropertyChanged("AmmortamentoSospeso");
                }
            }
		}
		
        /// <summary>
		/// CostoStoricoNonAmmortizzabile
		/// </summary>
		[DataMember]
		[Column(Name="CSNonAmmortizzabile")]
		public decimal CostoStoricoNonAmmortizzabile 
		{ 
			// Mapped to column CSNonAmmortizzabile rather than to a column matching the property
			// name.
			get { return mCostoStoricoNonAmmortizzabile; }
			set
            {
                if (mCostoStoricoNonAmmortizzabile != value)
                {
                    RaiseNotifyPropertyChanging("CostoStoricoNonAmmortizzabile");
                    mCostoStoricoNonAmmortizzabile = value;
                    RaiseNotifyPropertyChanged("CostoStoricoNonAmmortizzabile");
                }
            }
		}
		
        /// <summary>
		/// NumeroEserciziPerRigaPregresso
		/// </summary>
		[DataMember]
		[Column(Name="PercAmmtoEs")]
		public decimal NumeroEserciziPerRigaPregresso 
		{ 
			get { return mNumeroEserciziPerRigaPregresso; }
			set
            {
                if (mNumeroEserciziPerRigaPregresso != value)
                {
                    RaiseNotifyPropertyChanging("NumeroEserciziPerRigaPregresso");
                    mNumeroEserciziPerRigaPregresso = value;
                    RaiseNotifyPropertyChanged("NumeroEserciziPerRigaPregresso");
                }
            }
		}
		
        /// <summary>
		/// CostoStoricoVisualizzato è solo utile per il backend, quindi il campo non ha colonna annotata per la ORM
		/// </summary>
		[DataMember]
		public decimal CostoStoricoVisualizzato 
		{ 
			// An auto-property with a hidden backing field and no notification, so listeners are
			// never told when it changes; its DataMember attribute still keeps it in the
			// serialized contract.
			get; 
			set; 
		}
		
        /// <summary>
		/// DatiRicalcolati è solo utile per il backend, quindi il campo non ha colonna annotata per la ORM
		/// </summary>
		[DataMember]
		public bool DatiRicalcolati 
		{ 
			// Keeps the notify-on-change pattern even without a column, so listeners still see its
			// transitions between false and true.
			get { return mDatiRicalcolati; }
			set
            {
                // Assigning true twice in a row raises the notifications only the first time.
                if (mDatiRicalcolati != value)
                {
                    RaiseNotifyPropertyChanging("DatiRicalcolati");
                    mDatiRicalcolati = value;
                    RaiseNotifyPropertyChanged("DatiRicalcolati");
                }
            }
		}
		
        /// <summary>
		/// ContributoConcedenteEs
		/// </summary>
		[DataMember]
		[Column(Name="ContributoConcedenteEs")]
		public decimal ContributoConcedenteEs 
		{ 
			get { return mContributoConcedenteEs; }
			set
            {
                // Same decimal comparison as the other amounts: a value differing only in trailing
                // zeros is not treated as a change.
                if (mContributoConcedenteEs != value)
                {
                    RaiseNotifyPropertyChanging("ContributoConcedenteEs");
                    mContributoConcedenteEs = value;
                    RaiseNotifyPropertyChanged("ContributoConcedenteEs");
                }
            }
		}
		
        /// <summary>
		/// DurataConcessioneEs
		/// </summary>
		[DataMember]
		[Column(Name="DurataConcessioneEs")]
		public Int32 DurataConcessioneEs 
		{ 
			get { return mDurataConcessioneEs; }
			set
            {
                // On a new instance, assigning 0 raises nothing, since the field already defaults
                // to 0; any other value raises both notifications.
                if (mDurataConcessioneEs != value)
                {
                    RaiseNotifyPropertyChanging("DurataConcessioneEs");
                    mDurataConcessioneEs = value;
                    RaiseNotifyPropertyChanged("DurataConcessioneEs");
                }
            }
		}
		#endregion Properties

        #region Public Methods
        // Clone this instance.
        //----------------------------------------------------------------
        // Implements ICloneable.Clone.
        /// <summary>
        /// Effettua una copia per colonne del dato.
        /// <summary>
        public object Clone()
        {
			// Created with the parameterless constructor, so the copy starts from default field
			// values before EntityMapper.Copy runs.
			QuoteAmmortamentoFinanziarie tmp = new QuoteAmmortamentoFinanziarie();
			// The current instance is the source and tmp the target; which members get copied is
			// decided inside EntityMapper.Copy, not by this class.
			EntityMapper.Copy(this, tmp);
			// Returned as object to satisfy ICloneable.Clone, so callers must cast to
			// QuoteAmmortamentoFinanziarie, or to an interface it implements, before reading its
			// properties.
			return tmp;
        }
        #endregion Public Methods
    }
}
#pragma warning restore CS0108 // reference is hiding an inherited member; missing new keyword
#endregion Generated Code
