/*
 * Describes a database structure update for binding: the target database, its current version, the
 * product version, an identifier string, a list of feedback log items, a few flags, a counter and
 * a message. OnIsValid requires a target and a current version before the entity counts as valid.
 * TargetIsConfig is computed from TargetDB on each read instead of being stored. As in the other
 * entities, each setter raises changing and changed notifications only when the value differs.
 */
using Pellarex.EstroAF;
using System;

namespace Configurator
{
	/// <summary>
	/// Feedbacks, ForceReadFeedback, ForceUpdateDBVersion, RequestShowLog and Message lack
	/// DataMember, so the data contract serializes none of them.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public class UpdateDBStructureEntity : AbstractActionViewEntity 
{
		private string mTargetDB;
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TargetDB
		{
			get
			{
				return this.mTargetDB;
			}
			set
			{
				if ((this.mTargetDB != value))
				{
					this.RaiseNotifyPropertyChanging("TargetDB");
					this.mTargetDB = value;
					this.RaiseNotifyPropertyChanged("TargetDB");
				}
			}
		}
		private string mTicket;
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Ticket
		{
			get
			{
				return this.mTicket;
			}
			set
			{
				if ((this.mTicket != value))
				{
					this.RaiseNotifyPropertyChanging("Ticket");
					this.mTicket = value;
					this.RaiseNotifyPropertyChanged("Ticket");
				}
			}
		}
		private string mDBVersion;
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DBVersion
		{
			get
			{
				return this.mDBVersion;
			}
			set
			{
				if ((this.mDBVersion != value))
				{
					this.RaiseNotifyPropertyChanging("DBVersion");
					this.mDBVersion = value;
					this.RaiseNotifyPropertyChanged("DBVersion");
				}
			}
		}
		private string mProductVersion;
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ProductVersion
		{
			get
			{
				return this.mProductVersion;
			}
			set
			{
				if ((this.mProductVersion != value))
				{
					this.RaiseNotifyPropertyChanging("ProductVersion");
					this.mProductVersion = value;
					this.RaiseNotifyPropertyChanged("ProductVersion");
				}
			}
		}
		private Pellarex.EstroAF.ObservableList<UpdateStructureLogItemEntity> mFeedbacks;
		public Pellarex.EstroAF.ObservableList<UpdateStructureLogItemEntity> Feedbacks
		{
			get
			{
				return this.mFeedbacks;
			}
			set
			{
				// The setter compares references, so replacing the list notifies, while adding
				// items to the current list raises no "Feedbacks" notification here.
				if ((this.mFeedbacks != value))
				{
					this.RaiseNotifyPropertyChanging("Feedbacks");
					this.mFeedbacks = value;
					this.RaiseNotifyPropertyChanged("Feedbacks");
				}
			}
		}
		private bool mIsApplicationDatabase;
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsApplicationDatabase
		{
			get
			{
				return this.mIsApplicationDatabase;
			}
			set
			{
				if ((this.mIsApplicationDatabase != value))
				{
					this.RaiseNotifyPropertyChanging("IsApplicationDatabase");
					this.mIsApplicationDatabase = value;
					this.RaiseNotifyPropertyChanged("IsApplicationDatabase");
				}
			}
		}
		private bool mInconsistentVersion;
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool InconsistentVersion
		{
			get
			{
				return this.mInconsistentVersion;
			}
			set
			{
				if ((this.mInconsistentVersion != value))
				{
					this.RaiseNotifyPropertyChanging("InconsistentVersion");
					this.mInconsistentVersion = value;
					this.RaiseNotifyPropertyChanged("InconsistentVersion");
				}
			}
		}
		private bool mForceReadFeedback;
		public bool ForceReadFeedback
		{
			get
			{
				return this.mForceReadFeedback;
			}
			set
			{
				if ((this.mForceReadFeedback != value))
				{
					this.RaiseNotifyPropertyChanging("ForceReadFeedback");
					this.mForceReadFeedback = value;
					this.RaiseNotifyPropertyChanged("ForceReadFeedback");
				}
			}
		}
		private bool mForceUpdateDBVersion;
		public bool ForceUpdateDBVersion
		{
			get
			{
				return this.mForceUpdateDBVersion;
			}
			set
			{
				if ((this.mForceUpdateDBVersion != value))
				{
					this.RaiseNotifyPropertyChanging("ForceUpdateDBVersion");
					this.mForceUpdateDBVersion = value;
					this.RaiseNotifyPropertyChanged("ForceUpdateDBVersion");
				}
			}
		}
		/// <summary>
		/// Each check adds its own error with code -1, so a call with both values missing adds two
		/// messages. IsNullOrEmpty lets a whitespace-only string pass, e.g. "  ".
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if (String.IsNullOrEmpty(this.mTargetDB))
				messageList.Add(new MessageItem("DB target non definito", -1, Pellarex.EstroAF.MessageType.Error));
			if (String.IsNullOrEmpty(this.mDBVersion))
				messageList.Add(new MessageItem("Versione attuale non indicata", -1, Pellarex.EstroAF.MessageType.Error));
		}
		private int mRequestShowLog;
		public int RequestShowLog
		{
			get
			{
				return this.mRequestShowLog;
			}
			set
			{
				// Only a changed number notifies. Setting 3 when the value is already 3 is silent,
				// so a caller that wants a new signal must assign a different value.
				if ((this.mRequestShowLog != value))
				{
					this.RaiseNotifyPropertyChanging("RequestShowLog");
					this.mRequestShowLog = value;
					this.RaiseNotifyPropertyChanged("RequestShowLog");
				}
			}
		}
		private string mMessage;
		public string Message
		{
			get
			{
				return this.mMessage;
			}
			set
			{
				if ((this.mMessage != value))
				{
					this.RaiseNotifyPropertyChanging("Message");
					this.mMessage = value;
					this.RaiseNotifyPropertyChanged("Message");
				}
			}
		}
		/// <summary>
		/// Compares ordinally and ignores case, so "appconfig" and "APPCONFIG" both give true and a
		/// null TargetDB gives false. A TargetDB change raises notifications only for "TargetDB",
		/// not for this property.
		/// </summary>
		public bool TargetIsConfig
		{
			get
			{
				return String.Equals(this.TargetDB, "AppConfig", StringComparison.OrdinalIgnoreCase);
			}
		}
	}
}
