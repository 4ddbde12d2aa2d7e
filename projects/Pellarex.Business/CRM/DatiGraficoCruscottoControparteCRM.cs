/*
 * Carries one labelled point for a counterparty dashboard chart: a description plus current,
 * previous and historical decimal values, each tied by Column to a same-named column. Unlike the
 * row classes, these setters raise only the changed notification, with no changing notification
 * before the value is stored.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.CRM
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DatiGraficoCruscottoControparteCRM: AbstractBindableEntity
	{
		private string mDescrizione;
		private decimal mAttuale;
		private decimal mPrecedente;
		private decimal mStorico;

		public DatiGraficoCruscottoControparteCRM()
		{
		}

		/// <summary>
		/// Assigns through the properties, so only arguments that differ from the defaults (null,
		/// 0m) raise change events; passing 0m for attuale leaves it at zero with no event.
		/// </summary>
		public DatiGraficoCruscottoControparteCRM(string descrizione, decimal attuale, decimal precedente, decimal storico)
		{
			Descrizione = descrizione;
			Attuale = attuale;
			Precedente = precedente;
			Storico = storico;
		}

		[DataMember]
		[Column("Descrizione")]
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
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
	
		[DataMember]
		[Column("Attuale")]
		public decimal Attuale
		{
			get
			{
				return mAttuale;
			}
			set
			{
				if (mAttuale != value)
				{
					mAttuale = value;
					RaiseNotifyPropertyChanged("Attuale");
				}
			}
		}

		[DataMember]
		[Column("Precedente")]
		public decimal Precedente
		{
			get
			{
				return mPrecedente;
			}
			set
			{
				if (mPrecedente != value)
				{
					mPrecedente = value;
					RaiseNotifyPropertyChanged("Precedente");
				}
			}
		}
		[DataMember]
		[Column("Storico")]
		public decimal Storico
		{
			get
			{
				return mStorico;
			}
			set
			{
				if (mStorico != value)
				{
					mStorico = value;
					RaiseNotifyPropertyChanged("Storico");
				}
			}
		}
	}
}
