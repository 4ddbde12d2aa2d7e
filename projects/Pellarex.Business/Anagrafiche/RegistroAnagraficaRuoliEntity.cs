/*
 * A card entity for a registry record, with an id, a name, a type, an address, a phone number, an
 * email and notes. Each property is mapped to a column. Each setter raises changing and changed
 * notifications only when the value actually differs. Denominazione carries the Required
 * attribute. OnIsValid adds a single email check through UtilityGestionale.CheckEmail.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RegistroAnagraficaRuoliEntity : AbstractCardEntity
	{
		/// <summary>
		/// Backing fields for the properties below. Until set, the int holds 0 and the strings hold
		/// null.
		/// </summary>
		int mIdAnagrafica;
		string mDenominazione;
		string mTipologia;
		string mIndirizzo;
		string mTelefono;
		string mEmail;
		string mNote;

		#region BASE PROPERTY
		[DataMember()]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				// Assigning the current value is a no-op, so re-binding the same id raises no
				// notifications.
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Denominazione")]
		[Required()]
		public string Denominazione
		{
			get { return mDenominazione; }
			set
			{
				if (mDenominazione != value)
				{
					RaiseNotifyPropertyChanging("Denominazione");
					mDenominazione = value;
					RaiseNotifyPropertyChanged("Denominazione");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Tipologia")]
		public string Tipologia
		{
			get { return mTipologia; }
			set
			{
				if (mTipologia != value)
				{
					RaiseNotifyPropertyChanging("Tipologia");
					mTipologia = value;
					RaiseNotifyPropertyChanged("Tipologia");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Indirizzo")]
		public string Indirizzo
		{
			get { return mIndirizzo; }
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

		[DataMember()]
		[Column(Name = "Telefono")]
		public string Telefono
		{
			get { return mTelefono; }
			set
			{
				if (mTelefono != value)
				{
					RaiseNotifyPropertyChanging("Telefono");
					mTelefono = value;
					RaiseNotifyPropertyChanged("Telefono");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Email")]
		public string Email
		{
			get { return mEmail; }
			set
			{
				if (mEmail != value)
				{
					RaiseNotifyPropertyChanging("Email");
					mEmail = value;
					RaiseNotifyPropertyChanged("Email");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Note")]
		public string Note
		{
			get { return mNote; }
			set
			{
				if (mNote != value)
				{
					RaiseNotifyPropertyChanging("Note");
					mNote = value;
					RaiseNotifyPropertyChanged("Note");
				}
			}
		}
		#endregion

		protected override void OnIsValid(MessageList messageList)
		{
			// When CheckEmail rejects the address, an error is added. The property name Email is
			// passed alongside the text, so the message is tied to that field rather than to a row
			// position.
			if (!UtilityGestionale.CheckEmail(Email))
			{
				messageList.Add(new MessageItem("Indirizzo mail non valido", -1, "Email", MessageType.Error));
			}
		}
	}
}
