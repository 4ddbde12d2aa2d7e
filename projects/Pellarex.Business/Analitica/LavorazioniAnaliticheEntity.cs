/*
 * Holds one record keyed by CodiceLavorazione: a description, an article type, a unit, default
 * analytic account codes in plain, LavInt and Ricavo variants, a unit cost, a cost centre and
 * sub-centre, and Fluida sync data. Every property with a backing field uses the same setter:
 * changing hook, field write, changed hook, all skipped when the value is equal. Serialization
 * uses the short DataMember names LA1 to LA19 instead of the property names, and several Column
 * names also differ from the property names. Neither the constructor nor OnIsValid adds behaviour.
 */
using Pellarex.EstroAF;

using System;

namespace Pellarex.Analitica
{
	[System.Runtime.Serialization.DataContract(Namespace = "http://www.vendor.example/entity")]
	public class LavorazioniAnaliticheEntity : AbstractCardEntity
	{
		/// <summary>
		/// CodiceLavorazione has no Required attribute; in this class only Descrizione carries one.
		/// </summary>
		private string mCodiceLavorazione;

		private string mDescrizione;

		private Enum.TipoArticolo mTipologiaArticolo;

		private string mUnitaMisura;

		private string mContoAnaliticoCommesseDefault;

		private string mContoAnaliticoCdcDefault;

		private decimal mCostoUnitario;

		private string mContoAnaliticoCommesseLavIntDefault;

		private string mContoAnaliticoCdcLavIntDefault;

		private string mCentroDiCostoLavEst;

		private string mSottocentroLavEst;

        private bool mFlagFluida;

        private string mIdFluida;

        /// <summary>
        /// Enum fields start at the numeric value 0 of their enum, whether or not a named member
        /// has that value.
        /// </summary>
        private Enum.TipoAttivitaFluida mTipoAttivitaFluida;

        private string mContoAnaliticoCommesseDefaultRicavo;

        private string mContoAnaliticoCdcDefaultRicavo;

        private string mContoAnaliticoCommesseLavIntDefaultRicavo;

        private string mContoAnaliticoCdcLavIntDefaultRicavo;
		/// <summary>
		/// The empty constructor leaves every field at its default: strings null, CostoUnitario 0,
		/// flags false.
		/// </summary>
		public LavorazioniAnaliticheEntity()
		{
		}

		/// <summary>
		/// This override appends nothing to messageList, so no cross-field rule, for example one
		/// tying FlagFluida to IdFluida, is enforced here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		/// <summary>
		/// DataMember Name fixes the serialized element name, so this property travels as LA1.
		/// Renaming the property keeps the wire format, but changing Name breaks exchange with
		/// peers that expect LA1.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA1")]

		[ColumnAttribute(Name = "CodArt")]

		#region

		public string CodiceLavorazione
		{
			get
			{
				return this.mCodiceLavorazione;
			}
			set
			{
				// String != is ordinal and case-sensitive, so changing only letter case, such as
				// "ab" to "AB", still fires both hooks.
				if (this.mCodiceLavorazione != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceLavorazione");
					this.mCodiceLavorazione = value;
					this.RaiseNotifyPropertyChanged("CodiceLavorazione");
				}
			}
		}

		#endregion

		[System.Runtime.Serialization.DataMember(Name = "LA2")]
		[RequiredAttribute]
		[ColumnAttribute(Name = "Descrizione")]
		#region

		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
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
		#endregion

		[System.Runtime.Serialization.DataMember(Name = "LA3")]
		[ColumnAttribute(Name = "TipoArticolo")]
		#region

		public Enum.TipoArticolo TipologiaArticolo
		{
			get
			{
				return this.mTipologiaArticolo;
			}
			set
			{
				if (this.mTipologiaArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("TipologiaArticolo");
					this.mTipologiaArticolo = value;
					this.RaiseNotifyPropertyChanged("TipologiaArticolo");
				}
			}
		}
		#endregion

		/// <summary>
		/// The Column attribute names CodUnMisBase rather than a name matching UnitaMisura.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA4")]
		[ColumnAttribute(Name = "CodUnMisBase")]
		#region

		public string UnitaMisura
		{
			get
			{
				return this.mUnitaMisura;
			}
			set
			{
				if (this.mUnitaMisura != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisura");
					this.mUnitaMisura = value;
					this.RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}
		#endregion

		/// <summary>
		/// ContoAnaliticoCommesseDefault (LA5) and ContoAnaliticoCdcDefault (LA6) have LavInt
		/// counterparts at LA8 and LA9. All four reappear with a Ricavo suffix, in both property
		/// and Column names, at LA16 to LA19.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA5")]
		[ColumnAttribute(Name = "CodContoANAAcqComDefault")]
		#region

		public string ContoAnaliticoCommesseDefault
		{
			get
			{
				return this.mContoAnaliticoCommesseDefault;
			}
			set
			{
				if (this.mContoAnaliticoCommesseDefault != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCommesseDefault");
					this.mContoAnaliticoCommesseDefault = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCommesseDefault");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember(Name = "LA6")]
		[ColumnAttribute(Name = "CodContoANACdcAcq")]
		#region

		public string ContoAnaliticoCdcDefault
		{
			get
			{
				return this.mContoAnaliticoCdcDefault;
			}
			set
			{
				if (this.mContoAnaliticoCdcDefault != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcDefault");
					this.mContoAnaliticoCdcDefault = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcDefault");
				}
			}
		}
		#endregion

		/// <summary>
		/// The Column attribute names ImportoCosto, not CostoUnitario.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA7")]
		[ColumnAttribute(Name = "ImportoCosto")]
		#region

		public decimal CostoUnitario
		{
			get
			{
				return this.mCostoUnitario;
			}
			set
			{
				// Decimal equality ignores trailing zeros. With 1.0 stored, assigning 1.00 counts
				// as no change: the hooks stay silent and the stored value keeps its one-decimal
				// scale.
				if (this.mCostoUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("CostoUnitario");
					this.mCostoUnitario = value;
					this.RaiseNotifyPropertyChanged("CostoUnitario");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember(Name = "LA8")]
		[ColumnAttribute(Name = "CodContoANAAcqComLavIntDefault")]
		#region

		public string ContoAnaliticoCommesseLavIntDefault
		{
			get
			{
				return this.mContoAnaliticoCommesseLavIntDefault;
			}
			set
			{
				if (this.mContoAnaliticoCommesseLavIntDefault != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCommesseLavIntDefault");
					this.mContoAnaliticoCommesseLavIntDefault = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCommesseLavIntDefault");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember(Name = "LA9")]
		[ColumnAttribute(Name = "CodContoANACdcLavIntAcq")]
		#region

		public string ContoAnaliticoCdcLavIntDefault
		{
			get
			{
				return this.mContoAnaliticoCdcLavIntDefault;
			}
			set
			{
				if (this.mContoAnaliticoCdcLavIntDefault != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcLavIntDefault");
					this.mContoAnaliticoCdcLavIntDefault = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcLavIntDefault");
				}
			}
		}
		#endregion

		/// <summary>
		/// CentroDiCostoLavEst and SottocentroLavEst use the Column names CodCDCAcq and
		/// CodSottoCDCAcq.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA10")]
		[ColumnAttribute(Name = "CodCDCAcq")]
		#region

		public string CentroDiCostoLavEst
		{
			get
			{
				return this.mCentroDiCostoLavEst;
			}
			set
			{
				if (this.mCentroDiCostoLavEst != value)
				{
					this.RaiseNotifyPropertyChanging("CentroDiCostoLavEst");
					this.mCentroDiCostoLavEst = value;
					this.RaiseNotifyPropertyChanged("CentroDiCostoLavEst");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember(Name = "LA11")]
		[ColumnAttribute(Name = "CodSottoCDCAcq")]
		#region

		public string SottocentroLavEst
		{
			get
			{
				return this.mSottocentroLavEst;
			}
			set
			{
				if (this.mSottocentroLavEst != value)
				{
					this.RaiseNotifyPropertyChanging("SottocentroLavEst");
					this.mSottocentroLavEst = value;
					this.RaiseNotifyPropertyChanged("SottocentroLavEst");
				}
			}
		}
		#endregion

		/// <summary>
		/// Serialized as LA12, but it has no backing field, no Column attribute and no change
		/// hooks, so assigning it notifies nothing.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA12")]
		public bool AbilitaDataFineValidita
		{
			get;
			set;
		}

		/// <summary>
		/// FlagFluida, IdFluida and TipoAttivitaFluida sit outside any #region but follow the same
		/// setter pattern as the rest.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA13")]

		[ColumnAttribute(Name = "FlagFluida")]

		public bool FlagFluida
        {
			get
			{
				return this.mFlagFluida;
			}
			set
			{
				if (this.mFlagFluida != value)
				{
					this.RaiseNotifyPropertyChanging("FlagFluida");
					this.mFlagFluida = value;
					this.RaiseNotifyPropertyChanged("FlagFluida");
				}
			}
		}

		/// <summary>
		/// Of the three Fluida members, only IdFluida carries NoTemplate.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA14")]
		[NoTemplateAttribute]

		[ColumnAttribute(Name = "IdFluida")]

		public string IdFluida
        {
			get
			{
				return this.mIdFluida;
			}
			set
			{
				if (this.mIdFluida != value)
				{
					this.RaiseNotifyPropertyChanging("IdFluida");
					this.mIdFluida = value;
					this.RaiseNotifyPropertyChanged("IdFluida");
				}
			}
		}
        [System.Runtime.Serialization.DataMember(Name = "LA15")]

        [ColumnAttribute(Name = "TipoAttivitaFluida")]

		public Enum.TipoAttivitaFluida TipoAttivitaFluida
        {
			get
			{
                return this.mTipoAttivitaFluida;
			}
			set
			{
                if (this.mTipoAttivitaFluida != value)
				{
                    this.RaiseNotifyPropertyChanging("TipoAttivitaFluida");
                    this.mTipoAttivitaFluida = value;
                    this.RaiseNotifyPropertyChanged("TipoAttivitaFluida");
				}
			}
		}


		/// <summary>
		/// No DataMember here sets Order, so DataContractSerializer writes members alphabetically
		/// by name. On the wire LA16 follows LA15, and LA19 comes before LA2.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "LA16")]
		[ColumnAttribute(Name = "CodContoANAAcqComDefaultRicavo")]
		#region

		public string ContoAnaliticoCommesseDefaultRicavo
		{
			get
			{
				return this.mContoAnaliticoCommesseDefaultRicavo;
			}
			set
			{
				if (this.mContoAnaliticoCommesseDefaultRicavo != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCommesseDefaultRicavo");
					this.mContoAnaliticoCommesseDefaultRicavo = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCommesseDefaultRicavo");
				}
			}
		}


        #endregion

        [System.Runtime.Serialization.DataMember(Name = "LA17")]
        [ColumnAttribute(Name = "CodContoANACdcAcqRicavo")]
        #region

        public string ContoAnaliticoCdcDefaultRicavo
        {
            get
            {
                return this.mContoAnaliticoCdcDefaultRicavo;
            }
            set
            {
                // Equal strings, including null over null, skip both hooks.
                if (this.mContoAnaliticoCdcDefaultRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcDefaultRicavo");
                    this.mContoAnaliticoCdcDefaultRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcDefaultRicavo");
                }
            }
        }
        #endregion

        [System.Runtime.Serialization.DataMember(Name = "LA18")]
        [ColumnAttribute(Name = "CodContoANAAcqComLavIntDefaultRicavo")]
        #region

        public string ContoAnaliticoCommesseLavIntDefaultRicavo
        {
            get
            {
                return this.mContoAnaliticoCommesseLavIntDefaultRicavo;
            }
            set
            {
                if (this.mContoAnaliticoCommesseLavIntDefaultRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCommesseLavIntDefaultRicavo");
                    this.mContoAnaliticoCommesseLavIntDefaultRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCommesseLavIntDefaultRicavo");
                }
            }
        }
        #endregion

        /// <summary>
        /// This is the last member. Its Column name appends Ricavo to CodContoANACdcLavIntAcq, the
        /// same way LA16 to LA18 extend the Column names of LA5, LA6 and LA8.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "LA19")]
        [ColumnAttribute(Name = "CodContoANACdcLavIntAcqRicavo")]
        #region

        public string ContoAnaliticoCdcLavIntDefaultRicavo
        {
            get
            {
                return this.mContoAnaliticoCdcLavIntDefaultRicavo;
            }
            set
            {
                if (this.mContoAnaliticoCdcLavIntDefaultRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcLavIntDefaultRicavo");
                    this.mContoAnaliticoCdcLavIntDefaultRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcLavIntDefaultRicavo");
                }
            }
        }
        #endregion
    }
}
