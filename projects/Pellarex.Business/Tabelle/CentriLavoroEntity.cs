/*
 * Defines a serializable entity of text codes, a description and flags, each kept in a private
 * field behind a property that carries a short data-contract name and a column name. Every
 * property except AbilitaDataFineValidita uses the same setter. It compares the incoming value
 * with the stored one and, only if they differ, raises the base class's changing notification,
 * stores the value, then raises the changed notification. The class checks nothing itself, because
 * its OnIsValid override is empty.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	/// <summary>
	/// The serialized names are the short CL-numbered strings in each DataMember, not the property
	/// names. Renaming a property keeps the serialized form, but changing a Name or this namespace
	/// changes the contract that peers must match.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CentriLavoroEntity : AbstractCardEntity
	{
		/// <summary>
		/// A new entity starts with these string fields null and the bool fields false. In the
		/// shown code they are written only through the setters below, which is what makes the
		/// change notifications fire.
		/// </summary>
		private string mCentro;
		private string mDescrizione;
		private bool mCritico;
        private string mReparto;
        private string mMacchinarioStandard;
        private string mPersonaleStandard;
        private string mContoAnaliticoCommessa;
        private string mContoAnaliticoCdc;
        private string mContoAnaliticoCommessaRicavo;
        private string mContoAnaliticoCdcRicavo;
        private string mCentroDiCosto;
        private string mSottocentro;
        private string mContoAnaliticoCommessaLavInt;
        private string mContoAnaliticoCdcLavInt;
        private string mContoAnaliticoCommessaLavIntRicavo;
        private string mContoAnaliticoCdcLavIntRicavo;



		/// <summary>
		/// CL1 through CL23 are the names the data contract matches on, so each member needs a
		/// distinct one.
		/// </summary>
		[DataMember(Name = "CL1")]
		[Column(Name = "CodCentro")]
		public string Centro
		{
			get
			{
				return this.mCentro;
			}
			set
			{
				// For strings, != compares content, so assigning an equal string raises no events.
				// Null and empty count as different: on a fresh entity (field null), setting ""
				// still fires both notifications.
				if (this.mCentro != value)
				{
					// Changing is raised while the field still holds the old value, and Changed is
					// raised after the new value is written. Swapping these steps would let
					// handlers of either event read the wrong value.
					base.RaiseNotifyPropertyChanging("Centro");
					this.mCentro = value;
					base.RaiseNotifyPropertyChanged("Centro");
				}
			}
		}

		/// <summary>
		/// Descrizione is the only member of this class that carries Required.
		/// </summary>
		[DataMember(Name = "CL2")]
		[Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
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
					base.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					base.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// For a bool the equality check makes repeated assignments silent. Setting Critico to true
		/// twice raises the changing/changed pair only once.
		/// </summary>
		[DataMember(Name = "CL3")]
		[Column(Name = "Critico")]
		public bool Critico
		{
			get
			{
				return this.mCritico;
			}
			set
			{
				if (this.mCritico != value)
				{
					base.RaiseNotifyPropertyChanging("Critico");
					this.mCritico = value;
					base.RaiseNotifyPropertyChanged("Critico");
				}
			}
		}

        /// <summary>
        /// The remaining setters repeat the same compare, notify, store, notify sequence. The
        /// literal passed to both notifications is the property's own name, so renaming a property
        /// means updating both strings too.
        /// </summary>
        [DataMember(Name = "CL4")]
        [Column(Name = "CodReparto")]
        public string Reparto
        {
            get
            {
                return this.mReparto;
            }
            set
            {
                if (this.mReparto != value)
                {
                    base.RaiseNotifyPropertyChanging("Reparto");
                    this.mReparto = value;
                    base.RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// The property name and the Column name differ here (MacchinarioStandard versus
        /// CodMacchina). Notifications carry the property name, while the Column value names the
        /// stored field.
        /// </summary>
        [DataMember(Name = "CL5")]
        [Column(Name = "CodMacchina")]
        public string MacchinarioStandard
        {
            get
            {
                return this.mMacchinarioStandard;
            }
            set
            {
                if (this.mMacchinarioStandard != value)
                {
                    base.RaiseNotifyPropertyChanging("MacchinarioStandard");
                    this.mMacchinarioStandard = value;
                    base.RaiseNotifyPropertyChanged("MacchinarioStandard");
                }
            }
        }

        [DataMember(Name = "CL6")]
        [Column(Name = "CodOperaio")]
        public string PersonaleStandard
        {
            get
            {
                return this.mPersonaleStandard;
            }
            set
            {
                if (this.mPersonaleStandard != value)
                {
                    base.RaiseNotifyPropertyChanging("PersonaleStandard");
                    this.mPersonaleStandard = value;
                    base.RaiseNotifyPropertyChanged("PersonaleStandard");
                }
            }
        }

        /// <summary>
        /// There are eight ContoAnalitico properties (CL7–CL10 and CL13–CL16). They cover commessa
        /// or Cdc, with or without Ricavo, and with or without LavInt. Each is an independent
        /// string, and nothing here ties one to another.
        /// </summary>
        [DataMember(Name = "CL7")]
        [Column(Name = "CodContoANAComDefault")]
        public string ContoAnaliticoCommessa
        {
            get
            {
                return this.mContoAnaliticoCommessa;
            }
            set
            {
                if (this.mContoAnaliticoCommessa != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
                    this.mContoAnaliticoCommessa = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
                }
            }
        }

        [DataMember(Name = "CL8")]
        [Column(Name = "CodContoANACdcDefault")]
        public string ContoAnaliticoCdc
        {
            get
            {
                return this.mContoAnaliticoCdc;
            }
            set
            {
                if (this.mContoAnaliticoCdc != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
                    this.mContoAnaliticoCdc = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
                }
            }
        }

        [DataMember(Name = "CL9")]
        [Column(Name = "CodContoANAComDefaultRicavo")]
        public string ContoAnaliticoCommessaRicavo
        {
            get
            {
                return this.mContoAnaliticoCommessaRicavo;
            }
            set
            {
                if (this.mContoAnaliticoCommessaRicavo != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCommessaRicavo");
                    this.mContoAnaliticoCommessaRicavo = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCommessaRicavo");
                }
            }
        }

        [DataMember(Name = "CL10")]
        [Column(Name = "CodContoANACdcDefaultRicavo")]
        public string ContoAnaliticoCdcRicavo
        {
            get
            {
                return this.mContoAnaliticoCdcRicavo;
            }
            set
            {
                if (this.mContoAnaliticoCdcRicavo != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCdcRicavo");
                    this.mContoAnaliticoCdcRicavo = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCdcRicavo");
                }
            }
        }
        /// <summary>
        /// CentroDiCosto and Sottocentro are stored separately. Changing CentroDiCosto leaves
        /// Sottocentro as it was, and each raises only its own events.
        /// </summary>
        [DataMember(Name = "CL11")]
        [Column(Name = "CodCdc")]
        public string CentroDiCosto
        {
            get
            {
                return this.mCentroDiCosto;
            }
            set
            {
                if (this.mCentroDiCosto != value)
                {
                    base.RaiseNotifyPropertyChanging("CentroDiCosto");
                    this.mCentroDiCosto = value;
                    base.RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        [DataMember(Name = "CL12")]
        [Column(Name = "CodSottoCdc")]
        public string Sottocentro
        {
            get
            {
                return this.mSottocentro;
            }
            set
            {
                if (this.mSottocentro != value)
                {
                    base.RaiseNotifyPropertyChanging("Sottocentro");
                    this.mSottocentro = value;
                    base.RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }

        /// <summary>
        /// The column spelling is not uniform across this group. This one is
        /// CodContoANALavIntComDefault, while CL14 is CodContoANACdcLavIntDefault. Copy Column
        /// names exactly rather than deriving them from a pattern.
        /// </summary>
        [DataMember(Name = "CL13")]
        [Column(Name = "CodContoANALavIntComDefault")]
        public string ContoAnaliticoCommessaLavInt
        {
            get
            {
                return this.mContoAnaliticoCommessaLavInt;
            }
            set
            {
                if (this.mContoAnaliticoCommessaLavInt != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCommessaLavInt");
                    this.mContoAnaliticoCommessaLavInt = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCommessaLavInt");
                }
            }
        }

        [DataMember(Name = "CL14")]
        [Column(Name = "CodContoANACdcLavIntDefault")]
        public string ContoAnaliticoCdcLavInt
        {
            get
            {
                return this.mContoAnaliticoCdcLavInt;
            }
            set
            {
                if (this.mContoAnaliticoCdcLavInt != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCdcLavInt");
                    this.mContoAnaliticoCdcLavInt = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCdcLavInt");
                }
            }
        }

        [DataMember(Name = "CL15")]
        [Column(Name = "CodContoANALavIntComDefaultRicavo")]
        public string ContoAnaliticoCommessaLavIntRicavo
        {
            get
            {
                return this.mContoAnaliticoCommessaLavIntRicavo;
            }
            set
            {
                if (this.mContoAnaliticoCommessaLavIntRicavo != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCommessaLavIntRicavo");
                    this.mContoAnaliticoCommessaLavIntRicavo = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCommessaLavIntRicavo");
                }
            }
        }

        [DataMember(Name = "CL16")]
        [Column(Name = "CodContoANACdcLavIntDefaultRicavo")]
        public string ContoAnaliticoCdcLavIntRicavo
        {
            get
            {
                return this.mContoAnaliticoCdcLavIntRicavo;
            }
            set
            {
                if (this.mContoAnaliticoCdcLavIntRicavo != value)
                {
                    base.RaiseNotifyPropertyChanging("ContoAnaliticoCdcLavIntRicavo");
                    this.mContoAnaliticoCdcLavIntRicavo = value;
                    base.RaiseNotifyPropertyChanged("ContoAnaliticoCdcLavIntRicavo");
                }
            }
        }

        /// <summary>
        /// Unlike the other members, this auto-property has no Column attribute and no setter
        /// logic. It is serialized as CL17 but raises no change notifications when assigned.
        /// </summary>
        [DataMember(Name = "CL17")]
        public bool AbilitaDataFineValidita { get; set; }

        /// <summary>
        /// From here on, each backing field is declared next to the property it backs rather than
        /// in the block at the top.
        /// </summary>
        private bool mPredefinito;

        [DataMember(Name = "CL18")]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get
            {
                return this.mPredefinito;
            }
            set
            {
                if (this.mPredefinito != value)
                {
                    base.RaiseNotifyPropertyChanging("Predefinito");
                    this.mPredefinito = value;
                    base.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        /// <summary>
        /// Commessa and SottoCommessa are independent codes. Assigning a new Commessa does not
        /// clear or check SottoCommessa.
        /// </summary>
        private string mCommessa;

        [DataMember(Name = "CL19")]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }
            set
            {
                if (this.mCommessa != value)
                {
                    base.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    base.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        private string mSottoCommessa;

        [DataMember(Name = "CL20")]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return this.mSottoCommessa;
            }
            set
            {
                if (this.mSottoCommessa != value)
                {
                    base.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    base.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// TimeSheetMensile is false on a new entity, so assigning false then raises nothing, while
        /// assigning true raises both notifications.
        /// </summary>
        private bool mTimeSheetMensile;
        [DataMember(Name = "CL21")]
        [Column(Name = "TimeSheetMensile")]
        public bool TimeSheetMensile
        {
            get
            {
                return this.mTimeSheetMensile;
            }
            set
            {
                if (this.mTimeSheetMensile != value)
                {
                    base.RaiseNotifyPropertyChanging("TimeSheetMensile");
                    this.mTimeSheetMensile = value;
                    base.RaiseNotifyPropertyChanged("TimeSheetMensile");
                }
            }
        }

        /// <summary>
        /// CausaleAnalitica and LivelloIspezione follow the same pattern. Each holds a code string,
        /// with no lookup or format check in this class.
        /// </summary>
        private string mCausaleAnalitica;
        [DataMember(Name = "CL22")]
        [Column(Name = "CodCausaleAnalitica")]
        public string CausaleAnalitica
        {
            get
            {
                return this.mCausaleAnalitica;
            }
            set
            {
                if (this.mCausaleAnalitica != value)
                {
                    base.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    this.mCausaleAnalitica = value;
                    base.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        private string mLivelloIspezione;
        [DataMember(Name = "CL23")]
        [Column(Name = "CodLivelloIspezione")]
        public string LivelloIspezione
        {
            get
            {
                return this.mLivelloIspezione;
            }
            set
            {
                if (this.mLivelloIspezione != value)
                {
                    base.RaiseNotifyPropertyChanging("LivelloIspezione");
                    this.mLivelloIspezione = value;
                    base.RaiseNotifyPropertyChanged("LivelloIspezione");
                }
            }
        }

        /// <summary>
        /// OnIsValid leaves messageList untouched, so this entity reports no validation messages of
        /// its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
	}
}
