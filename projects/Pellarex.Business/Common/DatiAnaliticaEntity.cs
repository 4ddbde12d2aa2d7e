using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Entity contenente i dati di analitica relativi a un documento
    /// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DatiAnaliticaEntity : AbstractModalEntity
	{
		#region Private member

		/// <summary>
		/// Backing fields for the string properties below. Each setter raises PropertyChanging,
		/// assigns, then raises PropertyChanged, and does so only when the text actually differs.
		/// Null and an empty string count as different, so switching between them notifies.
		/// </summary>
		private string mLineaProdotto;
		private string mUnitaBusiness;
		/// <summary>
		/// ContoAnalitico and ContoAnaliticoCdc are held separately. Nothing in this class keeps
		/// them in step.
		/// </summary>
		private string mContoAnalitico;
		private string mCommessa;
		private string mSottoCommessa;
		/// <summary>
		/// CentroDiCosto and Sottocentro are independent fields. Clearing the centre does not clear
		/// the subcentre, and the same holds for Commessa and SottoCommessa.
		/// </summary>
		private string mCentroDiCosto;
		private string mSottocentro;
		private string mContoAnaliticoCdc;
        #endregion

        #region Properties

        /// <summary>
        /// Memorizza la linea di prodotto della griglia
        /// </summary>
        [DataMember]
        public string LineaProdotto
		{
			get
			{
				return mLineaProdotto;
			}
			set
			{
				if (mLineaProdotto != value)
				{
					RaiseNotifyPropertyChanging("LineaProdotto");
					mLineaProdotto = value;
					RaiseNotifyPropertyChanged("LineaProdotto");
				}
			}
		}

		/// <summary>
		/// Memorizza l'unità di business della griglia
		/// </summary>
		[DataMember]
		public string UnitaBusiness
		{
			get
			{
				return mUnitaBusiness;
			}
			set
			{
				if (mUnitaBusiness != value)
				{
					RaiseNotifyPropertyChanging("UnitaBusiness");
					mUnitaBusiness = value;
					RaiseNotifyPropertyChanged("UnitaBusiness");
				}
			}
		}

		/// <summary>
		/// Memorizza il conto analitico della griglia
		/// </summary>
		[DataMember]
		public string ContoAnalitico
		{
			get
			{
				return mContoAnalitico;
			}
			set
			{
				if (mContoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("ContoAnalitico");
					mContoAnalitico = value;
					RaiseNotifyPropertyChanged("ContoAnalitico");
				}
			}
		}

		/// <summary>
		/// Memorizza la commessa della griglia
		/// </summary>
		[DataMember]
		public string Commessa
		{
			get
			{
				return mCommessa;
			}
			set
			{
				if (mCommessa != value)
				{
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}

		/// <summary>
		/// Memorizza la sotto commessa della griglia
		/// </summary>
		[DataMember]
		public string SottoCommessa
		{
			get
			{
				return mSottoCommessa;
			}
			set
			{
				if (mSottoCommessa != value)
				{
					RaiseNotifyPropertyChanging("SottoCommessa");
					mSottoCommessa = value;
					RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}

		/// <summary>
		/// Memorizza il centro di costo della griglia
		/// </summary>
		[DataMember]
		public string CentroDiCosto
		{
			get
			{
				return mCentroDiCosto;
			}
			set
			{
				if (mCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("CentroDiCosto");
					mCentroDiCosto = value;
					RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		/// <summary>
		/// Follows the same compare-then-notify pattern as the properties above.
		/// </summary>
		[DataMember]
		public string Sottocentro
		{
			get
			{
				return mSottocentro;
			}
			set
			{
				if (mSottocentro != value)
				{
					RaiseNotifyPropertyChanging("Sottocentro");
					mSottocentro = value;
					RaiseNotifyPropertyChanged("Sottocentro");
				}
			}

		}

		/// <summary>
		/// The bool and TipologiaDocumento properties below are auto-properties without
		/// notifications. Bindings that depend on them are not told when they change.
		/// </summary>
		[DataMember]
		public string ContoAnaliticoCdc
		{
			get
			{
				return mContoAnaliticoCdc;
			}
			set
			{
				if (mContoAnaliticoCdc != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
					mContoAnaliticoCdc = value;
					RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
				}
			}

		}


        /// <summary>
        /// Indica se il conto contabile gestisce le scritture analitiche su cdc
        /// </summary>
        [DataMember]
        public bool AttivaDettagliAnaliticaCDC { get; set; }

        /// <summary>
        /// Indica se la linea di prodotto è gestita oppure no
        /// </summary>
        [DataMember]
        public bool GestisciLineaProdotto { get; set; }

		/// <summary>
		/// Indica se l'unità di business è gestita oppure no
		/// </summary>
		[DataMember]
        public bool GestisciUnitaBusiness { get; set; }

        /// <summary>
        /// Tipologia del documento
        /// </summary>
        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        /// <summary>
        /// Indica se bisogna gestire le date di validità 
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Indica se visualizzare la colonna contenente l'informazione della commessa
        /// </summary>
        [DataMember]
        public bool VisualizzaDatiCommesse { get; set; }

        /// <summary>
        /// Indica se visualizzare la colonna contenente l'informazione del centro di costo
        /// </summary>
        [DataMember]
        public bool VisualizzaDatiCdc { get; set; }

        #endregion

        /// <summary>
        /// Verifica la validità dell'entità
        /// </summary>
        /// <param name="messageList">messageList</param>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
