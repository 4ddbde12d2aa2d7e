/*
 * Represents a user card: scalar fields mapped to columns, a nested UserSecurity permission set,
 * and lists for groups, vacant groups, per-company properties, available database sources and
 * per-company e-mail settings. The constructor fills the password fields with empty strings and
 * creates every collection, so OnIsValid can read them on a fresh instance. Every setter with a
 * backing field raises changing and changed notifications only when the value differs. OnIsValid
 * appends messages to the supplied MessageList instead of throwing. It picks a strong-password
 * check or a plain confirmation check by ApplySecurity, then checks database credentials,
 * properties, mail, groups, configurator access and e-mail rows in turn.
 */
#pragma warning disable CS1591

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	/// <summary>
	/// KnownType lets the data-contract serializer accept the nested UserSecurity object held by
	/// the UserSecurity member.
	/// </summary>
	[DataContract]
	[KnownType(typeof(UserSecurity))]
	public class UsersEntity : AbstractCardEntity
	{
		/// <summary>
		/// The properties over mPasswordConfirm, the list fields and mUserSecurity carry DataMember
		/// but no Column attribute, unlike the scalar user fields.
		/// </summary>
		private string mPasswordConfirm;
		private int mIDTenant;
		private string mUserName;
		private string mNote;
		private string mDescription;
		private string mPassword;
		private string mMail;
		private string mDBUser;
		private string mDBPassword;
		/// <summary>
		/// Both DateTime fields hold DateTime.MinValue until they are loaded or assigned.
		/// </summary>
		private System.DateTime mPasswordChangeDate;
		private System.DateTime mUserAccessDate;
		private bool mForceUpdate;
		private bool mPredefined;
		private string mGoogleID;
		private string mGooglePassword;
		private bool mAllowConfiguratorAccess;
		private ObservableList<RowGroup> mRowsVacantGroups;
		private UserSecurity mUserSecurity;
		private ObservableList<RowProperty> mRowsProperties;
		private ObservableList<RowGroup> mRowGroups;
		private List<RowDBSources> mAvaiableDBSources;
		private string mSign;
		private bool mDisableApplicationAccess;
		private ObservableList<UserEmail> mUserEmails;
		private bool mTFAEnabled;

		public UsersEntity()
		{
			// mPassword starts as null, so this assignment of an empty string passes the setter's
			// guard and raises notifications during construction. The checks in OnIsValid then see
			// empty strings rather than null.
			this.Password = string.Empty;
			this.PasswordConfirm = string.Empty;
			this.DBPassword = string.Empty;
			// OnIsValid calls GroupBy, Where, Count and foreach on RowsProperties, RowGroups and
			// UserEmails without null checks, so these lists must still be non-null when it runs.
			this.AvaiableDBSources = new List<RowDBSources>();
			this.RowGroups = new ObservableList<RowGroup>();
			this.RowsProperties = new ObservableList<RowProperty>();
			this.RowsVacantGroups = new ObservableList<RowGroup>();
			this.UserSecurity = new UserSecurity();
			this.UserEmails = new ObservableList<UserEmail>();
		}

		/// <summary>
		/// This has no Column attribute and no change notification, and its only role here is to
		/// pick which password rule set OnIsValid applies.
		/// </summary>
		[DataMember]
		public bool ApplySecurity { get; set; }

		[DataMember]
		[NoTemplate]
		public string PasswordConfirm
		{
			get { return this.mPasswordConfirm; }
			set
			{
				if (this.mPasswordConfirm != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(PasswordConfirm));
					this.mPasswordConfirm = value;
					this.RaiseNotifyPropertyChanged(nameof(PasswordConfirm));
				}
			}
		}

		/// <summary>
		/// OnIsValid passes this to the strong-password check and, in the plain branch, compares it
		/// with Password to decide whether a confirmation is needed.
		/// </summary>
		[DataMember]
		[NoTemplate]
		public string PasswordOld { get; set; }

		[DataMember]
		[NoTemplate]
		public bool PasswordChanged { get; set; }

		[DataMember]
		[Column(Name = "IDTenant")]
		public int IDTenant
		{
			get { return this.mIDTenant; }
			set
			{
				if (this.mIDTenant != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(IDTenant));
					this.mIDTenant = value;
					this.RaiseNotifyPropertyChanged(nameof(IDTenant));
				}
			}
		}

		[DataMember]
		[Column(Name = "UserName")]
		public string UserName
		{
			get { return this.mUserName; }
			set
			{
				if (this.mUserName != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(UserName));
					this.mUserName = value;
					this.RaiseNotifyPropertyChanged(nameof(UserName));
				}
			}
		}

		[DataMember]
		[Column(Name = "Note")]
		public string Note
		{
			get { return this.mNote; }
			set
			{
				if (this.mNote != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Note));
					this.mNote = value;
					this.RaiseNotifyPropertyChanged(nameof(Note));
				}
			}
		}

		[DataMember]
		[Column(Name = "Description")]
		public string Description
		{
			get { return this.mDescription; }
			set
			{
				if (this.mDescription != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Description));
					this.mDescription = value;
					this.RaiseNotifyPropertyChanged(nameof(Description));
				}
			}
		}

		/// <summary>
		/// OnIsValid compares this value with PasswordOld and PasswordConfirm, and it limits the
		/// length of its encoded form.
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "Password")]
		public string Password
		{
			get { return this.mPassword; }
			set
			{
				if (this.mPassword != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Password));
					this.mPassword = value;
					this.RaiseNotifyPropertyChanged(nameof(Password));
				}
			}
		}

		[DataMember]
		[Column(Name = "Mail")]
		public string Mail
		{
			get { return this.mMail; }
			set
			{
				if (this.mMail != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Mail));
					this.mMail = value;
					this.RaiseNotifyPropertyChanged(nameof(Mail));
				}
			}
		}

		[DataMember]
		[Column(Name = "DBUser")]
		public string DBUser
		{
			get { return this.mDBUser; }
			set
			{
				if (this.mDBUser != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DBUser));
					this.mDBUser = value;
					this.RaiseNotifyPropertyChanged(nameof(DBUser));
				}
			}
		}

		[DataMember]
		[NoTemplate]
		[Column(Name = "DBPassword")]
		public string DBPassword
		{
			get { return this.mDBPassword; }
			set
			{
				if (this.mDBPassword != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DBPassword));
					this.mDBPassword = value;
					this.RaiseNotifyPropertyChanged(nameof(DBPassword));
				}
			}
		}

		[DataMember]
		[Column(Name = "PasswordChangeDate")]
		public System.DateTime PasswordChangeDate
		{
			get { return this.mPasswordChangeDate; }
			set
			{
				if (this.mPasswordChangeDate != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(PasswordChangeDate));
					this.mPasswordChangeDate = value;
					this.RaiseNotifyPropertyChanged(nameof(PasswordChangeDate));
				}
			}
		}

		[DataMember]
		[Column(Name = "UserAccessDate")]
		public System.DateTime UserAccessDate
		{
			get { return this.mUserAccessDate; }
			set
			{
				if (this.mUserAccessDate != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(UserAccessDate));
					this.mUserAccessDate = value;
					this.RaiseNotifyPropertyChanged(nameof(UserAccessDate));
				}
			}
		}

		[DataMember]
		[Column(Name = "ForceUpdate")]
		public bool ForceUpdate
		{
			get { return this.mForceUpdate; }
			set
			{
				if (this.mForceUpdate != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(ForceUpdate));
					this.mForceUpdate = value;
					this.RaiseNotifyPropertyChanged(nameof(ForceUpdate));
				}
			}
		}

		[DataMember]
		[Column(Name = "Predefined")]
		public bool Predefined
		{
			get { return this.mPredefined; }
			set
			{
				if (this.mPredefined != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Predefined));
					this.mPredefined = value;
					this.RaiseNotifyPropertyChanged(nameof(Predefined));
				}
			}
		}

		/// <summary>
		/// Maps to the GoogleId column, whose casing differs from the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "GoogleId")]
		public string GoogleID
		{
			get { return this.mGoogleID; }
			set
			{
				if (this.mGoogleID != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(GoogleID));
					this.mGoogleID = value;
					this.RaiseNotifyPropertyChanged(nameof(GoogleID));
				}
			}
		}

		[DataMember]
		[Column(Name = "GooglePassword")]
		public string GooglePassword
		{
			get { return this.mGooglePassword; }
			set
			{
				if (this.mGooglePassword != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(GooglePassword));
					this.mGooglePassword = value;
					this.RaiseNotifyPropertyChanged(nameof(GooglePassword));
				}
			}
		}

		[DataMember]
		[Column(Name = "AllowConfiguratorAccess")]
		public bool AllowConfiguratorAccess
		{
			get { return this.mAllowConfiguratorAccess; }
			set
			{
				if (this.mAllowConfiguratorAccess != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(AllowConfiguratorAccess));
					this.mAllowConfiguratorAccess = value;
					this.RaiseNotifyPropertyChanged(nameof(AllowConfiguratorAccess));
				}
			}
		}

		/// <summary>
		/// CopyFromTemplate copies this list by reference, so an entity created from a template
		/// holds the same list object.
		/// </summary>
		[DataMember]
		public ObservableList<RowGroup> RowsVacantGroups
		{
			get { return this.mRowsVacantGroups; }
			set
			{
				if (this.mRowsVacantGroups != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(RowsVacantGroups));
					this.mRowsVacantGroups = value;
					this.RaiseNotifyPropertyChanged(nameof(RowsVacantGroups));
				}
			}
		}

		[DataMember]
		public UserSecurity UserSecurity
		{
			get { return this.mUserSecurity; }
			set
			{
				if (this.mUserSecurity != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(UserSecurity));
					this.mUserSecurity = value;
					this.RaiseNotifyPropertyChanged(nameof(UserSecurity));
				}
			}
		}

		[DataMember]
		public ObservableList<RowProperty> RowsProperties
		{
			get { return this.mRowsProperties; }
			set
			{
				if (this.mRowsProperties != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(RowsProperties));
					this.mRowsProperties = value;
					this.RaiseNotifyPropertyChanged(nameof(RowsProperties));
				}
			}
		}

		[DataMember]
		public ObservableList<RowGroup> RowGroups
		{
			get { return this.mRowGroups; }
			set
			{
				if (this.mRowGroups != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(RowGroups));
					this.mRowGroups = value;
					this.RaiseNotifyPropertyChanged(nameof(RowGroups));
				}
			}
		}

		/// <summary>
		/// List&lt;T&gt; does not overload ==, so the guard compares references, and assigning a
		/// new list with the same items still raises both notifications.
		/// </summary>
		[DataMember]
		public List<RowDBSources> AvaiableDBSources
		{
			get { return this.mAvaiableDBSources; }
			set
			{
				if (this.mAvaiableDBSources != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(AvaiableDBSources));
					this.mAvaiableDBSources = value;
					this.RaiseNotifyPropertyChanged(nameof(AvaiableDBSources));
				}
			}
		}

		/// <summary>
		/// Sign is stored in the UserSign column, not in a column named after the property.
		/// </summary>
		[DataMember]
		[Column(Name = "UserSign")]
		public string Sign
		{
			get { return this.mSign; }
			set
			{
				if (this.mSign != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(Sign));
					this.mSign = value;
					this.RaiseNotifyPropertyChanged(nameof(Sign));
				}
			}
		}

		[DataMember]
		[Column(Name = "DisableApplicationAccess")]
		public bool DisableApplicationAccess
		{
			get { return this.mDisableApplicationAccess; }
			set
			{
				if (this.mDisableApplicationAccess != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(DisableApplicationAccess));
					this.mDisableApplicationAccess = value;
					this.RaiseNotifyPropertyChanged(nameof(DisableApplicationAccess));
				}
			}
		}

		[DataMember]
		public ObservableList<UserEmail> UserEmails
		{
			get { return this.mUserEmails; }
			set
			{
				if (this.mUserEmails != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(UserEmails));
					this.mUserEmails = value;
					this.RaiseNotifyPropertyChanged(nameof(UserEmails));
				}
			}
		}

		[DataMember]
		[Column(Name = "TFAEnabled")]
		public bool TFAEnabled
		{
			get { return this.mTFAEnabled; }
			set
			{
				if (this.mTFAEnabled != value)
				{
					this.RaiseNotifyPropertyChanging(nameof(TFAEnabled));
					this.mTFAEnabled = value;
					this.RaiseNotifyPropertyChanged(nameof(TFAEnabled));
				}
			}
		}

		/// <summary>
		/// No check returns early, so one call can report several problems together, for example a
		/// short password, a missing group and a bad mail address.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			var userName = this.UserName;
			// With ApplySecurity set, StrongPasswordHelper judges the password on every
			// validation. Without it, only a non-empty password that differs from PasswordOld
			// needs confirming.
			if (this.ApplySecurity)
			{
				var enmResult = StrongPasswordHelper.Validate(userName, this.PasswordOld, this.Password);
				// Statuses not listed here add no message. The confirmation is checked only for
				// Valid, so a weak password yields one strength message and none about
				// confirmation.
				switch (enmResult)
				{
					case PasswordStatus.TooShort:
						messageList.Add(new MessageItem("Nuova Password troppo corta, inserire almeno 8 caratteri !", -1, nameof(Password), MessageType.Warning));
						break;
					case PasswordStatus.NotStrong:
						messageList.Add(new MessageItem("La nuova Password può contenere Maiuscole, Minuscole, Numerici o Unicode; per validarla almeno tre delle precedenti tipologie dovranno presentarsi !", -1, nameof(Password), MessageType.Warning));
						break;
					case PasswordStatus.ContainUserToken:
						messageList.Add(new MessageItem("La nuova Password contiene almeno 3 caratteri consecutivi del nome utente !", -1, nameof(Password), MessageType.Warning));
						break;
					case PasswordStatus.Valid:
						if (string.IsNullOrEmpty(this.PasswordConfirm))
							messageList.Add(new MessageItem("Confermare la nuova Password !", -1, nameof(this.PasswordConfirm), MessageType.Warning));
						else
						{
							// string.Equals is ordinal and case-sensitive, so values differing
							// only in letter case are reported as a mismatch.
							if (!this.Password.Equals(this.PasswordConfirm))
								messageList.Add(new MessageItem("Conferma Password errata !", -1, nameof(this.PasswordConfirm), MessageType.Warning));
						}
						break;
				}
			}
			else
			{
				// An empty Password skips confirmation entirely, and so does one equal to
				// PasswordOld. With PasswordOld "a" and Password "a", an empty confirm adds
				// nothing, while Password "b" with an empty confirm adds the repeat prompt.
				if (!string.IsNullOrEmpty(this.Password))
				{
					if (this.PasswordOld != this.Password)
					{
						if (string.IsNullOrEmpty(this.PasswordConfirm))
						{
							// These two messages use the MessageItem overload without a
							// MessageType, unlike the other messages in this method.
							messageList.Add(new MessageItem("Ripetere la password", -1, nameof(PasswordConfirm)));
						}
						else if (this.Password != this.PasswordConfirm)
						{
							messageList.Add(new MessageItem("La nuova password non corrisponde alla password di conferma", -1, nameof(PasswordConfirm)));
						}
					}
				}
			}

			// The limit of 30 applies to the output of Base64Helper.Encrypt, not to the typed
			// text, so the longest accepted password depends on that helper's output length. This
			// check runs after either branch above.
			if (!string.IsNullOrEmpty(Password) && Base64Helper.Encrypt(Password).Length > 30)
			{
				messageList.Add(new MessageItem("La lunghezza della password indicata eccede la dimensione massima, inserire una password più corta", -1, nameof(Password), MessageType.Warning));
			}

			// A filled DBPassword with an empty DBUser asks for the user name, while the reverse
			// case passes.
			if (!string.IsNullOrEmpty(this.DBPassword) && string.IsNullOrEmpty(this.DBUser))
				messageList.Add(new MessageItem("Credenziali SQL Server, inserire un nome Utente !", -1, nameof(this.DBUser), MessageType.Warning));

			// Rows are grouped by the pair (Property, DBSource). With rows (A, X), (A, X) and (B,
			// X), the group (A, X) has count 2, so the message is added, and it is added only once
			// however many pairs repeat.
			if (RowsProperties.GroupBy(i => new { i.Property, i.DBSource }).Where(g => g.Count() > 1).Any())
			{
				messageList.Add(new MessageItem("Non è possibile specificare due volte una proprietà per l'Utente sulla medesima ditta", -1, MessageType.Warning));
			}

			// Rows whose DBSource is null, empty or whitespace produce a single message in total,
			// tied to the RowsProperties field.
			if (RowsProperties.Where(a => string.IsNullOrWhiteSpace(a.DBSource)).Count() > 0)
				messageList.Add(new MessageItem("Impostare l'Azienda per la proprietà associata all'Utente !", -1, "RowsProperties", MessageType.Warning));

			if (!string.IsNullOrEmpty(this.Mail))
				if (!EntityHelper.CheckEMail(this.Mail))
					messageList.Add(new MessageItem("Indirizzo di posta elettronica non valido !", -1, nameof(Mail), MessageType.Warning));

			// Only the number of groups is checked here, not the content of any group row.
			if (RowGroups.Count == 0)
				messageList.Add(new MessageItem("Assegnare almeno un gruppo all'utente", -1, MessageType.Warning));

			// Here a whitespace-only password counts as missing, though the earlier checks treat
			// it as a real password.
			if (this.AllowConfiguratorAccess)
			{
				if (string.IsNullOrWhiteSpace(this.Password))
					messageList.Add(new MessageItem("Un Utente con l'accesso al Configuratore deve disporre di una password !", -1, MessageType.Warning));
			}

			// iRow is one-based and advances for every row, so the third row with an empty
			// DBSource is reported as row 3.
			var iRow = 1;
			foreach (UserEmail el in this.UserEmails)
			{
				if (string.IsNullOrEmpty(el.DBSource))
				{
					messageList.Add(new MessageItem("Inserire la ditta alla riga {0}", -1, MessageType.Warning, iRow.ToString()));
				}
				iRow++;
			}
			// Adds one message per DBSource that appears more than once, and First() only supplies
			// that shared value. Two rows with the same empty DBSource also form a group, so they
			// add this message besides their row messages.
			foreach (var emails in this.UserEmails
				.GroupBy(a => a.DBSource)
				.Where(a => a.Count() > 1)
				.Select(a => a.First()))
			{
				messageList.Add(new MessageItem("Attenzione la ditta " + emails.DBSource + " è stata inserita più volte", -1, MessageType.Warning));
			}
			// Only companies listed exactly once get the SMTP and sender checks, so the settings
			// of a duplicated company are not checked.
			foreach (var emails in this.UserEmails
				.GroupBy(a => a.DBSource)
				.Where(a => a.Count() == 1)
				.Select(a => a.First()))
			{
				if (!string.IsNullOrEmpty(emails.SmtpUser) && string.IsNullOrEmpty(emails.SmtpPassword))
				{
					messageList.Add(new MessageItem("Attenzione, impostare la password per la ditta {0}", -1, MessageType.Warning, emails.DBSource));
				}
				if (string.IsNullOrEmpty(emails.SmtpUser) && !string.IsNullOrEmpty(emails.SmtpPassword))
				{
					messageList.Add(new MessageItem("Attenzione, impostare l'utente per la ditta {0}", -1, MessageType.Warning, emails.DBSource));
				}
				// A row with signature, SMTP user, SMTP password and sender all empty is flagged
				// as unconfigured. Because user and password are both empty, it cannot also
				// trigger the two messages above.
				if (string.IsNullOrEmpty(emails.Signature) && string.IsNullOrEmpty(emails.SmtpUser) && string.IsNullOrEmpty(emails.SmtpPassword) && string.IsNullOrEmpty(emails.SenderEmail))
				{
					messageList.Add(new MessageItem("Attenzione, impostare le proprietà per la ditta {0}", -1, MessageType.Warning, emails.DBSource));
				}

				// The sender is optional, so only a non-empty value goes through
				// EntityHelper.CheckEMail.
				if (!string.IsNullOrEmpty(emails.SenderEmail) && !EntityHelper.CheckEMail(emails.SenderEmail))
				{
					messageList.Add(new MessageItem("Attenzione, il mittente <{0}> per la ditta {1} non è un indirizzo valido", -1, MessageType.Warning, emails.SenderEmail, emails.DBSource));
				}
			}
		}

		/// <summary>
		/// After the base copy, the template's RowsVacantGroups list itself is assigned, so both
		/// entities hold the same list object. A source that is not a UsersEntity makes the cast
		/// throw InvalidCastException.
		/// </summary>
		protected override void CopyFromTemplate(AbstractBindableEntity source)
		{
			base.CopyFromTemplate(source);
			this.RowsVacantGroups = ((UsersEntity)source).RowsVacantGroups;
		}

		/// <summary>
		/// Builds a new list on each call naming AvaiableDBSources, RowGroups, RowsProperties and
		/// RowsVacantGroups; UserSecurity and UserEmails are not in it.
		/// </summary>
		protected override System.Collections.Generic.List<string> OnGetSerializableProperties()
		{
			var lst = new List<string>
			{
				nameof(this.AvaiableDBSources),
				nameof(this.RowGroups),
				nameof(this.RowsProperties),
				nameof(this.RowsVacantGroups),
			};

			return lst;
		}
	}
}
