/*
 * Represents one row of schedule data as a TempTable item: report name, schedule name,
 * description, execution state, failure reason, last execution time and time of day. Unlike the
 * other row types, the Column attributes here pass the column name positionally, and every name
 * equals its property name. Setters raise changing, assign and raise changed only when the value
 * differs.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;
using Pellarex.Servizi;


namespace Pellarex.Servizi
{
	/// <summary>
	/// Riga schedulazione per il cruscotto schedulazioni
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaSchedulazione : AbstractTempTableItem
	{

		/// <summary>
		/// The literal in the attribute matches the property name, so renaming the property without
		/// also changing the literal splits the two.
		/// </summary>
		private string mReportItemNameDescription;
		/// <summary>
		/// Nome del report schedulato
		/// </summary> 
		[DataMember(), Column("ReportItemNameDescription")]
		public string ReportItemNameDescription
		{
			get
			{
				return mReportItemNameDescription;
			}
			set
			{
				if (mReportItemNameDescription != value)
				{
					RaiseNotifyPropertyChanging("ReportItemNameDescription");
					mReportItemNameDescription = value;
					RaiseNotifyPropertyChanged("ReportItemNameDescription");
				}
			}
		}


		private string mScheduleName;
		/// <summary>
		/// Nome della schedulazione
		/// </summary> 
		[DataMember(), Column("ScheduleName")]
		public string ScheduleName
		{
			get
			{
				return mScheduleName;
			}
			set
			{
				if (mScheduleName != value)
				{
					RaiseNotifyPropertyChanging("ScheduleName");
					mScheduleName = value;
					RaiseNotifyPropertyChanged("ScheduleName");
				}
			}
		}


		private string mDescription;
		/// <summary>
		/// Descrizione della schedulazione
		/// </summary> 
		[DataMember(), Column("Description")]
		public string Description
		{
			get
			{
				return mDescription;
			}
			set
			{
				if (mDescription != value)
				{
					RaiseNotifyPropertyChanging("Description");
					mDescription = value;
					RaiseNotifyPropertyChanged("Description");
				}
			}
		}


		/// <summary>
		/// Uses the same ReportScheduleExecutionState type as
		/// CruscottoSchedulazioneReportEntity.StatoSchedulazione; unset, it holds the enum's zero
		/// value.
		/// </summary>
		private ReportScheduleExecutionState mScheduleState;
		/// <summary>
		/// Stato di esecuzione della schedulazione
		/// </summary> 
		[DataMember(), Column("ScheduleState")]
		public ReportScheduleExecutionState ScheduleState
		{
			get
			{
				return mScheduleState;
			}
			set
			{
				if (mScheduleState != value)
				{
					RaiseNotifyPropertyChanging("ScheduleState");
					mScheduleState = value;
					RaiseNotifyPropertyChanged("ScheduleState");
				}
			}
		}


		/// <summary>
		/// Null unless a failure reason was assigned; this class does not tie it to the execution
		/// state.
		/// </summary>
		private string mReason;
		/// <summary>
		/// Motivo di errore della schedulazione
		/// </summary> 
		[DataMember(), Column("Reason")]
		public string Reason
		{
			get
			{
				return mReason;
			}
			set
			{
				if (mReason != value)
				{
					RaiseNotifyPropertyChanging("Reason");
					mReason = value;
					RaiseNotifyPropertyChanged("Reason");
				}
			}
		}


		/// <summary>
		/// Not nullable: a schedule that never ran can only be shown here as DateTime.MinValue.
		/// </summary>
		private DateTime mLastExecutionTime;
		/// <summary>
		/// Ultima esecuzione della schedulazione
		/// </summary> 
		[DataMember(), Column("LastExecutionTime")]
		public DateTime LastExecutionTime
		{
			get
			{
				return mLastExecutionTime;
			}
			set
			{
				if (mLastExecutionTime != value)
				{
					RaiseNotifyPropertyChanging("LastExecutionTime");
					mLastExecutionTime = value;
					RaiseNotifyPropertyChanged("LastExecutionTime");
				}
			}
		}


		/// <summary>
		/// Held as a string, not a DateTime or TimeSpan, so no format is enforced and no time
		/// arithmetic is possible without parsing.
		/// </summary>
		private string mTime;
		/// <summary>
		/// Orario della schedulazione
		/// </summary> 
		[DataMember(), Column("Time")]
		public string Time
		{
			get
			{
				return mTime;
			}
			set
			{
				if (mTime != value)
				{
					RaiseNotifyPropertyChanging("Time");
					mTime = value;
					RaiseNotifyPropertyChanged("Time");
				}
			}
		}



	}
}
