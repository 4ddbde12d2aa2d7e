/*
 * Holds one row of values on an AbstractTempTableItem: codes and a description, decimal amounts,
 * account and allocation codes, flags, a date and two SezioneBilancio values, with a second set of
 * Fdo-suffixed allocation fields. Each property is a data member, and its setter compares the
 * incoming value; only on a difference does it raise the inherited changing notification, store
 * the value and raise the changed notification. Many columns have names that differ from their
 * properties, while notifications always carry the property name, so column-based code and change
 * listeners use different strings.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;


namespace Pellarex.Cespiti
{
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class RigaQuoteContabilizzazione: AbstractTempTableItem
	{
		#region private
		private string mCodCespite;
		private string mDescrizione;
		private decimal mQuotaAmmortamentoOrdinario;
		private bool mAmmortamentoSospeso;
		private decimal mResiduoFiscale;
		private decimal mQuotaAmmortamentoCivilistica;
		private decimal mResiduoCivilistico;
		private string mCategoria;
		private string mContoQuotaAmmortamento;
		private string mContoFondoAmmortamento;
		/// <summary>
		/// Stored as short, so this day count cannot go above 32767 or below -32768.
		/// </summary>
		private short mNumeroGiorniEsercizio;
		private decimal mQuotaPersa;
		private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;
		private bool mGeneraMovimentoCdc;
		private bool mGeneraMovimentoCom;
		private SezioneBilancio mSezioneContabile;
		private string mModelloRiparto;
		private string mCentroDiCosto;
		private string mSottocentro;
		private string mContoAnaliticoCdc;
		private string mCommessa;
		private string mSottocommessa;
		private string mContoAnaliticoCom;
		private bool mGeneraMovimentoCdcFdo;
		private bool mGeneraMovimentoComFdo;
		private string mModelloRipartoFdo;
		private string mContoAnaliticoCdcFdo;
		private string mContoAnaliticoComFdo;
		private SezioneBilancio mSezioneContabileFdo;
		private bool mAbilitaAmmCivilistico;
		private DateTime mDataInizioVitaUtile;
		private decimal mCostoStoricoFiscale;
		private decimal mCostoStoricoCivilistico;
		#endregion
		#region Public Properties
		/// <summary>
		/// Deserialization assigns data members through these setters, so the notify methods run
		/// while an instance is being read, just as they do for ordinary assignments.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCespite")] public string CodCespite 
		{
			get { return this.mCodCespite; }
			set
			{
				if (this.mCodCespite != value)
				{
					this.RaiseNotifyPropertyChanging("CodCespite");
					this.mCodCespite = value;
					this.RaiseNotifyPropertyChanged("CodCespite");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")] public string Descrizione 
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

		/// <summary>
		/// Bound to column QuotaAmmortamento, while notifications say QuotaAmmortamentoOrdinario;
		/// renaming the property leaves the column binding unchanged, because only the Column
		/// attribute decides it.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaAmmortamento")] public decimal QuotaAmmortamentoOrdinario 
		{
			get { return this.mQuotaAmmortamentoOrdinario; }
			set
			{
				// Decimal equality compares numeric value, not scale: if 10.0 is held and 10.00 is
				// assigned, the two are equal, so 10.0 stays stored and nothing is raised.
				if (this.mQuotaAmmortamentoOrdinario != value)
				{
					this.RaiseNotifyPropertyChanging("QuotaAmmortamentoOrdinario");
					this.mQuotaAmmortamentoOrdinario = value;
					this.RaiseNotifyPropertyChanged("QuotaAmmortamentoOrdinario");
				}
			}
		}

		/// <summary>
		/// Starts as false, so assigning false to a new instance raises no notification.
		/// </summary>
		[DataMember]
		[Column(Name = "AmmortamentoSospeso")] public bool AmmortamentoSospeso 
		{
			get { return this.mAmmortamentoSospeso; }
			set
			{
				if (this.mAmmortamentoSospeso != value)
				{
					this.RaiseNotifyPropertyChanging("AmmortamentoSospeso");
					this.mAmmortamentoSospeso = value;
					this.RaiseNotifyPropertyChanged("AmmortamentoSospeso");
				}
			}
		}

		/// <summary>
		/// Column ResiduoAttuale is read into ResiduoFiscale, and notifications use the name
		/// ResiduoFiscale.
		/// </summary>
		[DataMember]
		[Column(Name = "ResiduoAttuale")] public decimal ResiduoFiscale 
		{
			get { return this.mResiduoFiscale; }
			set
			{
				if (this.mResiduoFiscale != value)
				{
					this.RaiseNotifyPropertyChanging("ResiduoFiscale");
					this.mResiduoFiscale = value;
					this.RaiseNotifyPropertyChanged("ResiduoFiscale");
				}
			}
		}

		/// <summary>
		/// Column QuotaAmmortamentoBil maps to QuotaAmmortamentoCivilistica, and below
		/// ResiduoBilAttuale maps to ResiduoCivilistico; the two names match only through these
		/// attributes.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaAmmortamentoBil")] public decimal QuotaAmmortamentoCivilistica 
		{
			get { return this.mQuotaAmmortamentoCivilistica; }
			set
			{
				if (this.mQuotaAmmortamentoCivilistica != value)
				{
					this.RaiseNotifyPropertyChanging("QuotaAmmortamentoCivilistica");
					this.mQuotaAmmortamentoCivilistica = value;
					this.RaiseNotifyPropertyChanged("QuotaAmmortamentoCivilistica");
				}
			}
		}

		[DataMember]
		[Column(Name = "ResiduoBilAttuale")] public decimal ResiduoCivilistico 
		{
			get { return this.mResiduoCivilistico; }
			set
			{
				if (this.mResiduoCivilistico != value)
				{
					this.RaiseNotifyPropertyChanging("ResiduoCivilistico");
					this.mResiduoCivilistico = value;
					this.RaiseNotifyPropertyChanged("ResiduoCivilistico");
				}
			}
		}

		/// <summary>
		/// Column CodCategoria feeds Categoria.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCategoria")] public string Categoria 
		{
			get { return this.mCategoria; }
			set
			{
				if (this.mCategoria != value)
				{
					this.RaiseNotifyPropertyChanging("Categoria");
					this.mCategoria = value;
					this.RaiseNotifyPropertyChanged("Categoria");
				}
			}
		}

		/// <summary>
		/// Column CodContoQtaAmmTo feeds ContoQuotaAmmortamento, and the next property takes
		/// CodContoFdoAmmTo into ContoFondoAmmortamento.
		/// </summary>
		[DataMember]
		[Column(Name = "CodContoQtaAmmTo")] public string ContoQuotaAmmortamento 
		{
			get { return this.mContoQuotaAmmortamento; }
			set
			{
				if (this.mContoQuotaAmmortamento != value)
				{
					this.RaiseNotifyPropertyChanging("ContoQuotaAmmortamento");
					this.mContoQuotaAmmortamento = value;
					this.RaiseNotifyPropertyChanged("ContoQuotaAmmortamento");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodContoFdoAmmTo")] public string ContoFondoAmmortamento 
		{
			get { return this.mContoFondoAmmortamento; }
			set
			{
				if (this.mContoFondoAmmortamento != value)
				{
					this.RaiseNotifyPropertyChanging("ContoFondoAmmortamento");
					this.mContoFondoAmmortamento = value;
					this.RaiseNotifyPropertyChanged("ContoFondoAmmortamento");
				}
			}
		}

		/// <summary>
		/// Column NrGGEsercizio is held as a short, so it is limited to the short range noted on
		/// the field.
		/// </summary>
		[DataMember]
		[Column(Name = "NrGGEsercizio")] public short NumeroGiorniEsercizio 
		{
			get { return this.mNumeroGiorniEsercizio; }
			set
			{
				if (this.mNumeroGiorniEsercizio != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroGiorniEsercizio");
					this.mNumeroGiorniEsercizio = value;
					this.RaiseNotifyPropertyChanged("NumeroGiorniEsercizio");
				}
			}
		}

		/// <summary>
		/// Bound to a column whose name is longer than the property name, so search by the Column
		/// attribute text, not by QuotaPersa, when tracing the stored value.
		/// </summary>
		[DataMember]
		[Column(Name = "QuotaPersaPost2003")] public decimal QuotaPersa 
		{
			get { return this.mQuotaPersa; }
			set
			{
				if (this.mQuotaPersa != value)
				{
					this.RaiseNotifyPropertyChanging("QuotaPersa");
					this.mQuotaPersa = value;
					this.RaiseNotifyPropertyChanged("QuotaPersa");
				}
			}
		}

		/// <summary>
		/// Column TipoAcquisizione is read into TipoAmmortamento of type
		/// TipoAmmortamentoFiscaleFinanziario, so the column and the property use unrelated names.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoAcquisizione")] public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento 
		{
			get { return this.mTipoAmmortamento; }
			set
			{
				if (this.mTipoAmmortamento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoAmmortamento");
					this.mTipoAmmortamento = value;
					this.RaiseNotifyPropertyChanged("TipoAmmortamento");
				}
			}
		}

		/// <summary>
		/// Columns GeneraMovCdc and GeneraMovCom map to GeneraMovimentoCdc and GeneraMovimentoCom;
		/// both flags start false.
		/// </summary>
		[DataMember]
		[Column(Name = "GeneraMovCdc")] public bool GeneraMovimentoCdc 
		{
			get { return this.mGeneraMovimentoCdc; }
			set
			{
				if (this.mGeneraMovimentoCdc != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraMovimentoCdc");
					this.mGeneraMovimentoCdc = value;
					this.RaiseNotifyPropertyChanged("GeneraMovimentoCdc");
				}
			}
		}

		[DataMember]
		[Column(Name = "GeneraMovCom")] public bool GeneraMovimentoCom 
		{
			get { return this.mGeneraMovimentoCom; }
			set
			{
				if (this.mGeneraMovimentoCom != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraMovimentoCom");
					this.mGeneraMovimentoCom = value;
					this.RaiseNotifyPropertyChanged("GeneraMovimentoCom");
				}
			}
		}

		/// <summary>
		/// SezioneContabile and SezioneContabileFdo share the type SezioneBilancio but have
		/// separate fields and columns, so setting one never changes the other.
		/// </summary>
		[DataMember]
		[Column(Name = "SezioneContabile")] public SezioneBilancio SezioneContabile 
		{
			get { return this.mSezioneContabile; }
			set
			{
				if (this.mSezioneContabile != value)
				{
					this.RaiseNotifyPropertyChanging("SezioneContabile");
					this.mSezioneContabile = value;
					this.RaiseNotifyPropertyChanged("SezioneContabile");
				}
			}
		}

		/// <summary>
		/// Column CodRiparto feeds ModelloRiparto, while CodRipartoFdo further down feeds the
		/// separate ModelloRipartoFdo.
		/// </summary>
		[DataMember]
		[Column(Name = "CodRiparto")] public string ModelloRiparto 
		{
			get { return this.mModelloRiparto; }
			set
			{
				if (this.mModelloRiparto != value)
				{
					this.RaiseNotifyPropertyChanging("ModelloRiparto");
					this.mModelloRiparto = value;
					this.RaiseNotifyPropertyChanged("ModelloRiparto");
				}
			}
		}

		/// <summary>
		/// Columns CodCDC and CodSottoCDC map to CentroDiCosto and Sottocentro; neither has an Fdo
		/// counterpart in this class.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCDC")] public string CentroDiCosto 
		{
			get { return this.mCentroDiCosto; }
			set
			{
				if (this.mCentroDiCosto != value)
				{
					this.RaiseNotifyPropertyChanging("CentroDiCosto");
					this.mCentroDiCosto = value;
					this.RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodSottoCDC")] public string Sottocentro 
		{
			get { return this.mSottocentro; }
			set
			{
				if (this.mSottocentro != value)
				{
					this.RaiseNotifyPropertyChanging("Sottocentro");
					this.mSottocentro = value;
					this.RaiseNotifyPropertyChanged("Sottocentro");
				}
			}
		}

		/// <summary>
		/// Column CodContoANACdc maps to ContoAnaliticoCdc, and CodContoANACdcFdo maps to the
		/// separate Fdo property further down.
		/// </summary>
		[DataMember]
		[Column(Name = "CodContoANACdc")] public string ContoAnaliticoCdc 
		{
			get { return this.mContoAnaliticoCdc; }
			set
			{
				if (this.mContoAnaliticoCdc != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
					this.mContoAnaliticoCdc = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
				}
			}
		}

		/// <summary>
		/// Columns CodCommessa and CodSottoCommessa map to Commessa and Sottocommessa, which also
		/// have no Fdo counterparts.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCommessa")] public string Commessa 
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

		[DataMember]
		[Column(Name = "CodSottoCommessa")] public string Sottocommessa 
		{
			get { return this.mSottocommessa; }
			set
			{
				if (this.mSottocommessa != value)
				{
					this.RaiseNotifyPropertyChanging("Sottocommessa");
					this.mSottocommessa = value;
					this.RaiseNotifyPropertyChanged("Sottocommessa");
				}
			}
		}

		/// <summary>
		/// Column CodContoANACom maps to ContoAnaliticoCom.
		/// </summary>
		[DataMember]
		[Column(Name = "CodContoANACom")] public string ContoAnaliticoCom 
		{
			get { return this.mContoAnaliticoCom; }
			set
			{
				if (this.mContoAnaliticoCom != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCom");
					this.mContoAnaliticoCom = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCom");
				}
			}
		}

		/// <summary>
		/// From here through SezioneContabileFdo, the Fdo group repeats the two flags, the
		/// allocation model, the two analytic accounts and the section, each in its own column.
		/// Filling the non-Fdo values leaves these at their defaults: false, null or the type
		/// default.
		/// </summary>
		[DataMember]
		[Column(Name = "GeneraMovCdcFdo")] public bool GeneraMovimentoCdcFdo 
		{
			get { return this.mGeneraMovimentoCdcFdo; }
			set
			{
				if (this.mGeneraMovimentoCdcFdo != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraMovimentoCdcFdo");
					this.mGeneraMovimentoCdcFdo = value;
					this.RaiseNotifyPropertyChanged("GeneraMovimentoCdcFdo");
				}
			}
		}

		[DataMember]
		[Column(Name = "GeneraMovComFdo")] public bool GeneraMovimentoComFdo 
		{
			get { return this.mGeneraMovimentoComFdo; }
			set
			{
				if (this.mGeneraMovimentoComFdo != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraMovimentoComFdo");
					this.mGeneraMovimentoComFdo = value;
					this.RaiseNotifyPropertyChanged("GeneraMovimentoComFdo");
				}
			}
		}

		/// <summary>
		/// ModelloRipartoFdo is independent of ModelloRiparto; each setter compares and notifies
		/// only for its own field.
		/// </summary>
		[DataMember]
		[Column(Name = "CodRipartoFdo")] public string ModelloRipartoFdo 
		{
			get { return this.mModelloRipartoFdo; }
			set
			{
				if (this.mModelloRipartoFdo != value)
				{
					this.RaiseNotifyPropertyChanging("ModelloRipartoFdo");
					this.mModelloRipartoFdo = value;
					this.RaiseNotifyPropertyChanged("ModelloRipartoFdo");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodContoANACdcFdo")] public string ContoAnaliticoCdcFdo 
		{
			get { return this.mContoAnaliticoCdcFdo; }
			set
			{
				if (this.mContoAnaliticoCdcFdo != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcFdo");
					this.mContoAnaliticoCdcFdo = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcFdo");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodContoANAComFdo")] public string ContoAnaliticoComFdo 
		{
			get { return this.mContoAnaliticoComFdo; }
			set
			{
				if (this.mContoAnaliticoComFdo != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoComFdo");
					this.mContoAnaliticoComFdo = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoComFdo");
				}
			}
		}

		/// <summary>
		/// Column SezioneContabileFdo has the same name as its property; notifications carry that
		/// same name.
		/// </summary>
		[DataMember]
		[Column(Name = "SezioneContabileFdo")] public SezioneBilancio SezioneContabileFdo 
		{
			get { return this.mSezioneContabileFdo; }
			set
			{
				if (this.mSezioneContabileFdo != value)
				{
					this.RaiseNotifyPropertyChanging("SezioneContabileFdo");
					this.mSezioneContabileFdo = value;
					this.RaiseNotifyPropertyChanged("SezioneContabileFdo");
				}
			}
		}

		/// <summary>
		/// The column and the property share the name AbilitaAmmCivilistico, and the flag starts
		/// false.
		/// </summary>
		[DataMember]
		[Column(Name = "AbilitaAmmCivilistico")] public bool AbilitaAmmCivilistico 
		{
			get { return this.mAbilitaAmmCivilistico; }
			set
			{
				if (this.mAbilitaAmmCivilistico != value)
				{
					this.RaiseNotifyPropertyChanging("AbilitaAmmCivilistico");
					this.mAbilitaAmmCivilistico = value;
					this.RaiseNotifyPropertyChanged("AbilitaAmmCivilistico");
				}
			}
		}

		/// <summary>
		/// Holds default(DateTime) until it is assigned. Inequality compares ticks only, so a value
		/// that differs just in Kind is neither stored nor notified.
		/// </summary>
		[DataMember]
		[Column(Name = "DataInizioVitaUtile")] public DateTime DataInizioVitaUtile 
		{
			get { return this.mDataInizioVitaUtile; }
			set
			{
				if (this.mDataInizioVitaUtile != value)
				{
					this.RaiseNotifyPropertyChanging("DataInizioVitaUtile");
					this.mDataInizioVitaUtile = value;
					this.RaiseNotifyPropertyChanged("DataInizioVitaUtile");
				}
			}
		}

		/// <summary>
		/// The historic cost amounts share their names with their columns; the decimal scale rule
		/// described above applies to them as well.
		/// </summary>
		[DataMember]
		[Column(Name = "CostoStoricoFiscale")] public decimal CostoStoricoFiscale 
		{
			get { return this.mCostoStoricoFiscale; }
			set
			{
				if (this.mCostoStoricoFiscale != value)
				{
					this.RaiseNotifyPropertyChanging("CostoStoricoFiscale");
					this.mCostoStoricoFiscale = value;
					this.RaiseNotifyPropertyChanged("CostoStoricoFiscale");
				}
			}
		}

		[DataMember]
		[Column(Name = "CostoStoricoCivilistico")] public decimal CostoStoricoCivilistico 
		{
			get { return this.mCostoStoricoCivilistico; }
			set
			{
				if (this.mCostoStoricoCivilistico != value)
				{
					this.RaiseNotifyPropertyChanging("CostoStoricoCivilistico");
					this.mCostoStoricoCivilistico = value;
					this.RaiseNotifyPropertyChanged("CostoStoricoCivilistico");
				}
			}
		}

		#endregion
		#region Constructors
		/// <summary>
		/// Leaves every field at its default: null strings, zero amounts, false flags and default
		/// dates. A DataContractSerializer creates instances without running this constructor, so
		/// setup placed here would not run on deserialization.
		/// </summary>
		public RigaQuoteContabilizzazione()
		{
		}
		#endregion
	}
}
