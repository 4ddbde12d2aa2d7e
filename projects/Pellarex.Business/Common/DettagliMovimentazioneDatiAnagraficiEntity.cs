/*
 * Holds detail data for one movement row (description, supplier id, production, load and expiry
 * dates, quality state) as a modal entity. Each notifying setter does nothing when the new value
 * equals the stored one. Otherwise it raises the changing notification, stores the value, then
 * raises the changed notification, always using the property's own name.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	public class DettagliMovimentazioneDatiAnagraficiEntity : AbstractModalEntity
	{
		/// <summary>
		/// Plain auto-property with no DataMember or Column attribute and no change notification.
		/// </summary>
		public TipoDettaglio TipoDettaglio { get; set; }

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		private string mDescrizione;

		/// <summary>
		/// Bound to the column IdAnagrafica, but the notifications are raised under the name
		/// IdFornitore.
		/// </summary>
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdFornitore
		{
			get
			{
				return mIdFornitore;
			}
			set
			{
				if (mIdFornitore != value)
				{
					RaiseNotifyPropertyChanging("IdFornitore");
					mIdFornitore = value;
					RaiseNotifyPropertyChanged("IdFornitore");
				}
			}
		}
		private int mIdFornitore;

		/// <summary>
		/// DateTime is a value type, so an unset date holds the default DateTime value rather than
		/// null.
		/// </summary>
		[DataMember]
		[Column(Name = "DataProduzione")]
		public DateTime DataProduzione
		{
			get
			{
				return mDataProduzione;
			}
			set
			{
				if (mDataProduzione != value)
				{
					RaiseNotifyPropertyChanging("DataProduzione");
					mDataProduzione = value;
					RaiseNotifyPropertyChanged("DataProduzione");
				}
			}
		}
		private DateTime mDataProduzione;

		[DataMember]
		[Column(Name = "DataCarico")]
		public DateTime DataCarico
		{
			get
			{
				return mDataCarico;
			}
			set
			{
				if (mDataCarico != value)
				{
					RaiseNotifyPropertyChanging("DataCarico");
					mDataCarico = value;
					RaiseNotifyPropertyChanged("DataCarico");
				}
			}
		}
		private DateTime mDataCarico;

		[DataMember]
		[Column(Name = "DataScadenza")]
		public DateTime DataScadenza
		{
			get
			{
				return mDataScadenza;
			}
			set
			{
				if (mDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("DataScadenza");
					mDataScadenza = value;
					RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}
		private DateTime mDataScadenza;

		[DataMember]
		[Column(Name = "StatoQualita")]
		public StatoQualita StatoQualita
		{
			get
			{
				return mStatoQualita;
			}
			set
			{
				if (mStatoQualita != value)
				{
					RaiseNotifyPropertyChanging("StatoQualita");
					mStatoQualita = value;
					RaiseNotifyPropertyChanged("StatoQualita");
				}
			}
		}
		private StatoQualita mStatoQualita;



		/// <summary>
		/// Serialized, but it has no column mapping and raises no change notification.
		/// </summary>
		[DataMember]
		public bool IsReadOnly { get; set; }
	}
}
