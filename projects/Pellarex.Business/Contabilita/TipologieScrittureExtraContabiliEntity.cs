/*
 * Card entity with three required, column-mapped properties: Descrizione, CodScritturaExtra and
 * TipoPeriodicita. Each setter raises the changing and changed notifications around the
 * assignment, and only when the new value differs. For example, assigning the same Descrizione
 * twice notifies once.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TipologieScrittureExtraContabiliEntity : AbstractCardEntity
	{
		private string mDescrizione;
		[DataMember]
		[Required]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				// String comparison by value, so reassigning an equal string raises no
				// notification.
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		private string mCodScritturaExtra;
		[DataMember]
		[Required]
		[Column(Name = "CodScritturaExtra")]
		public string CodScritturaExtra
		{
			get { return mCodScritturaExtra; }
			set
			{
				if (mCodScritturaExtra != value)
				{
					RaiseNotifyPropertyChanging("CodScritturaExtra");
					mCodScritturaExtra = value;
					RaiseNotifyPropertyChanged("CodScritturaExtra");
				}
			}
		}

		private PeriodicitaTipologiaScritturaExtra mTipoPeriodicita;
		[DataMember]
		[Required]
		[Column(Name = "TipoPeriodicita")]
		public PeriodicitaTipologiaScritturaExtra TipoPeriodicita
		{
			get { return mTipoPeriodicita; }
			set
			{
				if (mTipoPeriodicita != value)
				{
					RaiseNotifyPropertyChanging("TipoPeriodicita");
					mTipoPeriodicita = value;
					RaiseNotifyPropertyChanged("TipoPeriodicita");
				}
			}
		}

		#region Validazione

		/// <summary>
		/// Adds no messages and does not call the base implementation, so this method contributes
		/// no validation of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{

		}

		#endregion
	}
}
