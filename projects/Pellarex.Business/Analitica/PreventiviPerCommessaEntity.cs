/*
 * Holds a quote record for a job order as a change-notifying entity that is serialized as a data
 * contract, with column mappings on most scalar fields. The constructor sets twelve label
 * TextItems and two plain lists, while the per-category cost and revenue row collections come from
 * property initializers, so a newly built instance starts with empty, non-null collections. Every
 * column-mapped scalar setter follows one pattern: compare with the stored value, raise the
 * changing notification, assign, then raise the changed notification. Totals, differences and
 * margin percentages are stored exactly as assigned, so whoever fills them must keep them
 * consistent with one another.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
    public partial class PreventiviPerCommessaEntity : PreventivazioneEntityBase
    {
        /// <summary>
        /// Chains to the base constructor first, then sets the labels; each TextItem pairs a
        /// display caption with the same -1 second argument. DataContractSerializer runs no
        /// constructors or field initializers, so after deserialization these members hold only
        /// what the payload supplied.
        /// </summary>
        public PreventiviPerCommessaEntity() : base()
        {
            Generici = new TextItem("Generici",-1);
            Manodopera = new TextItem("Manod. Interna", -1);
            ManodoperaEsterna = new TextItem("Manod. Esterna", -1);
            Materiali = new TextItem("Mat. Acquistati", -1);
            MaterialiRilevati = new TextItem("Mat. Rilevati", -1);
            Servizi = new TextItem("Servizi", -1);
            LavInt = new TextItem("Lav. Macchina Int.", -1);
            LavEst = new TextItem("Lav. Terzista Est.", -1);
            OreManodopera = new TextItem("Ore Man. Int.", -1);
            OreManodoperaEsterna = new TextItem("Ore Man. Est.", -1);
            OreLavInt = new TextItem("Ore Lav. Mac. Int.", -1);
            OreLavEst = new TextItem("Ore Lav. Ter. Est.", -1);

            // Both lists have protected setters, so outside code can add or remove rows but cannot
            // swap the list itself; creating them here keeps callers from meeting null on a new
            // instance.
            ElencoMovimentiAnaliticiGenerati = new List<MovimentiAnaliticiGeneratiPreventivi>();
            DettaglioPianoFatturazione = new List<RigaPreventivoPianoFatturazione>();
        }

        /// <summary>
        /// Has a protected setter and is not set in the constructor, so it stays null until code in
        /// this class hierarchy or deserialization assigns it.
        /// </summary>
        [DataMember]
        public Pellarex.Common.NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        /// <summary>
        /// Serialized under the contract name TC8 rather than the property name. Renaming the
        /// property leaves the wire format unchanged, but changing the Name string breaks exchange
        /// with peers that still expect TC8.
        /// </summary>
        [DataMember(Name = "TC8")]
        public List<RigaPreventivoPianoFatturazione> DettaglioPianoFatturazione { get; protected set; }   

        /// <summary>
        /// Plain auto-properties such as this one and NumeroDocumentoModificato raise no change
        /// notifications, unlike the column-mapped properties further down, so listeners are not
        /// told when they change.
        /// </summary>
        [DataMember]
		public string NumeroDocumentoProposto { get; set; }

        [DataMember]
        public Boolean NumeroDocumentoModificato { get; set; }

        [DataMember]
        public List<MovimentiAnaliticiGeneratiPreventivi> ElencoMovimentiAnaliticiGenerati { get; protected set; }

        /// <summary>
        /// The Righe collections have public setters as well as initializers, so they start empty
        /// but a caller may replace one outright, even with null; code that reads them should not
        /// assume the instance created here is still in place.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaPreventivoSAL> RigheSAL { get; set; } = new ObservableSlave1N<RigaPreventivoSAL>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoCosto> RighePreventivoGenericoCosto { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoCosto>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoRicavo> RighePreventivoGenericoRicavo { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoRicavo>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodopera> RighePreventivoManodopera { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodopera>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaRicavo> RighePreventivoManodoperaRic { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaRicavo>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsterna> RighePreventivoManodEsterna { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsterna>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo> RighePreventivoManodEsternaRic { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiCosto> RighePreventivoMaterialiCosto { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiCosto>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRicavo> RighePreventivoMaterialiRicavo { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRicavo>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto> RighePreventivoMatRilevCosto { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo> RighePreventivoMatRilevRicavo { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneCosto> RighePreventivoLavIntCosto { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneCosto>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneRicavo> RighePreventivoLavIntRicavo { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneRicavo>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneCosto> RighePreventivoLavEstCosto { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneCosto>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo> RighePreventivoLavEstRicavo { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziCosto> RighePreventivoServiziCosto { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziCosto>();

        [DataMember]
        public ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziRicavo> RighePreventivoServiziRicavo { get; set; } = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziRicavo>();

        /// <summary>
        /// Computed constant with no setter and no DataMember, so it is never serialized and
        /// reports PreventivoCommessa whatever state the entity is in.
        /// </summary>
        public TipologiaDocumento TipoDocumentoNavigazione
        {
            get { return TipologiaDocumento.PreventivoCommessa; }
        }

        [DataMember]
        public Boolean AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// SottoCommessaDefault and DescrizioneContoAnaliticoDefault are serialized strings with no
        /// Column attribute and no notification; they start null.
        /// </summary>
        [DataMember]
        public string SottoCommessaDefault { get; set; }     

        [DataMember]
        public string DescrizioneContoAnaliticoDefault { get; set; }     

		/// <summary>
		/// Each column-mapped property below repeats this pattern. The equality check makes
		/// repeated assignments of the same value silent, and the changing event fires before the
		/// field is written so listeners can still read the old value. Example: setting
		/// IdPreventivo to 7 twice in a row raises one changing/changed pair, not two.
		/// </summary>
		private int mIdPreventivo;
        [DataMember]
        [NoTemplate]
        [Column(Name = "IdPreventivo")]
		public int IdPreventivo
		{
			get { return mIdPreventivo; }
			set
			{
				if(mIdPreventivo != value)
				{
					RaiseNotifyPropertyChanging("IdPreventivo");
					mIdPreventivo = value;
					RaiseNotifyPropertyChanged("IdPreventivo");
				}
			}
		}
		/// <summary>
		/// DateTime equality compares ticks only and ignores Kind, so assigning the same instant
		/// with a different Kind raises no events and keeps the old Kind.
		/// </summary>
		private DateTime mDataPrevistaConsegna;
        [DataMember]
        [Column(Name = "DataPrevistaConsegna")]
		public DateTime DataPrevistaConsegna
		{
			get { return mDataPrevistaConsegna; }
			set
			{
				if(mDataPrevistaConsegna != value)
				{
					RaiseNotifyPropertyChanging("DataPrevistaConsegna");
					mDataPrevistaConsegna = value;
					RaiseNotifyPropertyChanged("DataPrevistaConsegna");
				}
			}
		}
		/// <summary>
		/// Strings compare by value here, but null and an empty string differ, so assigning an
		/// empty string over null raises both events.
		/// </summary>
		private string mClassePreventivo;
        [DataMember]
		[Required]
        [Column(Name = "CodClasse")]
		public string ClassePreventivo
		{
			get { return mClassePreventivo; }
			set
			{
				if(mClassePreventivo != value)
				{
					RaiseNotifyPropertyChanging("ClassePreventivo");
					mClassePreventivo = value;
					RaiseNotifyPropertyChanged("ClassePreventivo");
				}
			}
		}
		private string mNumeroPreventivo;
        [NoTemplate]
        [DataMember]
		[Required]
        [Column(Name = "NumeroPreventivo")]
		public string NumeroPreventivo
		{
			get { return mNumeroPreventivo; }
			set
			{
				if(mNumeroPreventivo != value)
				{
					RaiseNotifyPropertyChanging("NumeroPreventivo");
					mNumeroPreventivo = value;
					RaiseNotifyPropertyChanged("NumeroPreventivo");
				}
			}
		}
		/// <summary>
		/// Until it is assigned, the field holds the enum's zero value, and setting that same zero
		/// value raises nothing.
		/// </summary>
		private TipoAnagrafica mTipoAnagrafica;
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
		public TipoAnagrafica TipoAnagrafica
		{
			get { return mTipoAnagrafica; }
			set
			{
				if(mTipoAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("TipoAnagrafica");
					mTipoAnagrafica = value;
					RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}
		private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if(mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		/// <summary>
		/// The property name and the column name (CodPagamento) differ, so searching for the column
		/// name will not find this property by its name.
		/// </summary>
		private string mCondizionePagamento;
        [DataMember]
        [Column(Name = "CodPagamento")]
		public string CondizionePagamento
		{
			get { return mCondizionePagamento; }
			set
			{
				if(mCondizionePagamento != value)
				{
					RaiseNotifyPropertyChanging("CondizionePagamento");
					mCondizionePagamento = value;
					RaiseNotifyPropertyChanged("CondizionePagamento");
				}
			}
		}
		private string mCommessa;
        [DataMember]
        [Column(Name = "CodCommessa")]
		public string Commessa
		{
			get { return mCommessa; }
			set
			{
				if(mCommessa != value)
				{
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}
		/// <summary>
		/// Enum values compare by their underlying number, so only an assignment to a different
		/// member raises the notifications.
		/// </summary>
		private StatoAvanzamentoPreventivo mStatoAvanzamento;
        [NoTemplate]
        [DataMember]
        [Column(Name = "StatoAvanzamento")]
		public StatoAvanzamentoPreventivo StatoAvanzamento
		{
			get { return mStatoAvanzamento; }
			set
			{
				if(mStatoAvanzamento != value)
				{
					RaiseNotifyPropertyChanging("StatoAvanzamento");
					mStatoAvanzamento = value;
					RaiseNotifyPropertyChanged("StatoAvanzamento");
				}
			}
		}
		private string mNote;
        [DataMember]
        [Column(Name = "Note")]
		public string Note
		{
			get { return mNote; }
			set
			{
				if(mNote != value)
				{
					RaiseNotifyPropertyChanging("Note");
					mNote = value;
					RaiseNotifyPropertyChanged("Note");
				}
			}
		}
		/// <summary>
		/// The backing field is named differently from the property, but the notifications pass the
		/// property name CodIvaDefault, which is the name listeners match on; that string must
		/// follow any rename of the property.
		/// </summary>
		private string mCodIva;
        [DataMember]
        [Column(Name = "CodIvaDefault")]
		public string CodIvaDefault
		{
			get { return mCodIva; }
			set
			{
				if(mCodIva != value)
				{
					RaiseNotifyPropertyChanging("CodIvaDefault");
					mCodIva = value;
					RaiseNotifyPropertyChanged("CodIvaDefault");
				}
			}
		}
		/// <summary>
		/// Decimal equality ignores scale: 22.0m and 22.00m compare equal, so assigning one over
		/// the other raises nothing and the stored scale stays as it was.
		/// </summary>
		private decimal mAliquotaIvaDefault;
        [DataMember]
        [Column(Name = "AliquotaIvaDefault")]
		public decimal AliquotaIvaDefault
		{
			get { return mAliquotaIvaDefault; }
			set
			{
				if(mAliquotaIvaDefault != value)
				{
					RaiseNotifyPropertyChanging("AliquotaIvaDefault");
					mAliquotaIvaDefault = value;
					RaiseNotifyPropertyChanged("AliquotaIvaDefault");
				}
			}
		}
		private string mProprietaOrdineFatturazioneNonIvato;
        [DataMember]
        [Column(Name = "ProprietaOrdineFatturazioneNonIvato")]
		public string ProprietaOrdineFatturazioneNonIvato
		{
			get { return mProprietaOrdineFatturazioneNonIvato; }
			set
			{
				if(mProprietaOrdineFatturazioneNonIvato != value)
				{
					RaiseNotifyPropertyChanging("ProprietaOrdineFatturazioneNonIvato");
					mProprietaOrdineFatturazioneNonIvato = value;
					RaiseNotifyPropertyChanged("ProprietaOrdineFatturazioneNonIvato");
				}
			}
		}
		private bool mPreventivoIvato;
        [DataMember]
        [Column(Name = "PreventivoIvato")]
		public bool PreventivoIvato
		{
			get { return mPreventivoIvato; }
			set
			{
				if(mPreventivoIvato != value)
				{
					RaiseNotifyPropertyChanging("PreventivoIvato");
					mPreventivoIvato = value;
					RaiseNotifyPropertyChanged("PreventivoIvato");
				}
			}
		}
		/// <summary>
		/// Imposta and TotalePreventivo are independent stored values; setting one neither
		/// recomputes nor notifies for the other or for PreventivoIvato.
		/// </summary>
		private decimal mImposta;
        [DataMember]
        [Column(Name = "Imposta")]
		public decimal Imposta
		{
			get { return mImposta; }
			set
			{
				if(mImposta != value)
				{
					RaiseNotifyPropertyChanging("Imposta");
					mImposta = value;
					RaiseNotifyPropertyChanged("Imposta");
				}
			}
		}
		private decimal mTotalePreventivo;
        [DataMember]
        [Column(Name = "TotalePreventivo")]
		public decimal TotalePreventivo
		{
			get { return mTotalePreventivo; }
			set
			{
				if(mTotalePreventivo != value)
				{
					RaiseNotifyPropertyChanging("TotalePreventivo");
					mTotalePreventivo = value;
					RaiseNotifyPropertyChanged("TotalePreventivo");
				}
			}
		}
		private int mIdDichiarazione;
        [DataMember]
        [Column(Name = "IdDichiarazione")]
		public int IdDichiarazione
		{
			get { return mIdDichiarazione; }
			set
			{
				if(mIdDichiarazione != value)
				{
					RaiseNotifyPropertyChanging("IdDichiarazione");
					mIdDichiarazione = value;
					RaiseNotifyPropertyChanged("IdDichiarazione");
				}
			}
		}
		/// <summary>
		/// From here on the totals carry DataMember but no Column attribute, unlike the properties
		/// above. They are stored as given: setting TotCosto or TotRicavo leaves Differenza and
		/// PercentualeMargine untouched.
		/// </summary>
		private decimal mTotCosto;
        [DataMember]
        public decimal TotCosto
		{
			get { return mTotCosto; }
			set
			{
				if(mTotCosto != value)
				{
					RaiseNotifyPropertyChanging("TotCosto");
					mTotCosto = value;
					RaiseNotifyPropertyChanged("TotCosto");
				}
			}
		}
		private decimal mTotRicavo;
        [DataMember]
        public decimal TotRicavo
		{
			get { return mTotRicavo; }
			set
			{
				if(mTotRicavo != value)
				{
					RaiseNotifyPropertyChanging("TotRicavo");
					mTotRicavo = value;
					RaiseNotifyPropertyChanged("TotRicavo");
				}
			}
		}
		/// <summary>
		/// Nothing here ties this value to TotRicavo and TotCosto. For example, after TotCosto is
		/// set to 80 and TotRicavo to 100, Differenza keeps whatever was last assigned to it until
		/// it is set explicitly.
		/// </summary>
		private decimal mDifferenza;
        [DataMember]
        public decimal Differenza
		{
			get { return mDifferenza; }
			set
			{
				if(mDifferenza != value)
				{
					RaiseNotifyPropertyChanging("Differenza");
					mDifferenza = value;
					RaiseNotifyPropertyChanged("Differenza");
				}
			}
		}
		/// <summary>
		/// A plain decimal with no range check, so any value is accepted, including negative ones
		/// or values above 100.
		/// </summary>
		private decimal mPercentualeMargine;
        [DataMember]
        public decimal PercentualeMargine
		{
			get { return mPercentualeMargine; }
			set
			{
				if(mPercentualeMargine != value)
				{
					RaiseNotifyPropertyChanging("PercentualeMargine");
					mPercentualeMargine = value;
					RaiseNotifyPropertyChanged("PercentualeMargine");
				}
			}
		}

		/// <summary>
		/// The generic, internal labour, external labour, materials and detected materials
		/// categories each repeat the same group of cost total, revenue total, difference and
		/// margin percentage, and each property notifies only for itself.
		/// </summary>
		private decimal mTotGenericoCosto;
        [DataMember]
        public decimal TotGenericoCosto
		{
			get { return mTotGenericoCosto; }
			set
			{
				if(mTotGenericoCosto != value)
				{
					RaiseNotifyPropertyChanging("TotGenericoCosto");
					mTotGenericoCosto = value;
					RaiseNotifyPropertyChanged("TotGenericoCosto");
				}
			}
		}
		private decimal mTotGenericoRicavo;
        [DataMember]
        public decimal TotGenericoRicavo
		{
			get { return mTotGenericoRicavo; }
			set
			{
				if(mTotGenericoRicavo != value)
				{
					RaiseNotifyPropertyChanging("TotGenericoRicavo");
					mTotGenericoRicavo = value;
					RaiseNotifyPropertyChanged("TotGenericoRicavo");
				}
			}
		}
		private decimal mDifferenzaGenerico;
        [DataMember]
        public decimal DifferenzaGenerico
		{
			get { return mDifferenzaGenerico; }
			set
			{
				if(mDifferenzaGenerico != value)
				{
					RaiseNotifyPropertyChanging("DifferenzaGenerico");
					mDifferenzaGenerico = value;
					RaiseNotifyPropertyChanged("DifferenzaGenerico");
				}
			}
		}
		private decimal mPercentualeMargineGenerico;
        [DataMember]
        public decimal PercentualeMargineGenerico
		{
			get { return mPercentualeMargineGenerico; }
			set
			{
				if(mPercentualeMargineGenerico != value)
				{
					RaiseNotifyPropertyChanging("PercentualeMargineGenerico");
					mPercentualeMargineGenerico = value;
					RaiseNotifyPropertyChanged("PercentualeMargineGenerico");
				}
			}
		}

		private decimal mTotManodoperaCosto;
        [DataMember]
        public decimal TotManodoperaCosto
		{
			get { return mTotManodoperaCosto; }
			set
			{
				if(mTotManodoperaCosto != value)
				{
					RaiseNotifyPropertyChanging("TotManodoperaCosto");
					mTotManodoperaCosto = value;
					RaiseNotifyPropertyChanged("TotManodoperaCosto");
				}
			}
		}
		/// <summary>
		/// The revenue total is stored separately from the cost total; setting it raises
		/// notifications only under its own name.
		/// </summary>
		private decimal mTotManodoperaRicavo;
        [DataMember]
        public decimal TotManodoperaRicavo
		{
			get { return mTotManodoperaRicavo; }
			set
			{
				if(mTotManodoperaRicavo != value)
				{
					RaiseNotifyPropertyChanging("TotManodoperaRicavo");
					mTotManodoperaRicavo = value;
					RaiseNotifyPropertyChanged("TotManodoperaRicavo");
				}
			}
		}
		/// <summary>
		/// External labour keeps its own cost, revenue, difference and margin values, apart from
		/// the internal ones; changing one set raises nothing for the other.
		/// </summary>
		private decimal mTotManodoperaEsternaCosto;
        [DataMember]
        public decimal TotManodoperaEsternaCosto
		{
			get { return mTotManodoperaEsternaCosto; }
			set
			{
				if(mTotManodoperaEsternaCosto != value)
				{
					RaiseNotifyPropertyChanging("TotManodoperaEsternaCosto");
					mTotManodoperaEsternaCosto = value;
					RaiseNotifyPropertyChanged("TotManodoperaEsternaCosto");
				}
			}
		}
		private decimal mTotManodoperaEsternaRicavo;
        [DataMember]
        public decimal TotManodoperaEsternaRicavo
		{
			get { return mTotManodoperaEsternaRicavo; }
			set
			{
				if(mTotManodoperaEsternaRicavo != value)
				{
					RaiseNotifyPropertyChanging("TotManodoperaEsternaRicavo");
					mTotManodoperaEsternaRicavo = value;
					RaiseNotifyPropertyChanged("TotManodoperaEsternaRicavo");
				}
			}
		}
		/// <summary>
		/// DifferenzaManodopera and DifferenzaManodoperaEsterna are stored separately, and this
		/// code does not derive either one from the cost and revenue totals.
		/// </summary>
		private decimal mDifferenzaManodopera;
        [DataMember]
        public decimal DifferenzaManodopera
		{
			get { return mDifferenzaManodopera; }
			set
			{
				if(mDifferenzaManodopera != value)
				{
					RaiseNotifyPropertyChanging("DifferenzaManodopera");
					mDifferenzaManodopera = value;
					RaiseNotifyPropertyChanged("DifferenzaManodopera");
				}
			}
		}
		private decimal mDifferenzaManodoperaEsterna;
        [DataMember]
        public decimal DifferenzaManodoperaEsterna
		{
			get { return mDifferenzaManodoperaEsterna; }
			set
			{
				if(mDifferenzaManodoperaEsterna != value)
				{
					RaiseNotifyPropertyChanging("DifferenzaManodoperaEsterna");
					mDifferenzaManodoperaEsterna = value;
					RaiseNotifyPropertyChanged("DifferenzaManodoperaEsterna");
				}
			}
		}
		private decimal mPercentualeMargineManodopera;
        [DataMember]
        public decimal PercentualeMargineManodopera
		{
			get { return mPercentualeMargineManodopera; }
			set
			{
				if(mPercentualeMargineManodopera != value)
				{
					RaiseNotifyPropertyChanging("PercentualeMargineManodopera");
					mPercentualeMargineManodopera = value;
					RaiseNotifyPropertyChanged("PercentualeMargineManodopera");
				}
			}
		}
		private decimal mPercentualeMargineManodoperaEsterna;
        [DataMember]
        public decimal PercentualeMargineManodoperaEsterna
		{
			get { return mPercentualeMargineManodoperaEsterna; }
			set
			{
				if(mPercentualeMargineManodoperaEsterna != value)
				{
					RaiseNotifyPropertyChanging("PercentualeMargineManodoperaEsterna");
					mPercentualeMargineManodoperaEsterna = value;
					RaiseNotifyPropertyChanged("PercentualeMargineManodoperaEsterna");
				}
			}
		}


		/// <summary>
		/// Materials and detected materials are separate groups with their own totals, so a change
		/// in one group leaves the other untouched.
		/// </summary>
		private decimal mTotMaterialiCosto;
        [DataMember]
        public decimal TotMaterialiCosto
		{
			get { return mTotMaterialiCosto; }
			set
			{
				if(mTotMaterialiCosto != value)
				{
					RaiseNotifyPropertyChanging("TotMaterialiCosto");
					mTotMaterialiCosto = value;
					RaiseNotifyPropertyChanged("TotMaterialiCosto");
				}
			}
		}
		private decimal mTotMaterialiRicavo;
        [DataMember]
        public decimal TotMaterialiRicavo
		{
			get { return mTotMaterialiRicavo; }
			set
			{
				if(mTotMaterialiRicavo != value)
				{
					RaiseNotifyPropertyChanging("TotMaterialiRicavo");
					mTotMaterialiRicavo = value;
					RaiseNotifyPropertyChanged("TotMaterialiRicavo");
				}
			}
		}
		private decimal mDifferenzaMateriali;
        [DataMember]
        public decimal DifferenzaMateriali
		{
			get { return mDifferenzaMateriali; }
			set
			{
				if(mDifferenzaMateriali != value)
				{
					RaiseNotifyPropertyChanging("DifferenzaMateriali");
					mDifferenzaMateriali = value;
					RaiseNotifyPropertyChanged("DifferenzaMateriali");
				}
			}
		}
		private decimal mPercentualeMargineMateriali;
        [DataMember]
        public decimal PercentualeMargineMateriali
		{
			get { return mPercentualeMargineMateriali; }
			set
			{
				if(mPercentualeMargineMateriali != value)
				{
					RaiseNotifyPropertyChanging("PercentualeMargineMateriali");
					mPercentualeMargineMateriali = value;
					RaiseNotifyPropertyChanged("PercentualeMargineMateriali");
				}
			}
		}

		/// <summary>
		/// The same stored-as-given rule applies here: TotMaterialiRilevatiCosto and
		/// TotMaterialiRilevatiRicavo do not update DifferenzaMaterialiRilevati.
		/// </summary>
		private decimal mTotMaterialiRilevatiCosto;
        [DataMember]
        public decimal TotMaterialiRilevatiCosto
		{
			get { return mTotMaterialiRilevatiCosto; }
			set
			{
				if(mTotMaterialiRilevatiCosto != value)
				{
					RaiseNotifyPropertyChanging("TotMaterialiRilevatiCosto");
					mTotMaterialiRilevatiCosto = value;
					RaiseNotifyPropertyChanged("TotMaterialiRilevatiCosto");
				}
			}
		}
		private decimal mTotMaterialiRilevatiRicavo;
        [DataMember]
        public decimal TotMaterialiRilevatiRicavo
		{
			get { return mTotMaterialiRilevatiRicavo; }
			set
			{
				if(mTotMaterialiRilevatiRicavo != value)
				{
					RaiseNotifyPropertyChanging("TotMaterialiRilevatiRicavo");
					mTotMaterialiRilevatiRicavo = value;
					RaiseNotifyPropertyChanged("TotMaterialiRilevatiRicavo");
				}
			}
		}
		private decimal mDifferenzaMaterialiRilevati;
        [DataMember]
        public decimal DifferenzaMaterialiRilevati
		{
			get { return mDifferenzaMaterialiRilevati; }
			set
			{
				if(mDifferenzaMaterialiRilevati != value)
				{
					RaiseNotifyPropertyChanging("DifferenzaMaterialiRilevati");
					mDifferenzaMaterialiRilevati = value;
					RaiseNotifyPropertyChanged("DifferenzaMaterialiRilevati");
				}
			}
		}
		private decimal mPercentualeMargineMaterialiRilevati;

		private decimal mTotServiziCosto;
		private decimal mTotServiziRicavo;
		private decimal mDifferenzaServizi;
		private decimal mPercentualeMargineServizi;

		private decimal mTotLavIntCosto;
		private decimal mTotLavIntRicavo;
		private decimal mDifferenzaLavInt;
		private decimal mPercentualeMargineLavInt;

		private decimal mTotLavEstCosto;
		private decimal mTotLavEstRicavo;
		private decimal mDifferenzaLavEst;
		private decimal mPercentualeMargineLavEst;

        /// <summary>
        /// Hour totals and their differences are int fields, so they hold whole numbers only, while
        /// the matching margin percentages are decimal.
        /// </summary>
        private int mTotOreManodoperaCosto;
        private int mTotOreManodoperaRicavo;
        private int mDifferenzaOreManodopera;

        string mDifferenzaOreManodoperaBinding;

        decimal mPercentualeMargineOreManodopera;

        private int mTotOreManodoperaEsternaCosto;
        private int mTotOreManodoperaEsternaRicavo;
        private int mDifferenzaOreManodoperaEsterna;
        string mDifferenzaOreManodoperaEsternaBinding;
        decimal mPercentualeMargineOreManodoperaEsterna;
        private int mTotOreLavIntCosto;
        private int mTotOreLavIntRicavo;
        private int mDifferenzaOreLavInt;
        string mDifferenzaOreLavIntBinding;
        decimal mPercentualeMargineOreLavInt;

        private int mTotOreLavEstCosto;
        private int mTotOreLavEstRicavo;
        private int mDifferenzaOreLavEst;
        string mDifferenzaOreLavEstBinding;
        decimal mPercentualeMargineOreLavEst;

    }
}
