/*
 * Holds the filter values and two detail tables for an assistance dashboard view, exchanged as a
 * data contract. The five scalar filters (date range, IdAnagrafica, IdStatoTicket, IdDocContratto)
 * are tagged with the parameter group "Refresh"; the two TempTable1N details are not, so any
 * selection by that group sees only the filters. Every setter follows one pattern. When the new
 * value equals the stored one it does nothing; otherwise it raises the changing notification,
 * stores the value, then raises the changed notification.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class CruscottoGestioneAssistenzaEntity : AbstractDataViewEntity
	{
		private DateTime mDataInizio;
		private DateTime mDataFine;
		private int mIdAnagrafica;
		private int mIdStatoTicket;
		private int mIdDocContratto;
		private TempTable1N mDettaglioTicket;
		private TempTable1N mDettaglioInterventi;

		public CruscottoGestioneAssistenzaEntity()
		{

		}

		[DataMember]
		[DataParameter(Group = "Refresh")]
		public DateTime DataInizio
		{
			get
			{
				return mDataInizio;
			}
			set
			{
				// DateTime inequality compares ticks only, so setting the same instant with a
				// different Kind counts as equal, raises no events and keeps the stored Kind.
				if (mDataInizio != value)
				{
					RaiseNotifyPropertyChanging("DataInizio");

					mDataInizio = value;

					RaiseNotifyPropertyChanged("DataInizio");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Refresh")]
		public DateTime DataFine
		{
			get
			{
				return mDataFine;
			}
			set
			{
				if (mDataFine != value)
				{
					RaiseNotifyPropertyChanging("DataFine");

					mDataFine = value;

					RaiseNotifyPropertyChanged("DataFine");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Refresh")]
		public int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;
			}
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");

					mIdAnagrafica = value;

					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Refresh")]
		public int IdStatoTicket
		{
			get
			{
				return mIdStatoTicket;
			}
			set
			{
				if (mIdStatoTicket != value)
				{
					RaiseNotifyPropertyChanging("IdStatoTicket");

					mIdStatoTicket = value;

					RaiseNotifyPropertyChanged("IdStatoTicket");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Refresh")]
		public int IdDocContratto
		{
			get
			{
				return mIdDocContratto;
			}
			set
			{
				if (mIdDocContratto != value)
				{
					RaiseNotifyPropertyChanging("IdDocContratto");

					mIdDocContratto = value;

					RaiseNotifyPropertyChanged("IdDocContratto");
				}
			}
		}

		[DataMember]
		public TempTable1N DettaglioTicket
		{
			get
			{
				return mDettaglioTicket;
			}
			set
			{
				// The comparison uses TempTable1N's == operator, which is reference identity
				// unless that type overloads it, so reassigning the same instance raises no
				// events.
				if (mDettaglioTicket != value)
				{
					RaiseNotifyPropertyChanging("DettaglioTicket");

					mDettaglioTicket = value;

					RaiseNotifyPropertyChanged("DettaglioTicket");
				}
			}
		}

		[DataMember]
		public TempTable1N DettaglioInterventi
		{
			get
			{
				return mDettaglioInterventi;
			}
			set
			{
				if (mDettaglioInterventi != value)
				{
					RaiseNotifyPropertyChanging("DettaglioInterventi");

					mDettaglioInterventi = value;

					RaiseNotifyPropertyChanged("DettaglioInterventi");
				}
			}
		}

		/// <summary>
		/// Funzione di implementazione del test di validità su parametri, stato e table collegate
		/// </summary>
		/// <param name="messageList">Lista dei messaggi da popolare</param>
		protected override void OnIsValid(MessageList messageList)
		{
			// Adds no checks of its own, so validity is whatever the base class reports for this
			// entity.
			base.OnIsValid(messageList);
		}

	}

	
}
