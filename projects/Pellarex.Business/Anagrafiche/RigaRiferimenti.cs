/*
 * Holds one contact reference of an anagrafica as an updatable entity, mapped column by column and
 * exposed in the data contract. It stores a name, phone numbers, mail, birth date, tax code, a
 * disabled flag, an SOL enablement flag and a signbook signer type. Each setter skips equal values
 * and otherwise wraps the store between the changing and changed notifications, so only real
 * changes are reported. Fields and properties are declared in different orders, but each property
 * reads and writes only its own field.
 */
using System;
using System.Runtime.Serialization;


using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Descrizione di RigaRiferimenti.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaRiferimenti : AbstractUpdatableEntity
	{
		#region members
        /// <summary>
        /// Until they are assigned, strings default to null, the date to DateTime.MinValue, the
        /// flags to false and the signbook type to the enum's zero value.
        /// </summary>
        private string mCellulare;
		private string mCognome;
		private DateTime mDataNascita;
		private bool mDisattivo;
		private string mFax;
		private int mIdAnagrafica;
		private int mIdRiferimento;
		private string mMail;
        private string mNome;
        private string mTelefono1;
		private string mTelefono2;
		private string mTipoRiferimento;
		private string mDescrizioneRiferimento;
        private bool mAbilitatoSOL;
        private TipoFirmatarioSignBook mTipoFirmatarioSignBook;
        private string mCodiceFiscale;
		#endregion
		#region properties
		[DataMember(), Column(Name = "Cellulare")]
		public string Cellulare
		{
			get { return mCellulare; }
			set
			{
				if(mCellulare != value)
				{
					// The changing notification comes before the store and the changed
					// notification after it, so a listener on the first still reads the old value.
					RaiseNotifyPropertyChanging("Cellulare");
					mCellulare = value;
					RaiseNotifyPropertyChanged("Cellulare");
				}
			}
		}

		[DataMember(), Column(Name = "Cognome")]
		public string Cognome
		{
			get { return mCognome; }
			set
			{
				if(mCognome != value)
				{
					RaiseNotifyPropertyChanging("Cognome");
					mCognome = value;
					RaiseNotifyPropertyChanged("Cognome");
				}
			}
		}
		/// <summary>
		/// This is non-nullable, so an unknown birth date can only be left as DateTime.MinValue and
		/// cannot be told apart from that date.
		/// </summary>
		[DataMember(), Column(Name = "DataNascita")]
		public DateTime DataNascita
		{
			get { return mDataNascita; }
			set
			{
				if(mDataNascita != value)
				{
					RaiseNotifyPropertyChanging("DataNascita");
					mDataNascita = value;
					RaiseNotifyPropertyChanged("DataNascita");
				}
			}
		}
		/// <summary>
		/// Defaults to false, so a new row starts out not marked as Disattivo.
		/// </summary>
		[DataMember(), Column(Name = "Disattivo")]
		public bool Disattivo
		{
			get { return mDisattivo; }
			set
			{
				if(mDisattivo != value)
				{
					RaiseNotifyPropertyChanging("Disattivo");
					mDisattivo = value;
					RaiseNotifyPropertyChanged("Disattivo");
				}
			}
		}
		[DataMember(), Column(Name = "Fax")]
		public string Fax
		{
			get { return mFax; }
			set
			{
				if(mFax != value)
				{
					RaiseNotifyPropertyChanging("Fax");
					mFax = value;
					RaiseNotifyPropertyChanged("Fax");
				}
			}
		}
		/// <summary>
		/// IdAnagrafica and IdRiferimento are two separate integer columns, and both are 0 on a new
		/// row.
		/// </summary>
		[DataMember(), Column(Name = "IdAnagrafica")]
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
		[DataMember(), Column(Name = "IdRiferimento")]
		public int IdRiferimento
		{
			get { return mIdRiferimento; }
			set
			{
				if(mIdRiferimento != value)
				{
					RaiseNotifyPropertyChanging("IdRiferimento");
					mIdRiferimento = value;
					RaiseNotifyPropertyChanged("IdRiferimento");
				}
			}
		}
		[DataMember(), Column(Name = "Mail")]
		public string Mail
		{
			get { return mMail; }
			set
			{
				if(mMail != value)
				{
					RaiseNotifyPropertyChanging("Mail");
					mMail = value;
					RaiseNotifyPropertyChanged("Mail");
				}
			}
		}
		[DataMember(), Column(Name = "Nome")]
		public string Nome
		{
			get { return mNome; }
			set
			{
				if(mNome != value)
				{
					RaiseNotifyPropertyChanging("Nome");
					mNome = value;
					RaiseNotifyPropertyChanged("Nome");
				}
			}
		}
		[DataMember(), Column(Name = "Telefono1")]
		public string Telefono1
		{
			get { return mTelefono1; }
			set
			{
				if(mTelefono1 != value)
				{
					RaiseNotifyPropertyChanging("Telefono1");
					mTelefono1 = value;
					RaiseNotifyPropertyChanged("Telefono1");
				}
			}
		}
		[DataMember(), Column(Name = "Telefono2")]
		public string Telefono2
		{
			get { return mTelefono2; }
			set
			{
				if(mTelefono2 != value)
				{
					RaiseNotifyPropertyChanging("Telefono2");
					mTelefono2 = value;
					RaiseNotifyPropertyChanged("Telefono2");
				}
			}
		}
		/// <summary>
		/// TipoRiferimento is stored as a code string. DescrizioneRiferimento is a separate column
		/// with its own setter, so setting one does not update the other.
		/// </summary>
		[DataMember(), Column(Name = "TipoRiferimento")]
		public string TipoRiferimento
		{
			get { return mTipoRiferimento; }
			set
			{
				if(mTipoRiferimento != value)
				{
					RaiseNotifyPropertyChanging("TipoRiferimento");
					mTipoRiferimento = value;
					RaiseNotifyPropertyChanged("TipoRiferimento");
				}
			}
		}
		[DataMember(), Column(Name = "DescrizioneRiferimento")]
		public string DescrizioneRiferimento
		{
			get { return mDescrizioneRiferimento; }
			set
			{
				if(mDescrizioneRiferimento != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneRiferimento");
					mDescrizioneRiferimento = value;
					RaiseNotifyPropertyChanged("DescrizioneRiferimento");
				}
			}
		}
        /// <summary>
        /// The column is named EnabledSOL while the property and the contract member are named
        /// AbilitatoSOL, so a search for the column name will not find this property.
        /// </summary>
        [DataMember(), Column(Name = "EnabledSOL")]
        public bool AbilitatoSOL
        {
            get { return mAbilitatoSOL; }
            set
            {
                if(mAbilitatoSOL != value)
                {
                    RaiseNotifyPropertyChanging("AbilitatoSOL");
                    mAbilitatoSOL = value;
                    RaiseNotifyPropertyChanged("AbilitatoSOL");
                }
            }
        }
        /// <summary>
        /// Enum values are compared with != by their underlying value, so assigning the same member
        /// twice raises no notification.
        /// </summary>
        [DataMember(), Column(Name = "TipoFirmatarioSignBook")]
        public TipoFirmatarioSignBook TipoFirmatarioSignBook
        {
            get { return mTipoFirmatarioSignBook; }
            set
            {
                if (mTipoFirmatarioSignBook != value)
                {
                    RaiseNotifyPropertyChanging("TipoFirmatarioSignBook");
                    mTipoFirmatarioSignBook = value;
                    RaiseNotifyPropertyChanged("TipoFirmatarioSignBook");
                }
            }
        }
        /// <summary>
        /// Follows the same change-guarded pattern as the other string properties, so null and an
        /// empty string count as different values.
        /// </summary>
        [DataMember(), Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }
        #endregion
        #region constructor
        /// <summary>
        /// Creates an empty row with every field at its default. Nothing is validated here or in
        /// the setters.
        /// </summary>
        public RigaRiferimenti()
		{
		}
		#endregion
	}
}
