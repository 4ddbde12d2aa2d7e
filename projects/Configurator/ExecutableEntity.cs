/*
 * Describes an executable with its arguments, start time, frequency, server path, flags, user and
 * database source, as a serializable card entity that raises change notifications. OnIsValid adds
 * error messages to the given list when required text is empty or the arguments do not agree with
 * User and DBSource. Each message names the property it concerns.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator {
	[DataContract]
	public class ExecutableEntity : AbstractCardEntity {

		private int mIdDeployment;
		private string mExecutableName;
		private string mDescription;
		private string mArguments;
		private int mStartTime;
		private ExeFrequency mFrequencyHour;
		private string mServerPath;
		private bool mEnabled;
		private bool mOverride;
		private bool mStandard;
		private string mUser;
		private string mDBSource;

		/// <summary>
		/// Goes through the property, so a new entity starts at H1 rather than the enum's default
		/// value.
		/// </summary>
		public ExecutableEntity() {
			FrequencyHour = ExeFrequency.H1;
		}

		[DataMember, Column]
		public int IdDeployment {
			get { return mIdDeployment; }
			set {
				if (mIdDeployment != value) {
					RaiseNotifyPropertyChanging("IdDeployment");
					mIdDeployment = value;
					RaiseNotifyPropertyChanged("IdDeployment");
				}
			}
		}

		[DataMember, Column("ExecutableName")]
		public string ExecutableName {
			get { return mExecutableName; }
			set {
				if (mExecutableName != value) {
					RaiseNotifyPropertyChanging("ExecutableName");
					mExecutableName = value;
					RaiseNotifyPropertyChanged("ExecutableName");
				}
			}
		}

		[DataMember, Column("Description")]
		public string Description {
			get { return mDescription; }
			set {
				if (mDescription != value) {
					RaiseNotifyPropertyChanging("Description");
					mDescription = value;
					RaiseNotifyPropertyChanged("Description");
				}
			}
		}

		[DataMember, Column("Arguments")]
		public string Arguments {
			get { return mArguments; }
			set {
				if (mArguments != value) {
					RaiseNotifyPropertyChanging("Arguments");
					mArguments = value;
					RaiseNotifyPropertyChanged("Arguments");
				}
			}
		}

		[DataMember, Column("StartTime")]
		public int StartTime {
			get { return mStartTime; }
			set {
				if (mStartTime != value) {
					RaiseNotifyPropertyChanging("StartTime");
					mStartTime = value;
					RaiseNotifyPropertyChanged("StartTime");
				}
			}
		}

		[DataMember, Column("FrequencyHour")]
		public ExeFrequency FrequencyHour {
			get { return mFrequencyHour; }
			set {
				if (mFrequencyHour != value) {
					RaiseNotifyPropertyChanging("FrequencyHour");
					mFrequencyHour = value;
					RaiseNotifyPropertyChanged("FrequencyHour");
				}
			}
		}

		[DataMember, Column("ServerPath")]
		public string ServerPath {
			get { return mServerPath; }
			set {
				if (mServerPath != value) {
					RaiseNotifyPropertyChanging("ServerPath");
					mServerPath = value;
					RaiseNotifyPropertyChanged("ServerPath");
				}
			}
		}

		[DataMember, Column("Enabled")]
		public bool Enabled {
			get { return mEnabled; }
			set {
				if (mEnabled != value) {
					RaiseNotifyPropertyChanging("Enabled");
					mEnabled = value;
					RaiseNotifyPropertyChanged("Enabled");
				}
			}
		}

		[DataMember, Column("Override")]
		public bool Override {
			get { return mOverride; }
			set {
				if (mOverride != value) {
					RaiseNotifyPropertyChanging("Override");
					mOverride = value;
					RaiseNotifyPropertyChanged("Override");
				}
			}
		}

		[DataMember, Column("Standard")]
		public bool Standard {
			get { return mStandard; }
			set {
				if (mStandard != value) {
					RaiseNotifyPropertyChanging("Standard");
					mStandard = value;
					RaiseNotifyPropertyChanged("Standard");
				}
			}
		}

		/// <summary>
		/// Unlike the other properties, SDP is an auto-property, so setting it raises no change
		/// notifications.
		/// </summary>
		[DataMember, Column("SDP")]
		public bool SDP { get; set; }

		[DataMember, Column("User")]
		public string User {
			get { return mUser; }
			set {
				if (mUser != value) {
					RaiseNotifyPropertyChanging("User");
					mUser = value;
					RaiseNotifyPropertyChanged("User");
				}
			}
		}

		[DataMember, Column("DBSource")]
		public string DBSource {
			get { return mDBSource; }
			set {
				if (mDBSource != value) {
					RaiseNotifyPropertyChanging("DBSource");
					mDBSource = value;
					RaiseNotifyPropertyChanged("DBSource");
				}
			}
		}

		/// <summary>
		/// Adds errors to messageList rather than throwing, each with -1 and the property name the
		/// message belongs to. Description and ServerPath must be non-empty. The argument checks
		/// run only when Arguments has text.
		/// </summary>
		protected override void OnIsValid(MessageList messageList) {
			if (String.IsNullOrEmpty(Description)) {
				messageList.Add(new MessageItem("Indicare una descrizione valida.", -1, "Description",
					MessageType.Error));
			}

			if (String.IsNullOrEmpty(ServerPath)) {
				messageList.Add(new MessageItem("Impostare il percorso dell'eseguibile.", -1, "ServerPath",
					MessageType.Error));
			}

			if (!string.IsNullOrEmpty(Arguments)) {
				// Splits on single spaces and matches whole tokens, ignoring case. For "run $User
				// $azienda" the parts are "run", "$User", "" and "$azienda", so hasUser and
				// hasAzienda are true. A token like "$user," or "-u=$user" does not match.
				var split = Arguments.Split(' ');
				var hasPassword = split.Contains("$password", StringComparer.InvariantCultureIgnoreCase);
				var hasUser = split.Contains("$user", StringComparer.InvariantCultureIgnoreCase);
				var hasAzienda = split.Contains("$azienda", StringComparer.InvariantCultureIgnoreCase);

				// $user and $password both require User and both attach their message to User, so
				// one entity can get two messages for that property.
				if (hasUser && String.IsNullOrEmpty(User)) {
					messageList.Add(new MessageItem("Tra gli argomenti dell'eseguibile è presente '$user'; occorre indicare l'utente.", -1,
						"User", MessageType.Error));
				}
				if (hasPassword && String.IsNullOrEmpty(User)) {
					messageList.Add(new MessageItem("Tra gli argomenti dell'eseguibile è presente '$password'; occorre indicare di quale utente.", -1,
						"User", MessageType.Error));
				}
				if (hasAzienda && String.IsNullOrEmpty(DBSource)) {
					messageList.Add(new MessageItem("Tra gli argomenti dell'eseguibile è presente '$azienda'; occorre indicare un'azienda.", -1,
						"DBSource", MessageType.Error));
				}
				// The opposite check: a DBSource without an $azienda token is also an error.
				// Because it sits inside the Arguments test, a DBSource with empty Arguments is
				// not reported.
				if (!hasAzienda && !String.IsNullOrEmpty(DBSource)) {
					messageList.Add(new MessageItem("È stata indicata un'azienda, ma '$azienda' non compare tra gli argomenti.", -1,
						"DBSource", MessageType.Error));
				}
			}
		}
	}
}
