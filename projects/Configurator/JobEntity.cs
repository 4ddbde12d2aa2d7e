using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Agent.Schedule;

namespace Configurator
{
	/// <summary>
	/// Represents a job entity.
	/// </summary>
	[DataContract]
	public class JobEntity : AbstractUpdatableEntity
	{
		/// <summary>
		/// Every field starts at its type default until a setter or the serializer fills it: 0 for
		/// the ints, null for the strings, DateTime.MinValue for mLastExecution and false for
		/// mHasError.
		/// </summary>
		private int mId;
		private string mDescription;
		private string mXmlCommand;
		private JobState mJobState;
		private DateTime mLastExecution;
		/// <summary>
		/// This is the only field here without a Column mapping. It travels with the data contract
		/// but is not stored, so a record read back from the database arrives without it.
		/// </summary>
		private string mLastExecutionString;
		private int mLastExecutionMin;
		private string mLastError;
		private bool mHasError;
		private int mPid;

		/// <summary>
		/// Gets or sets the ID.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "Id")]
		public int Id
		{
			get
			{
				return this.mId;
			}
			set
			{
				// Assigning the value already held does nothing and raises no events. Strings are
				// compared by content, so an equal but distinct string instance also counts as
				// unchanged.
				if (this.mId != value)
				{
					// Changing is raised before the field is written and Changed after it.
					// Handlers of the first still see the old value and handlers of the second see
					// the new one. Every setter in these classes keeps this order.
					this.RaiseNotifyPropertyChanging("Id");
					this.mId = value;
					this.RaiseNotifyPropertyChanged("Id");
				}
			}
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "Description")]
		public string Description
		{
			get
			{
				return this.mDescription;
			}
			set
			{
				if (this.mDescription != value)
				{
					this.RaiseNotifyPropertyChanging("Description");
					this.mDescription = value;
					this.RaiseNotifyPropertyChanged("Description");
				}
			}
		}

		/// <summary>
		/// Gets or sets the XML command.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "XmlCommand")]
		public string XmlCommand
		{
			get
			{
				return this.mXmlCommand;
			}
			set
			{
				if (this.mXmlCommand != value)
				{
					this.RaiseNotifyPropertyChanging("XmlCommand");
					this.mXmlCommand = value;
					this.RaiseNotifyPropertyChanged("XmlCommand");
				}
			}
		}

		/// <summary>
		/// Gets or sets the job state.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "JobState")]
		public JobState JobState
		{
			get
			{
				return this.mJobState;
			}
			set
			{
				if (this.mJobState != value)
				{
					this.RaiseNotifyPropertyChanging("JobState");
					this.mJobState = value;
					this.RaiseNotifyPropertyChanged("JobState");
				}
			}
		}

		/// <summary>
		/// Gets or sets the last execution.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "LastExecution")]
		public DateTime LastExecution
		{
			get
			{
				return this.mLastExecution;
			}
			set
			{
				// DateTime inequality compares ticks only. A value that differs just in Kind
				// (local, UTC or unspecified) is treated as unchanged and is not stored.
				if (this.mLastExecution != value)
				{
					this.RaiseNotifyPropertyChanging("LastExecution");
					this.mLastExecution = value;
					this.RaiseNotifyPropertyChanged("LastExecution");
				}
			}
		}

		/// <summary>
		/// Gets or sets the last execution string.
		/// </summary>
		/// <remarks>
		/// This does not serialize the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember]
		public string LastExecutionString
		{
			get
			{
				return this.mLastExecutionString;
			}
			set
			{
				if (this.mLastExecutionString != value)
				{
					this.RaiseNotifyPropertyChanging("LastExecutionString");
					this.mLastExecutionString = value;
					this.RaiseNotifyPropertyChanged("LastExecutionString");
				}
			}
		}

		/// <summary>
		/// Gets or sets the last execution in minutes.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "LastExecutionMin")]
		public int LastExecutionMin
		{
			get
			{
				return this.mLastExecutionMin;
			}
			set
			{
				if (this.mLastExecutionMin != value)
				{
					this.RaiseNotifyPropertyChanging("LastExecutionMin");
					this.mLastExecutionMin = value;
					this.RaiseNotifyPropertyChanged("LastExecutionMin");
				}
			}
		}

		/// <summary>
		/// Gets or sets the last error.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "LastError")]
		public string LastError
		{
			get
			{
				return this.mLastError;
			}
			set
			{
				if (this.mLastError != value)
				{
					this.RaiseNotifyPropertyChanging("LastError");
					this.mLastError = value;
					this.RaiseNotifyPropertyChanged("LastError");
					// HasError is derived from the text: null or "" gives false, and any other
					// text, even whitespace, gives true. It is updated after LastError's own
					// events, so listeners see the new text first. Replacing one error with
					// another leaves HasError true and raises no HasError events.
					this.HasError = (!string.IsNullOrEmpty(this.mLastError));
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether there is an error.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "HasError")]
		public bool HasError
		{
			get
			{
				return this.mHasError;
			}
			set
			{
				// HasError can also be set directly, which can leave it out of step with LastError
				// until LastError next changes.
				if (this.mHasError != value)
				{
					this.RaiseNotifyPropertyChanging("HasError");
					this.mHasError = value;
					this.RaiseNotifyPropertyChanged("HasError");
				}
			}
		}

		/// <summary>
		/// Gets or sets the process ID.
		/// </summary>
		/// <remarks>
		/// This serializes the value of the property to the database when it is updated.
		/// </remarks>
		[DataMember, Column(Name = "Pid")]
		public int Pid
		{
			get
			{
				return this.mPid;
			}
			set
			{
				if (this.mPid != value)
				{
					this.RaiseNotifyPropertyChanging("Pid");
					this.mPid = value;
					this.RaiseNotifyPropertyChanged("Pid");
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JobEntity"/> class.
		/// </summary>
		public JobEntity()
		{
		}
	}
}
