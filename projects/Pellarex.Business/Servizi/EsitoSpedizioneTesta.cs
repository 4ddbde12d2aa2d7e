/*
 * Describes the head of a shipment outcome as a TempTable item. It holds a shipment code, a date
 * of taking in charge, a shipment status and a document class code, each mapped to a same-named
 * column. Setters raise changing, assign and raise changed only when the value differs under !=.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;
using Pellarex.Servizi;


namespace Pellarex.Servizi
{
	/// <summary>
	/// Testa (classe documentale) esito spedizione
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EsitoSpedizioneTesta : AbstractTempTableItem
	{

		/// <summary>
		/// No uniqueness check or null check happens in this class; the value is stored as given.
		/// </summary>
		private string mCodiceSpedizione;
		/// <summary>
		/// Codice da TPSCheckSpedizione, univoco di ogni spedizione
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
		/// Not nullable: an unset date reads as DateTime.MinValue.
		/// </summary>
		private DateTime mDataPresaInCarico;
		/// <summary>
		/// Data di sottomissione della spedizione
		/// </summary> 
		[DataMember(), Column(Name = "DataPresaInCarico")]
		public DateTime DataPresaInCarico
		{
			get
			{
				return mDataPresaInCarico;
			}
			set
			{
				if (mDataPresaInCarico != value)
				{
					RaiseNotifyPropertyChanging("DataPresaInCarico");
					mDataPresaInCarico = value;
					RaiseNotifyPropertyChanged("DataPresaInCarico");
				}
			}
		}


		/// <summary>
		/// Free-text status, held as a string rather than an enum, so no set of values is enforced
		/// here.
		/// </summary>
		private string mStatoSpedizione;
		/// <summary>
		/// Stato della spedizione
		/// </summary> 
		[DataMember(), Column(Name = "StatoSpedizione")]
		public string StatoSpedizione
		{
			get
			{
				return mStatoSpedizione;
			}
			set
			{
				if (mStatoSpedizione != value)
				{
					RaiseNotifyPropertyChanging("StatoSpedizione");
					mStatoSpedizione = value;
					RaiseNotifyPropertyChanged("StatoSpedizione");
				}
			}
		}



		/// <summary>
		/// Compared by string value, so assigning an equal code raises no notifications.
		/// </summary>
		private string mCodiceClasseDocumentale;
		/// <summary>
		/// Codice classe documentale
		/// </summary> 
		[DataMember(), Column(Name = "CodiceClasseDocumentale")]
		public string CodiceClasseDocumentale
		{
			get
			{
				return mCodiceClasseDocumentale;
			}
			set
			{
				if (mCodiceClasseDocumentale != value)
				{
					RaiseNotifyPropertyChanging("CodiceClasseDocumentale");
					mCodiceClasseDocumentale = value;
					RaiseNotifyPropertyChanged("CodiceClasseDocumentale");
				}
			}
		}



	}
}
