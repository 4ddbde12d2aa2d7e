/*
 * Holds the filter and result state of an e-mail sending dashboard. The recipient and the
 * send-date range are tagged in the Refresh parameter group. Alongside them sit a table of e-mail
 * rows, a status, a subject, the selected key and an edited e-mail entity. Notifying properties
 * raise changing, assign and raise changed only when the value differs. The last two
 * auto-properties raise no notifications at all.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Servizi;
using Pellarex.Enum;
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Cruscotto di invio delle e-mail
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CruscottoInvioEMailEntity : AbstractDataViewEntity
	{
		public CruscottoInvioEMailEntity()
		{
			// Assigns the backing field directly, so no change notification fires while the status
			// is set to Nessuno during construction.
			mStatoEmail = StatoEmail.Nessuno;
		}

		/// <summary>
		/// Compared by string value, so setting an equal but distinct string raises no
		/// notifications; null and empty are treated as different values.
		/// </summary>
		private string mDestinatario;
		/// <summary>
		/// Indirizzo email del destinatario
		/// </summary>
		[DataMember(), DataParameter(Group="Refresh")]
		public string Destinatario
		{
			get
			{
				return mDestinatario;
			}
			set
			{
				if (mDestinatario != value)
				{
					RaiseNotifyPropertyChanging("Destinatario");
					mDestinatario = value;
					RaiseNotifyPropertyChanged("Destinatario");
				}
			}
		}

		/// <summary>
		/// Unset, this and DataInvioA hold DateTime.MinValue. Nothing here enforces an order
		/// between the lower and upper bound, so DataInvioDa may be later than DataInvioA.
		/// </summary>
		private DateTime mDataInvioDa;
		/// <summary>
		/// Data di invio inferiore (Da)
		/// </summary>
		[DataMember(), DataParameter(Group="Refresh")]
		public DateTime DataInvioDa
		{
			get
			{
				return mDataInvioDa;
			}
			set
			{
				if (mDataInvioDa != value)
				{
					RaiseNotifyPropertyChanging("DataInvioDa");
					mDataInvioDa = value;
					RaiseNotifyPropertyChanged("DataInvioDa");
				}
			}
		}


		private DateTime mDataInvioA;
		/// <summary>
		/// Data invio superiore (A)
		/// </summary>
		[DataMember(), DataParameter(Group="Refresh")]
		public DateTime DataInvioA
		{
			get
			{
				return mDataInvioA;
			}
			set
			{
				if (mDataInvioA != value)
				{
					RaiseNotifyPropertyChanging("DataInvioA");
					mDataInvioA = value;
					RaiseNotifyPropertyChanged("DataInvioA");
				}
			}
		}


		/// <summary>
		/// Assigning the instance already held raises no notifications.
		/// </summary>
		private TempTable mRigheEMail;
		/// <summary>
		/// Righe delle e-mail
		/// </summary>
		[DataMember()]
		public TempTable RigheEMail
		{
			get
			{
				return mRigheEMail;
			}
			set
			{
				if (mRigheEMail != value)
				{
					RaiseNotifyPropertyChanging("RigheEMail");
					mRigheEMail = value;
					RaiseNotifyPropertyChanged("RigheEMail");
				}
			}
		}

		private StatoEmail mStatoEmail;
		/// <summary>
		/// Stato e-mail
		/// </summary>
		[DataMember()]
		public StatoEmail StatoEmail
		{
			get
			{
				return mStatoEmail;
			}
			set
			{
				if (mStatoEmail != value)
				{
					RaiseNotifyPropertyChanging("StatoEmail");
					mStatoEmail = value;
					RaiseNotifyPropertyChanged("StatoEmail");
				}
			}
		}

		private string mOggetto;
		/// <summary>
		/// Oggetto e-mail
		/// </summary>
		[DataMember()]
		public string Oggetto
		{
			get
			{
				return mOggetto;
			}
			set
			{
				if (mOggetto != value)
				{
					RaiseNotifyPropertyChanging("Oggetto");
					mOggetto = value;
					RaiseNotifyPropertyChanged("Oggetto");
				}
			}
		}

		/// <summary>
		/// Chiave e-mail selezionata
		/// </summary>
		[DataMember()]
		public string ChiaveEmailSelezionata { get; set; }

		/// <summary>
		/// Entità e-mail modificata
		/// </summary>
		[DataMember()]
		public EMailEntity EmailModificata { get; set; }
	}
}
