/*
 * Holds a free-form contact record with name, company name, address, phone, fax and mail fields,
 * plus a flag and a numeric id. Each property writes its field only when the value changes,
 * between RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged. ColumnAttribute maps Nazione
 * to CodNazione and every other property to a column of the same name. OnIsValid adds one error
 * when UtilityGestionale.CheckEmail rejects Mail. Cognome and Nome carry RequiredAttribute.
 */
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	/*
	* NON MODIFICARE QUESTO CODICE
	* E' STATO GENERATO DAL TEMPLATE
	*/
	#region Classe AnagraficaLiberaEntity
	/// <summary>
	/// AnagraficaLiberaEntity categoria Anagrafiche
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class AnagraficaLiberaEntity : AbstractCardEntity
	{
		#region campi
		private string mCellulare;
		
		private string mCognome;
		
		private string mCitta;
		
		private string mIndirizzo;
		
		private string mCap;
		
		private string mProvincia;
		
		private string mNazione;
		
		private string mRagioneSociale;
		
		private bool mDisattivo;
		
		private string mFax;
		
		private int mIdAnagraficaLibera;
		
		private string mMail;
		
		private string mNome;
		
		private string mTelefono1;
		
		private string mTelefono2;
		
		private bool mUtilizzaFormattazioneCampiTelefonici;
		#endregion campi
		/// <summary>
		/// Empty public constructor. Every string starts null, both flags start false and
		/// IdAnagraficaLibera starts at 0 until assigned.
		/// </summary>
		public AnagraficaLiberaEntity()
		{
		}
		#region codice
		/// <summary>
		/// Esegui controlli di validazione
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// Mail is passed exactly as it is, including null or empty. Whether a missing address
			// passes is decided by CheckEmail, not here.
			if (!UtilityGestionale.CheckEmail(Mail))
			{
				// The message names the Mail property, which ties the error to that field; -1 is
				// passed as it stands. This method only adds to the list and never clears it, so
				// earlier messages are kept.
				messageList.Add(new MessageItem("Indirizzo mail non valido", -1, "Mail", MessageType.Error));
			}
		}
		#endregion codice
		#region proprieta
		/// <summary>
		/// Cellulare
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Cellulare")]
		public string Cellulare
		{
			get
			{
				return mCellulare;
			}
			set
			{
				// Ordinal string comparison. The same text raises nothing, while null replaced by
				// an empty string is treated as a change.
				if (mCellulare != value)
				{
					// Changing is raised before the field is overwritten, and Changed is raised
					// after it, so listeners can read the old and the new value in turn.
					RaiseNotifyPropertyChanging("Cellulare");
					mCellulare = value;
					RaiseNotifyPropertyChanged("Cellulare");
				}
			}
		}
		
		/// <summary>
		/// Cognome
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Cognome")]
		[RequiredAttribute]
		public string Cognome
		{
			get
			{
				return mCognome;
			}
			set
			{
				if (mCognome != value)
				{
					RaiseNotifyPropertyChanging("Cognome");
					mCognome = value;
					RaiseNotifyPropertyChanged("Cognome");
				}
			}
		}
		
		/// <summary>
		/// Citta
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Citta")]
		public string Citta
		{
			get
			{
				return mCitta;
			}
			set
			{
				if (mCitta != value)
				{
					RaiseNotifyPropertyChanging("Citta");
					mCitta = value;
					RaiseNotifyPropertyChanged("Citta");
				}
			}
		}
		
		/// <summary>
		/// Indirizzo
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Indirizzo")]
		public string Indirizzo
		{
			get
			{
				return mIndirizzo;
			}
			set
			{
				if (mIndirizzo != value)
				{
					RaiseNotifyPropertyChanging("Indirizzo");
					mIndirizzo = value;
					RaiseNotifyPropertyChanged("Indirizzo");
				}
			}
		}
		
		/// <summary>
		/// Cap
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Cap")]
		public string Cap
		{
			get
			{
				return mCap;
			}
			set
			{
				if (mCap != value)
				{
					RaiseNotifyPropertyChanging("Cap");
					mCap = value;
					RaiseNotifyPropertyChanged("Cap");
				}
			}
		}
		
		/// <summary>
		/// Provincia
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Provincia")]
		public string Provincia
		{
			get
			{
				return mProvincia;
			}
			set
			{
				if (mProvincia != value)
				{
					RaiseNotifyPropertyChanging("Provincia");
					mProvincia = value;
					RaiseNotifyPropertyChanged("Provincia");
				}
			}
		}
		
		/// <summary>
		/// Nazione
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "CodNazione")]
		public string Nazione
		{
			get
			{
				return mNazione;
			}
			set
			{
				if (mNazione != value)
				{
					RaiseNotifyPropertyChanging("Nazione");
					mNazione = value;
					RaiseNotifyPropertyChanged("Nazione");
				}
			}
		}
		
		/// <summary>
		/// RagioneSociale
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get
			{
				return mRagioneSociale;
			}
			set
			{
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
		
		/// <summary>
		/// Disattivo
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Disattivo")]
		public bool Disattivo
		{
			get
			{
				return mDisattivo;
			}
			set
			{
				// Starts false on a new instance. Events fire only when the flag actually flips.
				if (mDisattivo != value)
				{
					RaiseNotifyPropertyChanging("Disattivo");
					mDisattivo = value;
					RaiseNotifyPropertyChanged("Disattivo");
				}
			}
		}

		/// <summary>
		/// Fax
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Fax")]
		public string Fax
		{
			get
			{
				return mFax;
			}
			set
			{
				if (mFax != value)
				{
					RaiseNotifyPropertyChanging("Fax");
					mFax = value;
					RaiseNotifyPropertyChanged("Fax");
				}
			}
		}
		
		/// <summary>
		/// IdAnagraficaLibera
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "IdAnagraficaLibera")]
		public int IdAnagraficaLibera
		{
			get
			{
				return mIdAnagraficaLibera;
			}
			set
			{
				// Writable like every other property here, and it raises both events when the
				// number changes. It is 0 on a new instance.
				if (mIdAnagraficaLibera != value)
				{
					RaiseNotifyPropertyChanging("IdAnagraficaLibera");
					mIdAnagraficaLibera = value;
					RaiseNotifyPropertyChanged("IdAnagraficaLibera");
				}
			}
		}
		
		/// <summary>
		/// Mail
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Mail")]
		public string Mail
		{
			get
			{
				return mMail;
			}
			set
			{
				// Assigning Mail does not run the address check. An invalid value is reported only
				// when OnIsValid runs.
				if (mMail != value)
				{
					RaiseNotifyPropertyChanging("Mail");
					mMail = value;
					RaiseNotifyPropertyChanged("Mail");
				}
			}
		}
		
		/// <summary>
		/// Nome
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Nome")]
		[RequiredAttribute]
		public string Nome
		{
			get
			{
				return mNome;
			}
			set
			{
				if (mNome != value)
				{
					RaiseNotifyPropertyChanging("Nome");
					mNome = value;
					RaiseNotifyPropertyChanged("Nome");
				}
			}
		}
		
		/// <summary>
		/// Telefono1
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Telefono1")]
		public string Telefono1
		{
			get
			{
				return mTelefono1;
			}
			set
			{
				if (mTelefono1 != value)
				{
					RaiseNotifyPropertyChanging("Telefono1");
					mTelefono1 = value;
					RaiseNotifyPropertyChanged("Telefono1");
				}
			}
		}
		
		/// <summary>
		/// Telefono2
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Telefono2")]
		public string Telefono2
		{
			get
			{
				return mTelefono2;
			}
			set
			{
				if (mTelefono2 != value)
				{
					RaiseNotifyPropertyChanging("Telefono2");
					mTelefono2 = value;
					RaiseNotifyPropertyChanged("Telefono2");
				}
			}
		}
		
		/// <summary>
		/// UtilizzaFormattazioneCampiTelefonici
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "UtilizzaFormattazioneCampiTelefonici")]
		public bool UtilizzaFormattazioneCampiTelefonici
		{
			get
			{
				return mUtilizzaFormattazioneCampiTelefonici;
			}
			set
			{
				// Only the flag is stored. No phone field is reformatted here when it changes.
				if (mUtilizzaFormattazioneCampiTelefonici != value)
				{
					RaiseNotifyPropertyChanging("UtilizzaFormattazioneCampiTelefonici");
					mUtilizzaFormattazioneCampiTelefonici = value;
					RaiseNotifyPropertyChanged("UtilizzaFormattazioneCampiTelefonici");
				}
			}
		}
		#endregion proprieta
	}
	#endregion Classe AnagraficaLiberaEntity
}
