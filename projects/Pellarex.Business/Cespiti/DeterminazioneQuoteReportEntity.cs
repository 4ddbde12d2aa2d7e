/*
 * Holds the inputs for the depreciation-quota report and picks which of two report sources to use.
 * The fields cover the fiscal year, the calculation type, two print flags, two table names, a pair
 * of asset codes, an acquisition date range, the depreciation type, the asset type, a maximum
 * historical cost, category, class and subclass filters, and an acquisition year. Every setter
 * writes its field between changing and changed notifications and does nothing when the value is
 * unchanged. FetchReportSource reads TipoCalcolo to set ReportSources.SelectedItem, so the
 * calculation type alone decides between the balance-sheet and fiscal-year layouts.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DeterminazioneQuoteReportEntity : InvioMailBaseReportEntity
    {
        #region Data Member

        /// <summary>
        /// The fiscal year starts at 0, not short.MinValue as in
        /// ConfrontoValoriCivilisticiFiscaliReportEntity.
        /// </summary>
        private short mCodEsercizio = 0;

		/// <summary>
		/// Starts as Esercizio, so until TipoCalcolo is changed FetchReportSource selects
		/// DetQuoteAmmEsercizio.
		/// </summary>
		private TipoQuoteCespiti mTipoCalcolo = TipoQuoteCespiti.Esercizio;
        private bool mStampaCespitiEsauriti = false;
        private bool mStampaDescrizioni = false;

		/// <summary>
		/// Both table names start as empty strings and, being DataMember properties, travel with
		/// the serialized entity.
		/// </summary>
		private string mTabellaQuoteCespitiTableName = string.Empty;
		private string mTabellaCespitiEsauritiTableName = string.Empty;

		private string mDalCodiceCespite = string.Empty;
		private string mAlCodiceCespite = string.Empty;

		/// <summary>
		/// Both ends of the acquisition date range start at 1 January 1900, so an untouched range
		/// has equal ends.
		/// </summary>
		private DateTime mDataAcquisizioneDa = new DateTime(1900, 1, 1);
		private DateTime mDataAcquisizioneA = new DateTime(1900, 1, 1);

		/// <summary>
		/// Defaults are Civilistico for the depreciation type and Tutti for the asset type.
		/// </summary>
		private TipoAmmortamento mTipoAmmtoSelezionato = TipoAmmortamento.Civilistico;
		private TipologiaCespite mTipoCespite = TipologiaCespite.Tutti;

		/// <summary>
		/// Starts at 0. Decimal != compares numerically, so assigning 0.00m over 0 is not a change
		/// and raises nothing.
		/// </summary>
		private decimal mMaxCostoStorico = 0;

		/// <summary>
		/// Category, class and subclass carry only DataMember here, with no DataParameter
		/// attribute, unlike the same-named filters in the other report entities.
		/// </summary>
		private string mCategoria = string.Empty;
        private string mClasseCespite = string.Empty;
        private string mSottoClasseCespite = string.Empty;
        

		/// <summary>
		/// An int year that starts at 0, separate from the DateTime acquisition range above.
		/// </summary>
		private int mAnnoAcquisizione = 0;
        #endregion


        #region Property
        [DataMember]
        public short CodEsercizio
        {
            get
            {
                return mCodEsercizio;
            }
            set
            {
                if (mCodEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("CodEsercizio");
                    mCodEsercizio = value;
                    RaiseNotifyPropertyChanged("CodEsercizio");
                }
            }
        }

        /// <summary>
        /// The only property FetchReportSource reads; changing it changes which report source gets
        /// selected.
        /// </summary>
        [DataMember]
		public TipoQuoteCespiti TipoCalcolo
        {
            get
            {
                return mTipoCalcolo;
            }
            set
            {
                if (mTipoCalcolo != value)
                {
                    RaiseNotifyPropertyChanging("TipoCalcolo");
                    mTipoCalcolo = value;
                    RaiseNotifyPropertyChanged("TipoCalcolo");
                }
            }
        }

        /// <summary>
        /// Plain flags that start false; nothing shown here reads them.
        /// </summary>
        [DataMember]
        public bool StampaCespitiEsauriti
        {
            get
            {
                return mStampaCespitiEsauriti;
            }
            set
            {
                if (mStampaCespitiEsauriti != value)
                {
                    RaiseNotifyPropertyChanging("StampaCespitiEsauriti");
                    mStampaCespitiEsauriti = value;
                    RaiseNotifyPropertyChanged("StampaCespitiEsauriti");
                }
            }
        }

        [DataMember]
        public bool StampaDescrizioni
        {
            get
            {
                return mStampaDescrizioni;
            }
            set
            {
                if (mStampaDescrizioni != value)
                {
                    RaiseNotifyPropertyChanging("StampaDescrizioni");
                    mStampaDescrizioni = value;
                    RaiseNotifyPropertyChanged("StampaDescrizioni");
                }
            }
        }

		[DataMember]
		public string TabellaQuoteCespitiTableName
		{
			get
			{
				return mTabellaQuoteCespitiTableName;
			}
			set
			{
				if (mTabellaQuoteCespitiTableName != value)
				{
					RaiseNotifyPropertyChanging("TabellaQuoteCespitiTableName");
					mTabellaQuoteCespitiTableName = value;
					RaiseNotifyPropertyChanged("TabellaQuoteCespitiTableName");
				}
			}
		}

		[DataMember]
		public string TabellaCespitiEsauritiTableName
		{
			get
			{
				return mTabellaCespitiEsauritiTableName;
			}
			set
			{
				if (mTabellaCespitiEsauritiTableName != value)
				{
					RaiseNotifyPropertyChanging("TabellaCespitiEsauritiTableName");
					mTabellaCespitiEsauritiTableName = value;
					RaiseNotifyPropertyChanged("TabellaCespitiEsauritiTableName");
				}
			}
		}

		/// <summary>
		/// The asset-code pair follows the sibling pattern: source CodiceCespite, at most 50
		/// characters.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		[MapInputProperty(SourcePropertyName = "CodiceCespite")]
		public string DalCodiceCespite
		{
			get
			{
				return mDalCodiceCespite;
			}
			set
			{
				if (mDalCodiceCespite != value)
				{
					RaiseNotifyPropertyChanging("DalCodiceCespite");
					mDalCodiceCespite = value;
					RaiseNotifyPropertyChanged("DalCodiceCespite");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		[MapInputProperty(SourcePropertyName = "CodiceCespite")]
		public string AlCodiceCespite
		{
			get
			{
				return mAlCodiceCespite;
			}
			set
			{
				if (mAlCodiceCespite != value)
				{
					RaiseNotifyPropertyChanging("AlCodiceCespite");
					mAlCodiceCespite = value;
					RaiseNotifyPropertyChanged("AlCodiceCespite");
				}
			}
		}

		/// <summary>
		/// The date properties map from source properties with their own names, DataAcquisizioneDa
		/// and DataAcquisizioneA.
		/// </summary>
		[DataMember]
		[MapInputProperty(SourcePropertyName = "DataAcquisizioneDa")]
		public DateTime DataAcquisizioneDa
		{
			get
			{
				return mDataAcquisizioneDa;
			}
			set
			{
				// DateTime != compares the full value, time of day included, so a date that
				// differs only in its time still counts as a change.
				if (mDataAcquisizioneDa != value)
				{
					RaiseNotifyPropertyChanging("DataAcquisizioneDa");
					mDataAcquisizioneDa = value;
					RaiseNotifyPropertyChanged("DataAcquisizioneDa");
				}
			}
		}

		[DataMember]
		[MapInputProperty(SourcePropertyName = "DataAcquisizioneA")]
		public DateTime DataAcquisizioneA
		{
			get
			{
				return mDataAcquisizioneA;
			}
			set
			{
				if (mDataAcquisizioneA != value)
				{
					RaiseNotifyPropertyChanging("DataAcquisizioneA");
					mDataAcquisizioneA = value;
					RaiseNotifyPropertyChanged("DataAcquisizioneA");
				}
			}
		}

		[DataMember]
		public TipoAmmortamento TipoAmmtoSelezionato
		{
			get
			{
				return mTipoAmmtoSelezionato;
			}
			set
			{
				if (mTipoAmmtoSelezionato != value)
				{
					RaiseNotifyPropertyChanging("TipoAmmtoSelezionato");
					mTipoAmmtoSelezionato = value;
					RaiseNotifyPropertyChanged("TipoAmmtoSelezionato");
				}
			}
		}

		[DataMember]
		public TipologiaCespite TipoCespite
		{
			get
			{
				return mTipoCespite;
			}
			set
			{
				if (mTipoCespite != value)
				{
					RaiseNotifyPropertyChanging("TipoCespite");
					mTipoCespite = value;
					RaiseNotifyPropertyChanged("TipoCespite");
				}
			}
		}

		[DataMember]
		public decimal MaxCostoStorico
		{
			get
			{
				return mMaxCostoStorico;
			}
			set
			{
				if (mMaxCostoStorico != value)
				{
					RaiseNotifyPropertyChanging("MaxCostoStorico");
					mMaxCostoStorico = value;
					RaiseNotifyPropertyChanged("MaxCostoStorico");
				}
			}
		}

		[DataMember]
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

		[DataMember]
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
		public int AnnoAcquisizione
		{
			get
			{
				return mAnnoAcquisizione;
			}
			set
			{
				if (mAnnoAcquisizione != value)
				{
					RaiseNotifyPropertyChanging("AnnoAcquisizione");
					mAnnoAcquisizione = value;
					RaiseNotifyPropertyChanged("AnnoAcquisizione");
				}
			}
		}

		#endregion

		/// <summary>
		/// Adds no validation messages, so an inverted date range or a zero fiscal year raises
		/// nothing here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
        }

		/// <summary>
		/// Selects the report layout from TipoCalcolo. For example, with TipoCalcolo set to
		/// Bilancio, SelectedItem becomes ReportSources["DetQuoteAmmBilancio"]; with the default
		/// Esercizio it becomes ReportSources["DetQuoteAmmEsercizio"].
		/// </summary>
		protected override void FetchReportSource(string propertyName)
		{
			// Only Bilancio takes the first branch; every other TipoQuoteCespiti member falls
			// through to the Esercizio source.
			if(TipoCalcolo == TipoQuoteCespiti.Bilancio)
				this.ReportSources.SelectedItem = this.ReportSources["DetQuoteAmmBilancio"];
			else
				this.ReportSources.SelectedItem = this.ReportSources["DetQuoteAmmEsercizio"];
		}
	}
}
