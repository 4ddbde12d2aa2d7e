/*
 * Represents one e-mail row as a TempTable item: key, recipient, subject, status, error text and
 * send date. Several properties map to columns whose names differ from the property names.
 * ChiaveEmail maps to EMailKey, StatoEmail to StatoEMail, Errore to Error and DataInvio to
 * SentDate. Each setter raises changing, assigns and raises changed, skipping all three when the
 * value is unchanged.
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
	/// Riga e-mail
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEMail : AbstractTempTableItem
	{
		/// <summary>
		/// The attribute carries the column name, not the property name, so renaming the property
		/// leaves the EMailKey mapping intact.
		/// </summary>
		private string mChiaveEmail;
		/// <summary>
		/// Chiave dell'e-mail
		/// </summary> 
		[DataMember(), Column(Name = "EMailKey")]
		public string ChiaveEmail
		{
			get
			{
				return mChiaveEmail;
			}
			set
			{
				if (mChiaveEmail != value)
				{
					RaiseNotifyPropertyChanging("ChiaveEmail");
					mChiaveEmail = value;
					RaiseNotifyPropertyChanged("ChiaveEmail");
				}
			}
		}


		private string mDestinatario;
		/// <summary>
		/// Destinatario dell'e-mail
		/// </summary> 
		[DataMember(), Column(Name = "Destinatario")]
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


		private string mOggetto;
		/// <summary>
		/// Subject dell'e-mail
		/// </summary> 
		[DataMember(), Column(Name = "Oggetto")]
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
		/// No initial value is set here, unlike CruscottoInvioEMailEntity which starts at Nessuno,
		/// so a new row holds the enum's zero value.
		/// </summary>
		private StatoEmail mStatoEmail;
		/// <summary>
		/// Stato e-mail
		/// </summary> 
		[DataMember(), Column(Name = "StatoEMail")]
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


		/// <summary>
		/// Null until an error text is assigned.
		/// </summary>
		private string mErrore;
		/// <summary>
		/// Errore di invio dell'e-mail
		/// </summary> 
		[DataMember(), Column(Name = "Error")]
		public string Errore
		{
			get
			{
				return mErrore;
			}
			set
			{
				if (mErrore != value)
				{
					RaiseNotifyPropertyChanging("Errore");
					mErrore = value;
					RaiseNotifyPropertyChanged("Errore");
				}
			}
		}

		/// <summary>
		/// Unset, the send date reads as DateTime.MinValue, since DateTime is not nullable.
		/// </summary>
		private DateTime mDataInvio;
		/// <summary>
		/// Data invio
		/// </summary> 
		[DataMember(), Column(Name = "SentDate")]
		public DateTime DataInvio
		{
			get
			{
				return mDataInvio;
			}
			set
			{
				if (mDataInvio != value)
				{
					RaiseNotifyPropertyChanging("DataInvio");
					mDataInvio = value;
					RaiseNotifyPropertyChanged("DataInvio");
				}
			}
		}
	}
}
