/*
 * Carries the options and data used to confirm a distinta of advances. These cover the bank, what
 * to do with the document (number it, register it as transitional or definitive, print it), the
 * accounting data for the registrations, the distinta's status, number and date, and the bank's
 * available amounts. A nested ImpostazioniContabiliDistinta is created by the constructor.
 * OnIsValid requires the sezionale, proprietà, causale and two dates only when a registration is
 * requested. Some values are serialized through their private fields and others through their
 * properties, so deserialization bypasses the setters for the field-level ones.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// KnownType lets the data contract serializer accept an ImpostazioniContabiliDistinta instance
	/// in the Impostazioni member.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ImpostazioniContabiliDistinta))]
	public class ConfermaDistintaAnticipiEntity : AbstractModalEntity
	{

		#region Fields

		/// <summary>
		/// DataMember on a field makes the serializer read and write the field directly.
		/// Deserializing these values therefore never passes through the property setters or their
		/// change notifications.
		/// </summary>
		[DataMember]
		private int mBancaDitta;

		[DataMember]
		private bool mDocumentoEmesso;

		[DataMember]
		private TipoEstinzioneAnticipi mTipoEstinzione;

		[DataMember]
		private bool mDocumentoRegistratoTransitorio;

		/// <summary>
		/// This field has no attribute. Its value is serialized through the AggiornaDataEstinzione
		/// property, so deserialization runs that setter.
		/// </summary>
		private bool mAggiornaDataEstinzione;

		[DataMember]
		private bool mDocumentoRegistratoDefinitivo;

		[DataMember]
		private bool mDocumentoStampato;

		[DataMember]
		private bool mNumeraDocumento;

		[DataMember]
		private bool mRegistraDocumentoTransitorio;

		[DataMember]
		private bool mRegistraDocumentoDefinitivo;

		[DataMember]
		private bool mStampaDocumento;

		/// <summary>
		/// The registration data (sezionale, proprietà, dates, commento, causale) is serialized
		/// through the properties, not these fields.
		/// </summary>
		private string mSezionaleRegistrazioni;

		private string mCodProprietaRegistrazioni;

		private DateTime mDataRegistrazione;

		private DateTime mDataDocumento;

		private DateTime mDataCompetenzaContabile;

		private string mCommento;

		private string mCausale;

		/// <summary>
		/// CodiceEsercizio is serialized as this field, which is why its property carries no
		/// DataMember.
		/// </summary>
		[DataMember]
		private short mCodiceEsercizio;

        [DataMember]
        private StatoDistinteAnticipi mStatoDistinta;

        [DataMember]
        private DateTime mDataDistinta;

        [DataMember]
        private string mNumeroDistinta;

        /// <summary>
        /// The availability and credit-line figures are serialized through their properties and
        /// stored exactly as assigned. The class derives none of them.
        /// </summary>
        private decimal mDisponibileBanca;

        private decimal mDisponibileLineaCredito;

        private decimal mCastellettoLineaCredito;

        private decimal mCastellettoBanca;

        /// <summary>
        /// The field is protected, so subclasses can replace the settings object directly without
        /// going through the Impostazioni property.
        /// </summary>
        protected ImpostazioniContabiliDistinta mImpostazioni;

        private bool mUsaContoTransitorio;

		#endregion

		/// <summary>
		/// Creating the settings here keeps Impostazioni from being null on a new instance. Data
		/// contract deserialization does not run this constructor, so a deserialized instance gets
		/// Impostazioni only from the payload.
		/// </summary>
		public ConfermaDistintaAnticipiEntity()
		{
			// The new settings object starts with every string null and every date at
			// default(DateTime) until SetImpostazioniContabiliDistinta is called on it.
			Impostazioni = new ImpostazioniContabiliDistinta();
		}

        /// <summary>
        /// Both this property and the field mBancaDitta carry DataMember, so the value appears
        /// under two member names in the payload. Required and the IdBancaDitta column name apply
        /// to the property.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get
            {
                return mBancaDitta;
            }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        /// <summary>
        /// Has no DataMember of its own and is serialized through mDocumentoEmesso.
        /// </summary>
        public bool DocumentoEmesso
		{
			get
			{
				return mDocumentoEmesso;
			}
			set
			{
				if (mDocumentoEmesso != value)
				{
					RaiseNotifyPropertyChanging("DocumentoEmesso");
					mDocumentoEmesso = value;
					RaiseNotifyPropertyChanged("DocumentoEmesso");
				}
			}
		}

		public TipoEstinzioneAnticipi TipoEstinzione
		{
			get
			{
				return mTipoEstinzione;
			}
			set
			{
				if (mTipoEstinzione != value)
				{
					RaiseNotifyPropertyChanging("TipoEstinzione");
					mTipoEstinzione = value;
					RaiseNotifyPropertyChanged("TipoEstinzione");
				}
			}
		}

		public bool DocumentoRegistratoTransitorio
		{
			get
			{
				return mDocumentoRegistratoTransitorio;
			}
			set
			{
				if (mDocumentoRegistratoTransitorio != value)
				{
					RaiseNotifyPropertyChanging("DocumentoRegistratoTransitorio");
					mDocumentoRegistratoTransitorio = value;
					RaiseNotifyPropertyChanged("DocumentoRegistratoTransitorio");
				}
			}
		}

		/// <summary>
		/// This is the one flag serialized through its property rather than its field.
		/// </summary>
		[DataMember]
		public bool AggiornaDataEstinzione
		{
			get
			{
				return mAggiornaDataEstinzione;
			}
			set
			{
				if (mAggiornaDataEstinzione != value)
				{
					RaiseNotifyPropertyChanging("AggiornaDataEstinzione");
					mAggiornaDataEstinzione = value;
					RaiseNotifyPropertyChanged("AggiornaDataEstinzione");
				}
			}
		}

		public bool DocumentoRegistratoDefinitivo
		{
			get
			{
				return mDocumentoRegistratoDefinitivo;
			}
			set
			{
				if (mDocumentoRegistratoDefinitivo != value)
				{
					RaiseNotifyPropertyChanging("DocumentoRegistratoDefinitivo");
					mDocumentoRegistratoDefinitivo = value;
					RaiseNotifyPropertyChanged("DocumentoRegistratoDefinitivo");
				}
			}
		}

		public bool DocumentoStampato
		{
			get
			{
				return mDocumentoStampato;
			}
			set
			{
				if (mDocumentoStampato != value)
				{
					RaiseNotifyPropertyChanging("DocumentoStampato");
					mDocumentoStampato = value;
					RaiseNotifyPropertyChanged("DocumentoStampato");
				}
			}
		}

		public bool NumeraDocumento
		{
			get
			{
				return mNumeraDocumento;
			}
			set
			{
				if (mNumeraDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeraDocumento");
					mNumeraDocumento = value;
					RaiseNotifyPropertyChanged("NumeraDocumento");
				}
			}
		}

		/// <summary>
		/// This flag and RegistraDocumentoDefinitivo decide whether OnIsValid checks the
		/// registration data. With both false, the data may stay empty.
		/// </summary>
		public bool RegistraDocumentoTransitorio
		{
			get
			{
				return mRegistraDocumentoTransitorio;
			}
			set
			{
				if (mRegistraDocumentoTransitorio != value)
				{
					RaiseNotifyPropertyChanging("RegistraDocumentoTransitorio");
					mRegistraDocumentoTransitorio = value;
					RaiseNotifyPropertyChanged("RegistraDocumentoTransitorio");
				}
			}
		}

		public bool RegistraDocumentoDefinitivo
		{
			get
			{
				return mRegistraDocumentoDefinitivo;
			}
			set
			{
				if (mRegistraDocumentoDefinitivo != value)
				{
					RaiseNotifyPropertyChanging("RegistraDocumentoDefinitivo");
					mRegistraDocumentoDefinitivo = value;
					RaiseNotifyPropertyChanged("RegistraDocumentoDefinitivo");
				}
			}
		}

		public bool StampaDocumento
		{
			get
			{
				return mStampaDocumento;
			}
			set
			{
				if (mStampaDocumento != value)
				{
					RaiseNotifyPropertyChanging("StampaDocumento");
					mStampaDocumento = value;
					RaiseNotifyPropertyChanged("StampaDocumento");
				}
			}
		}

		[DataMember]
		public string SezionaleRegistrazioni
		{
			get
			{
				return mSezionaleRegistrazioni;
			}
			set
			{
				if (mSezionaleRegistrazioni != value)
				{
					RaiseNotifyPropertyChanging("SezionaleRegistrazioni");
					mSezionaleRegistrazioni = value;
					RaiseNotifyPropertyChanged("SezionaleRegistrazioni");
				}
			}
		}

		[DataMember]
		public string CodProprietaRegistrazioni
		{
			get
			{
				return mCodProprietaRegistrazioni;
			}
			set
			{
				if (mCodProprietaRegistrazioni != value)
				{
					RaiseNotifyPropertyChanging("CodProprietaRegistrazioni");
					mCodProprietaRegistrazioni = value;
					RaiseNotifyPropertyChanged("CodProprietaRegistrazioni");
				}
			}
		}

		[DataMember]
		public DateTime DataRegistrazione
		{
			get
			{
				return mDataRegistrazione;
			}
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		[DataMember]
		public DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		[DataMember]
		public DateTime DataCompetenzaContabile
		{
			get
			{
				return mDataCompetenzaContabile;
			}
			set
			{
				if (mDataCompetenzaContabile != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaContabile");
					mDataCompetenzaContabile = value;
					RaiseNotifyPropertyChanged("DataCompetenzaContabile");
				}
			}
		}

		/// <summary>
		/// StringLen(50) declares the limit on Commento. OnIsValid does not check Commento's length
		/// or presence.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string Commento
		{
			get
			{
				return mCommento;
			}
			set
			{
				if (mCommento != value)
				{
					RaiseNotifyPropertyChanging("Commento");
					mCommento = value;
					RaiseNotifyPropertyChanged("Commento");
				}
			}
		}

		[DataMember]
		public string Causale
		{
			get
			{
				return mCausale;
			}
			set
			{
				if (mCausale != value)
				{
					RaiseNotifyPropertyChanging("Causale");
					mCausale = value;
					RaiseNotifyPropertyChanged("Causale");
				}
			}
		}

		/// <summary>
		/// The fiscal year code is a short and is not checked by OnIsValid, so 0 passes validation.
		/// </summary>
		public short CodiceEsercizio
		{
			get
			{
				return mCodiceEsercizio;
			}
			set
			{
				if (mCodiceEsercizio != value)
				{
					RaiseNotifyPropertyChanging("CodiceEsercizio");
					mCodiceEsercizio = value;
					RaiseNotifyPropertyChanged("CodiceEsercizio");
				}
			}
		}

        public StatoDistinteAnticipi StatoDistinta
        {
            get
            {
                return mStatoDistinta;
            }
            set
            {
                if (mStatoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("StatoDistinta");
                    mStatoDistinta = value;
                    RaiseNotifyPropertyChanged("StatoDistinta");
                }
            }
        }

        public DateTime DataDistinta
        {
            get
            {
                return mDataDistinta;
            }
            set
            {
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        public string NumeroDistinta
        {
            get
            {
                return mNumeroDistinta;
            }
            set
            {
                if (mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        [DataMember]
        public decimal DisponibileBanca
        {
            get
            {
                return mDisponibileBanca;
            }
            set
            {
                if (mDisponibileBanca != value)
                {
                    RaiseNotifyPropertyChanging("DisponibileBanca");
                    mDisponibileBanca = value;
                    RaiseNotifyPropertyChanged("DisponibileBanca");
                }
            }
        }

        [DataMember]
        public decimal DisponibileLineaCredito
        {
            get
            {
                return mDisponibileLineaCredito;
            }
            set
            {
                if (mDisponibileLineaCredito != value)
                {
                    RaiseNotifyPropertyChanging("DisponibileLineaCredito");
                    mDisponibileLineaCredito = value;
                    RaiseNotifyPropertyChanged("DisponibileLineaCredito");
                }
            }
        }

        [DataMember]
        public decimal CastellettoLineaCredito
        {
            get
            {
                return mCastellettoLineaCredito;
            }
            set
            {
                if (mCastellettoLineaCredito != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoLineaCredito");
                    mCastellettoLineaCredito = value;
                    RaiseNotifyPropertyChanged("CastellettoLineaCredito");
                }
            }
        }

        [DataMember]
        public decimal CastellettoBanca
        {
            get
            {
                return mCastellettoBanca;
            }
            set
            {
                if (mCastellettoBanca != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoBanca");
                    mCastellettoBanca = value;
                    RaiseNotifyPropertyChanged("CastellettoBanca");
                }
            }
        }

        /// <summary>
        /// The explicit Name means the serialized member name does not follow the property name.
        /// Renaming the property leaves the contract unchanged, but changing this Name changes the
        /// contract.
        /// </summary>
        [DataMember(Name = "T97")]
        public ImpostazioniContabiliDistinta Impostazioni
        {
            get
            {
                return mImpostazioni;
            }
            set
            {
                // Unlike every other setter here, this one neither compares nor raises change
                // events, and it accepts null. Replacing the settings object is invisible to
                // change listeners.
                mImpostazioni = value;
            }
        }

        /// <summary>
        /// UsaContoTransitorio is independent of RegistraDocumentoTransitorio: OnIsValid reads only
        /// the latter.
        /// </summary>
        [DataMember]
        public bool UsaContoTransitorio
        {
            get
            {
                return mUsaContoTransitorio;
            }
            set
            {
                if (mUsaContoTransitorio != value)
                {
                    RaiseNotifyPropertyChanging("UsaContoTransitorio");
                    mUsaContoTransitorio = value;
                    RaiseNotifyPropertyChanged("UsaContoTransitorio");
                }
            }
        }

        /// <summary>
        /// Adds one message per missing item to the caller's list and does not stop at the first
        /// one. The settings in Impostazioni are not consulted; the checks read only this entity's
        /// own properties.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // When neither registration flag is set, the method adds nothing, whatever the other
            // fields contain.
            if (RegistraDocumentoTransitorio || RegistraDocumentoDefinitivo)
            {
                // The checks are independent. For example, a request with Causale empty and
                // DataRegistrazione unset yields exactly two messages, in the order they are
                // checked.
                if (string.IsNullOrEmpty(SezionaleRegistrazioni))
                {
                    messageList.Add(new MessageItem("Impostare un sezionale iva"));
                }
                if (string.IsNullOrEmpty(CodProprietaRegistrazioni))
                {
                    messageList.Add(new MessageItem("Impostare una proprietà di prima nota"));
                }
                if (string.IsNullOrEmpty(Causale))
                {
                    messageList.Add(new MessageItem("Impostare la causale contabile"));
                }
                // A date equal to DBHelper.NullDateValue counts as unset. DataDocumento is not
                // checked at all.
                if (DataRegistrazione == DBHelper.NullDateValue)
                {
                    messageList.Add(new MessageItem("Impostare una data registrazione"));
                }
                if (DataCompetenzaContabile == DBHelper.NullDateValue)
                {
                    messageList.Add(new MessageItem("Impostare una data competenza contabile"));
                }
            }
        }
	}
}
