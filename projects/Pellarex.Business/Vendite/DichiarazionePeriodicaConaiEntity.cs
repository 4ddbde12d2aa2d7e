/*
 * Holds the report parameters for a periodic declaration: print type, periodicity, year, quarter
 * or month, and material code. Each property raises changing and changed notifications only on an
 * actual change. The constructor seeds year and month from the user's application date and
 * defaults to a monthly declaration. OnIsValid adds errors to the shared list after the base
 * checks. The Dettaglio and Esenzione subclasses change only the print type, and that decides
 * whether the material code is required.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class DichiarazionePeriodicaConaiEntity : InvioMailBaseReportEntity
	{
		#region Member Variables

		private TipoStampaConai mTipoStampaDichiarazione;
		private TipoPeriodicitaIntrastat mPeriodicita;
		private int mAnno;
		private int mPeriodo;
		private int mMese;
		private string mCodiceMateriale;
		#endregion

		public DichiarazionePeriodicaConaiEntity()
		{
			// Defaults come from UserContext.Current.DataApplicazione, not from the system clock,
			// so an application date in month 3 gives Mese 3. Periodo keeps 0, so switching to
			// Trimestrale fails validation until Periodo is set.
			Anno = UserContext.Current.DataApplicazione.Year;
            Mese = UserContext.Current.DataApplicazione.Month;
			Periodicita = TipoPeriodicitaIntrastat.Mensile;
			TipoStampaDichiarazione = TipoStampaConai.Dichiarazione;
		}

		#region Properties
		[DataMember]
		public TipoStampaConai TipoStampaDichiarazione
		{
			get { return mTipoStampaDichiarazione; }
			set
			{
				if (mTipoStampaDichiarazione != value)
				{
					RaiseNotifyPropertyChanging("TipoStampaDichiarazione");
					mTipoStampaDichiarazione = value;
					RaiseNotifyPropertyChanged("TipoStampaDichiarazione");
				}
			}
		}
		/// <summary>
		/// Passed to the report as a formula. OnIsValid also uses it to decide whether Mese or
		/// Periodo is range-checked.
		/// </summary>
		[DataMember]
		[DataParameter(Name = "Periodicita", Group = "Formulas")]
		public TipoPeriodicitaIntrastat Periodicita
		{
			get { return mPeriodicita; }
			set
			{
				if (mPeriodicita != value)
				{
					RaiseNotifyPropertyChanging("Periodicita");
					mPeriodicita = value;
					RaiseNotifyPropertyChanged("Periodicita");
				}
			}
		}
		[DataMember]
		public int Anno
		{
			get { return mAnno; }
			set
			{
				if (mAnno != value)
				{
					RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
					RaiseNotifyPropertyChanged("Anno");
				}
			}
		}
		[DataMember]
		public int Periodo
		{
			get { return mPeriodo; }
			set
			{
				if (mPeriodo != value)
				{
					RaiseNotifyPropertyChanging("Periodo");
					mPeriodo = value;
					RaiseNotifyPropertyChanged("Periodo");
				}
			}
		}
		[DataMember]
		public int Mese
		{
			get { return mMese; }
			set
			{
				if (mMese != value)
				{
					RaiseNotifyPropertyChanging("Mese");
					mMese = value;
					RaiseNotifyPropertyChanged("Mese");
				}
			}
		}
		/// <summary>
		/// Limited to 10 characters by StringLen. A blank value is accepted only when the print
		/// type is Esenzione.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		public string CodiceMateriale
		{
			get { return mCodiceMateriale; }
			set
			{
				if (mCodiceMateriale != value)
				{
					RaiseNotifyPropertyChanging("CodiceMateriale");
					mCodiceMateriale = value;
					RaiseNotifyPropertyChanged("CodiceMateriale");
				}
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Mensile checks Mese in 1..12 and Trimestrale checks Periodo in 1..4; any other
		/// periodicity checks neither. Errors accumulate, so one call can report several:
		/// Trimestrale with Periodo 5 and Anno 0 adds two messages.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			// A whitespace-only code counts as missing.
			if(string.IsNullOrWhiteSpace(CodiceMateriale) && TipoStampaDichiarazione != TipoStampaConai.Esenzione)
			{
				messageList.Add(new MessageItem("Inserire un Codice Materiale.", -1, nameof(CodiceMateriale), MessageType.Error));
			}
			if(Periodicita == TipoPeriodicitaIntrastat.Mensile)
			{
				if (Mese < 1 || Mese > 12)
				{
					messageList.Add(new MessageItem("Il Periodo non è congruente con la scelta della Periodicità Mensile.", -1, nameof(Periodo), MessageType.Error));
				}
			}
			if (Periodicita == TipoPeriodicitaIntrastat.Trimestrale)
			{
				if (Periodo < 1 || Periodo > 4)
				{
					messageList.Add(new MessageItem("Il Periodo non è congruente con la scelta della Periodicità Trimestrale.", -1, nameof(Periodo), MessageType.Error));

				}
			}
			if (Anno == 0)
			{
				messageList.Add(new MessageItem("Impostare un Anno d'Esercizio.", -1, nameof(Anno), MessageType.Error));
			}
		}
		#endregion
	}



}
