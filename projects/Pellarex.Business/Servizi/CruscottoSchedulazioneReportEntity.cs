/*
 * Holds the filter and result state of a report-schedule dashboard. Its send-date range has both
 * properties tagged in the Refresh parameter group. It also holds a TempTable of log rows and a
 * ReportScheduleExecutionState. Each setter raises changing, assigns and raises changed, and does
 * nothing when the value is unchanged.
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
	/// Cruscotto delle schedulazioni dei report
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CruscottoSchedulazioneReportEntity : AbstractDataViewEntity
	{
		/// <summary>
		/// Leaves every field at its default, so both dates start at DateTime.MinValue, the table
		/// at null and the state at the enum's zero value.
		/// </summary>
		public CruscottoSchedulazioneReportEntity()
		{
		}

		private DateTime mDataInvioDa;
		/// <summary>
		/// Data di schedulazione inferiore (Da)
		/// </summary>
		[DataMember(), Pellarex.EstroAF.DataParameter(Group = "Refresh")]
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
		[DataMember(), Pellarex.EstroAF.DataParameter(Group = "Refresh")]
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


		private TempTable mRigheLog;
		/// <summary>
		/// Righe di log delle schedulazioni dei report
		/// </summary>
		[DataMember()]
		public TempTable RigheLog
		{
			get
			{
				return mRigheLog;
			}
			set
			{
				if (mRigheLog != value)
				{
					RaiseNotifyPropertyChanging("RigheLog");
					mRigheLog = value;
					RaiseNotifyPropertyChanged("RigheLog");
				}
			}
		}



		/// <summary>
		/// Unlike the date range, this value carries no DataParameter attribute, so it is not part
		/// of the Refresh group.
		/// </summary>
		private ReportScheduleExecutionState mStatoSchedulazione;
		/// <summary>
		/// Stato della schedulazione: riuscita, errore o in esecuzione
		/// </summary>
		[DataMember()]
		public ReportScheduleExecutionState StatoSchedulazione
		{
			get
			{
				return mStatoSchedulazione;
			}
			set
			{
				if (mStatoSchedulazione != value)
				{
					RaiseNotifyPropertyChanging("StatoSchedulazione");
					mStatoSchedulazione = value;
					RaiseNotifyPropertyChanged("StatoSchedulazione");
				}
			}
		}

	}
}
