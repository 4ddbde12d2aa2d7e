/*
 * Describes one document of a shipment outcome as a TempTable item. It holds a shipment code,
 * ExtCode, archiving, substitute-preservation and rejection dates, the original file name, a
 * preservation status and an error message. Every property maps through the Column attribute to a
 * column of the same name. Each setter raises changing, assigns and raises changed only when the
 * new value differs. CodiceSpedizione has the same name and string type as the one on
 * EsitoSpedizioneTesta.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;
using Pellarex.Servizi;


namespace Pellarex.Servizi
{
	/// <summary>
	/// Documento esito spedizione
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EsitoSpedizioneDocumento : AbstractTempTableItem
	{

		/// <summary>
		/// Null until assigned; compared by string value, so reassigning an equal code raises no
		/// notifications.
		/// </summary>
		private string mCodiceSpedizione;
		/// <summary>
		/// Codice spedizione
		/// </summary> 
		[DataMember(), Column(Name = "CodiceSpedizione")]
		public string CodiceSpedizione
		{
			get
			{
				return mCodiceSpedizione;
			}
			set
			{
				if (mCodiceSpedizione != value)
				{
					RaiseNotifyPropertyChanging("CodiceSpedizione");
					mCodiceSpedizione = value;
					RaiseNotifyPropertyChanged("CodiceSpedizione");
				}
			}
		}


		/// <summary>
		/// An int, so an unset value reads as 0 and cannot be told apart from an explicit 0.
		/// </summary>
		private int mExtCode;
		/// <summary>
		/// ExtCode
		/// </summary> 
		[DataMember(), Column(Name = "ExtCode")]
		public int ExtCode
		{
			get
			{
				return mExtCode;
			}
			set
			{
				if (mExtCode != value)
				{
					RaiseNotifyPropertyChanging("ExtCode");
					mExtCode = value;
					RaiseNotifyPropertyChanged("ExtCode");
				}
			}
		}


		/// <summary>
		/// This and the other DateTime properties are not nullable. A date never set reads as
		/// DateTime.MinValue, the only marker of absence this type offers.
		/// </summary>
		private DateTime mDataArchiviazioneDocumentale;
		/// <summary>
		/// Data di archiviazione documentale del documento
		/// </summary> 
		[DataMember(), Column(Name = "DataArchiviazioneDocumentale")]
		public DateTime DataArchiviazioneDocumentale
		{
			get
			{
				return mDataArchiviazioneDocumentale;
			}
			set
			{
				if (mDataArchiviazioneDocumentale != value)
				{
					RaiseNotifyPropertyChanging("DataArchiviazioneDocumentale");
					mDataArchiviazioneDocumentale = value;
					RaiseNotifyPropertyChanged("DataArchiviazioneDocumentale");
				}
			}
		}


		private DateTime mDataConservazioneSostitutiva;
		/// <summary>
		/// Data di conservazione sostitutiva del documento
		/// </summary> 
		[DataMember(), Column(Name = "DataConservazioneSostitutiva")]
		public DateTime DataConservazioneSostitutiva
		{
			get
			{
				return mDataConservazioneSostitutiva;
			}
			set
			{
				if (mDataConservazioneSostitutiva != value)
				{
					RaiseNotifyPropertyChanging("DataConservazioneSostitutiva");
					mDataConservazioneSostitutiva = value;
					RaiseNotifyPropertyChanged("DataConservazioneSostitutiva");
				}
			}
		}


		private string mNomeFileOriginale;
		/// <summary>
		/// Nome del file originale del documento
		/// </summary> 
		[DataMember(), Column(Name = "NomeFileOriginale")]
		public string NomeFileOriginale
		{
			get
			{
				return mNomeFileOriginale;
			}
			set
			{
				if (mNomeFileOriginale != value)
				{
					RaiseNotifyPropertyChanging("NomeFileOriginale");
					mNomeFileOriginale = value;
					RaiseNotifyPropertyChanged("NomeFileOriginale");
				}
			}
		}


		/// <summary>
		/// Status is free text rather than an enum, so no set of allowed values is enforced here.
		/// </summary>
		private string mStato;
		/// <summary>
		/// Stato di conservazione del documento
		/// </summary> 
		[DataMember(), Column(Name = "Stato")]
		public string Stato
		{
			get
			{
				return mStato;
			}
			set
			{
				if (mStato != value)
				{
					RaiseNotifyPropertyChanging("Stato");
					mStato = value;
					RaiseNotifyPropertyChanged("Stato");
				}
			}
		}


		/// <summary>
		/// Null when no error message has been assigned; any string, including an empty one, counts
		/// as a change from null and raises notifications.
		/// </summary>
		private string mErrore;
		/// <summary>
		/// Messaggio di errore
		/// </summary> 
		[DataMember(), Column(Name = "Errore")]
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
		/// Like the other dates, left unset it stays at DateTime.MinValue.
		/// </summary>
		private DateTime mDataRifiuto;
		/// <summary>
		/// Data di rifiuto del documento
		/// </summary> 
		[DataMember(), Column(Name = "DataRifiuto")]
		public DateTime DataRifiuto
		{
			get
			{
				return mDataRifiuto;
			}
			set
			{
				if (mDataRifiuto != value)
				{
					RaiseNotifyPropertyChanging("DataRifiuto");
					mDataRifiuto = value;
					RaiseNotifyPropertyChanged("DataRifiuto");
				}
			}
		}



	}
}
