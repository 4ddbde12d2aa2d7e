/*
 * Holds one tenant's application settings as a data-contract entity: timeouts, logging switches,
 * outgoing-mail (SMTP) settings, automatic-update options and a mail retention period. Each mapped
 * property pairs a private field with a Column name and a setter that acts only when the value
 * changes. That setter calls RaiseNotifyPropertyChanging before the store and
 * RaiseNotifyPropertyChanged after it. The constructor fills defaults, and OnIsValid checks ranges
 * and addresses by adding error messages to the list it is given, using IsValidMail for the
 * address checks.
 */
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Pellarex.EstroAF;

namespace Configurator
{
	[DataContract]
	public class ApplicationParametersEntity : AbstractCardEntity
	{
		/// <summary>
		/// Keys the settings row to a tenant; every mapped property below repeats this shape of
		/// field, DataMember, Column name and guarded setter, so a new setting should copy it.
		/// </summary>
		private int mIdTenant;
        [DataMember]
        [Column(Name = "IDTenant")]
        public int IdTenant
		{
			set
			{
                // The equality guard means assigning the current value raises no notifications at
                // all: setting IdTenant to 3 twice on a new instance notifies only on the first
                // assignment, which moves it from 0 to 3.
                if (mIdTenant != value)
                {
                    // The changing call runs while the old value is still in the field and the
                    // changed call only after the store, so anything reading the property from
                    // those calls sees the old value first and the new value second.
                    RaiseNotifyPropertyChanging("IdTenant");
                    mIdTenant = value;
					RaiseNotifyPropertyChanged("IdTenant");
				}
			}
			get
			{
				return mIdTenant;
			}
		}


		private int mIdParametri;
        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri
        {
			set
			{
                if (mIdParametri != value)
                {
                    RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
					RaiseNotifyPropertyChanged("IdParametri");
				}
			}
            get
            {
                return mIdParametri;
            }
        }

        private bool mLeggeSicurezza;
        [DataMember]
        [Column(Name = "LeggeSicurezza")]
        public bool LeggeSicurezza
        {
            set
            {
                if (mLeggeSicurezza != value)
                {
                    RaiseNotifyPropertyChanging("LeggeSicurezza");
                    mLeggeSicurezza = value;
                    RaiseNotifyPropertyChanged("LeggeSicurezza");
                }
            }
            get
            {
                return mLeggeSicurezza;
            }
        }

        /// <summary>
        /// This flag and the two log switches after it are plain stored values; nothing in this
        /// class reads or validates them.
        /// </summary>
        private bool mEnableIntegrationLog;
        [DataMember]
        [Column(Name = "EnableIntegrationLog")]
        public bool EnableIntegrationLog
        {
			set
			{
                if (mEnableIntegrationLog != value)
                {
                    RaiseNotifyPropertyChanging("EnableIntegrationLog");
					mEnableIntegrationLog = value;
					RaiseNotifyPropertyChanged("EnableIntegrationLog");
				}
			}
			get
			{
				return mEnableIntegrationLog;
			}
		}

        private bool mEnableLogUsers;
        [DataMember]
        [Column(Name = "EnableLogUsers")]
        public bool EnableLogUsers
        {
            set
            {
                if (mEnableLogUsers != value)
                {
                    RaiseNotifyPropertyChanging("EnableLogUsers");
                    mEnableLogUsers = value;
                    RaiseNotifyPropertyChanged("EnableLogUsers");
                }
            }
            get
            {
                return mEnableLogUsers;
            }
        }

        private bool mEnableLogCardService;
        [DataMember]
        [Column(Name = "EnableLogCardService")]
        public bool EnableLogCardService
        {
            set
            {
                if (mEnableLogCardService != value)
                {
                    RaiseNotifyPropertyChanging("EnableLogCardService");
                    mEnableLogCardService = value;
                    RaiseNotifyPropertyChanged("EnableLogCardService");
                }
            }
            get
            {
                return mEnableLogCardService;
            }
        }

        /// <summary>
        /// OnIsValid requires this to lie in 1..36000 inclusive; its error texts give the unit as
        /// seconds, so the upper bound is ten hours.
        /// </summary>
        private int mOperationTimeout;
        [DataMember]
        [Column(Name = "OperationTimeout")]
        public int OperationTimeout
        {
            set
            {
                if (mOperationTimeout != value)
                {
                    RaiseNotifyPropertyChanging("OperationTimeout");
                    mOperationTimeout = value;
                    RaiseNotifyPropertyChanged("OperationTimeout");
                }
            }
            get
            {
                return mOperationTimeout;
            }
        }

        /// <summary>
        /// Validated against the same 1..36000 range as OperationTimeout, with errors reported
        /// under its own property name.
        /// </summary>
        private int mConfiguratorOperationTimeout;
        [DataMember]
        [Column(Name = "ConfiguratorOperationTimeout")]
        public int ConfiguratorOperationTimeout
        {
            set
            {
                if (mConfiguratorOperationTimeout != value)
                {
                    RaiseNotifyPropertyChanging("ConfiguratorOperationTimeout");
                    mConfiguratorOperationTimeout = value;
                    RaiseNotifyPropertyChanged("ConfiguratorOperationTimeout");
                }
            }
            get
            {
                return mConfiguratorOperationTimeout;
            }
        }

        /// <summary>
        /// Sender address; OnIsValid accepts it when null or empty and runs IsValidMail only when
        /// text is present. The EMailFormatAttribute is applied separately from that check.
        /// </summary>
        private string mFrom;
        [DataMember]
        [Column(Name = "From")]
        [EMailFormatAttribute()]
        public string From
        {
            set
            {
                if (mFrom != value)
                {
                    RaiseNotifyPropertyChanging("From");
                    mFrom = value;
                    RaiseNotifyPropertyChanged("From");
                }
            }
            get
            {
                return mFrom;
            }
        }
        private string mFromDisplayName;
        [DataMember]
        [Column(Name = "FromDisplayName")]
        public string FromDisplayName
        {
            set
            {
                if (mFromDisplayName != value)
                {
                    RaiseNotifyPropertyChanging("FromDisplayName");
                    mFromDisplayName = value;
                    RaiseNotifyPropertyChanged("FromDisplayName");
                }
            }
            get
            {
                return mFromDisplayName;
            }
        }

        /// <summary>
        /// None of SMTP, SMTPUser, SMTPPassword or Port is checked in OnIsValid, so an empty host
        /// passes validation.
        /// </summary>
        private string mSMTP;
        [DataMember]
        [Column(Name = "SMTP")]
        public string SMTP
        {
            set
            {
                if (mSMTP != value)
                {
                    RaiseNotifyPropertyChanging("SMTP");
                    mSMTP = value;
                    RaiseNotifyPropertyChanged("SMTP");
                }
            }
            get
            {
                return mSMTP;
            }
        }

        private string mSMTPUser;
        [DataMember]
        [Column(Name = "SMTPUser")]
        public string SMTPUser
        {
            set
            {
                if (mSMTPUser != value)
                {
                    RaiseNotifyPropertyChanging("SMTPUser");
                    mSMTPUser = value;
                    RaiseNotifyPropertyChanged("SMTPUser");
                }
            }
            get
            {
                return mSMTPUser;
            }
        }

        private string mSMTPPassword;
        [DataMember]
        [Column(Name = "SMTPPassword")]
        public string SMTPPassword
        {
            set
            {
                if (mSMTPPassword != value)
                {
                    RaiseNotifyPropertyChanging("SMTPPassword");
                    mSMTPPassword = value;
                    RaiseNotifyPropertyChanged("SMTPPassword");
                }
            }
            get
            {
                return mSMTPPassword;
            }
        }
        /// <summary>
        /// OnIsValid requires a value greater than zero and sets no upper limit. The constructor
        /// leaves it at 0, so a new instance fails that check until a positive value is assigned.
        /// </summary>
        private int mSMTPTimeout;
        [DataMember]
        [Column(Name = "SMTPTimeout")]
        public int SMTPTimeout
        {
            set
            {
                if (mSMTPTimeout != value)
                {
                    RaiseNotifyPropertyChanging("SMTPTimeout");
                    mSMTPTimeout = value;
                    RaiseNotifyPropertyChanged("SMTPTimeout");
                }
            }
            get
            {
                return mSMTPTimeout;
            }
        }
        /// <summary>
        /// The field starts at 0, but the constructor assigns 25, so a new instance reports Port
        /// 25.
        /// </summary>
        private int mPort;
        [DataMember]
        [Column(Name = "Port")]
        public int Port
        {
            set
            {
                if (mPort != value)
                {
                    RaiseNotifyPropertyChanging("Port");
                    mPort = value;
                    RaiseNotifyPropertyChanged("Port");
                }
            }
            get
            {
                return mPort;
            }
        }
		private SmtpEncryptionType mSMTPEncryptionType;
        [DataMember]
        [Column(Name = "SMTPEncryptionType")]
        public SmtpEncryptionType SMTPEncryptionType
        {
			get { return mSMTPEncryptionType; }
			set
            {
                if (mSMTPEncryptionType != value)
                {
                    RaiseNotifyPropertyChanging("SMTPEncryptionType");
                    mSMTPEncryptionType = value;
                    RaiseNotifyPropertyChanged("SMTPEncryptionType");
                }
            }
        }

        /// <summary>
        /// The property name differs from the column it is mapped to, which is TargetDBSource.
        /// </summary>
        private string mTemplateDbSource;
        [DataMember]
        [Column(Name = "TargetDBSource")]
        [Required()]
        public string TemplateDbSource
        {
            set
            {
                if (mTemplateDbSource != value)
                {
                    RaiseNotifyPropertyChanging("TemplateDbSource");
                    mTemplateDbSource = value;
                    RaiseNotifyPropertyChanged("TemplateDbSource");
                }
            }
            get
            {
                return mTemplateDbSource;
            }
        }
        /// <summary>
        /// Stored independently of AutomaticUpdatesServer, EnableAutoInstallUpdate and the schedule
        /// fields; OnIsValid checks none of the update settings.
        /// </summary>
        private bool mAutomaticUpdate;
        [DataMember]
        [Column(Name = "AutomaticUpdate")]
        public bool AutomaticUpdate
        {
			set
			{
                if (mAutomaticUpdate != value)
                {
                    RaiseNotifyPropertyChanging("AutomaticUpdate");
					mAutomaticUpdate = value;
					RaiseNotifyPropertyChanged("AutomaticUpdate");
				}
			}
			get
			{
				return mAutomaticUpdate;
			}
		}

		private string mAutomaticUpdatesServer;
        [DataMember]
        [Column(Name = "AutomaticUpdatesServer")]
        
        public string AutomaticUpdatesServer
        {
			set
			{
                if (mAutomaticUpdatesServer != value)
                {
                    RaiseNotifyPropertyChanging("AutomaticUpdatesServer");
					mAutomaticUpdatesServer = value;
					RaiseNotifyPropertyChanged("AutomaticUpdatesServer");
				}
			}
			get
			{
				return mAutomaticUpdatesServer;
			}
		}

        private int mAutomaticUpdateTimeout;
        [DataMember]
        [Column(Name = "AutomaticUpdateTimeout")]
        public int AutomaticUpdateTimeout
        {
            set
            {
                if (mAutomaticUpdateTimeout != value)
                {
                    RaiseNotifyPropertyChanging("AutomaticUpdateTimeout");
                    mAutomaticUpdateTimeout = value;
                    RaiseNotifyPropertyChanged("AutomaticUpdateTimeout");
                }
            }
            get
            {
                return mAutomaticUpdateTimeout;
            }
        }

		/// <summary>
		/// Validated only while EnableAgentErrorMail is true; with that flag off, any text,
		/// including a malformed address, passes OnIsValid.
		/// </summary>
		private string mAgentErrorMail;
        [DataMember]
        [Column(Name = "AgentErrorMail")]
        public string AgentErrorMail
        {
			set
			{
                if (mAgentErrorMail != value)
                {
                    RaiseNotifyPropertyChanging("AgentErrorMail");
					mAgentErrorMail = value;
					RaiseNotifyPropertyChanged("AgentErrorMail");
				}
			}
			get
			{
				return mAgentErrorMail;
			}
		}

		private bool mEnableAgentErrorMail;
        [DataMember]
        [Column(Name = "EnableAgentErrorMail")]
        public bool EnableAgentErrorMail
        {
			set
			{
                if (mEnableAgentErrorMail != value)
                {
                    RaiseNotifyPropertyChanging("EnableAgentErrorMail");
					mEnableAgentErrorMail = value;
					RaiseNotifyPropertyChanged("EnableAgentErrorMail");
				}
			}
			get
			{
				return mEnableAgentErrorMail;
			}
		}

        private bool mEnableAutoInstallUpdate;
        [DataMember]
        [Column(Name = "EnableAutoInstallUpdate")]
        public bool EnableAutoInstallUpdate
        {
            set
            {
                if (mEnableAutoInstallUpdate != value)
                {
                    RaiseNotifyPropertyChanging("EnableAutoInstallUpdate");
                    mEnableAutoInstallUpdate = value;
                    RaiseNotifyPropertyChanged("EnableAutoInstallUpdate");
                }
            }
            get
            {
                return mEnableAutoInstallUpdate;
            }
        }

        private int mInstallUpdateStartTime;
        [DataMember]
        [Column(Name = "InstallUpdateStartTime")]
        public int InstallUpdateStartTime
        {
			set
			{
                if (mInstallUpdateStartTime != value)
                {
                    RaiseNotifyPropertyChanging("InstallUpdateStartTime");
					mInstallUpdateStartTime = value;
					RaiseNotifyPropertyChanged("InstallUpdateStartTime");
				}
			}
			get
			{
				return mInstallUpdateStartTime;
			}
		}

		private FrequencyUpdateType mFrequencyUpdate;
        [DataMember]
        [Column(Name = "FrequencyUpdate")]
        public FrequencyUpdateType FrequencyUpdate
        {
	        get { return mFrequencyUpdate; }
	        set
            {
                if (mFrequencyUpdate != value)
                {
                    RaiseNotifyPropertyChanging("FrequencyUpdate");
			        mFrequencyUpdate = value;
                    RaiseNotifyPropertyChanged("FrequencyUpdate");
		        }
	        }
        }

        /// <summary>
        /// Starts at 90 through the field initializer, which writes the field directly and so
        /// raises no notifications, unlike the Port default set in the constructor.
        /// </summary>
        private int mMailRetentionThresholdDays = 90;
        [DataMember]
        [Column(Name = "MailRetentionThresholdDays")]
        public int MailRetentionThresholdDays
        {
            get => mMailRetentionThresholdDays;
            set
            {
                if (mMailRetentionThresholdDays != value)
                {
                    RaiseNotifyPropertyChanging("MailRetentionThresholdDays");
                    mMailRetentionThresholdDays = value;
                    RaiseNotifyPropertyChanged("MailRetentionThresholdDays");
                }
            }
        }

        /// <summary>
        /// Indica se il modulo di sicurezza è abilitato o meno
        /// </summary>
        [DataMember]
        public bool SecurityModuleEnabled { get; set; }

        /// <summary>
        /// Serialized with the contract but carries no Column attribute, like SecurityModuleEnabled
        /// above. The constructor gives it an empty list so items can be added without a null
        /// check, though the public setter can still replace it.
        /// </summary>
        [DataMember]
        public ObservableList<ReportViewerTypeEntity> ReportViewerTypes { get; set; }

        /// <summary>
        /// Runs the base constructor first, then sets defaults through the public setters. The Port
        /// assignment therefore goes through both notification calls, because 25 differs from the
        /// field's initial 0.
        /// </summary>
        public ApplicationParametersEntity():base()
        {
            Port = 25;
            ReportViewerTypes = new ObservableList<ReportViewerTypeEntity>();
        }

        /// <summary>
        /// Adds one error per failed rule and keeps going, except for the agent-mail rule. Because
        /// the timeout tests are separate, 0 yields only the "&gt; 0" error and 40000 only the
        /// upper-bound error; a single value never triggers both. The two timeout messages carry
        /// their property name, while the mail and SMTP timeout messages pass none.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (this.OperationTimeout <= 0)
            {
                messageList.Add(new MessageItem("Il timeout di applicazione deve avere un valore > 0", -1, "OperationTimeout", MessageType.Error));
            }
            if (this.OperationTimeout > 36000)
            {
                messageList.Add(new MessageItem("Il timeout di applicazione non può superare i 36000 secondi (10 ore)", -1, "OperationTimeout", MessageType.Error));
            }
            if (this.ConfiguratorOperationTimeout <= 0)
            {
                messageList.Add(new MessageItem("Il timeout del configuratore deve avere un valore > 0", -1, "ConfiguratorOperationTimeout", MessageType.Error));
            }
            if (this.ConfiguratorOperationTimeout > 36000)
            {
                messageList.Add(new MessageItem("Il timeout del configuratore non può superare i 36000 secondi (10 ore)", -1, "ConfiguratorOperationTimeout", MessageType.Error));
            }
            // With agent mail enabled, an empty or malformed AgentErrorMail adds its error and
            // returns at once. The From and SMTPTimeout checks below then do not run on that call,
            // so correcting the address and validating again can surface further errors.
            if (this.EnableAgentErrorMail)
            {
                // IsNullOrEmpty is tested first so IsValidMail never receives null, which
                // Regex.IsMatch would reject with ArgumentNullException.
                if ((string.IsNullOrEmpty(AgentErrorMail)) ||
                        (!IsValidMail(AgentErrorMail)))
                {
                    messageList.Add(new MessageItem("Definire un indirizzo email valido a cui inviare le notifiche dell'agente di sistema", -1, MessageType.Error));
                    return;
                }
            }
            // An empty or null From is allowed; only a non-empty value that fails IsValidMail is
            // an error.
            if ((!string.IsNullOrEmpty(From)) && 
                    (!IsValidMail(From)))
            {
                messageList.Add(new MessageItem("Definire un indirizzo email valido come mittente delle notifiche dell'agente di sistema", -1, MessageType.Error));
            }
            if (this.SMTPTimeout <= 0)
            {
                messageList.Add(new MessageItem("Impossibile definire un timeout per l'invio smtp delle mail inferiore o uguale a zero.", -1, MessageType.Error));
            }
        }
        /// <summary>
        /// Determina se la mail ha una sintassi corretta
        /// </summary>
        /// <param name="mailAddress"></param>
        /// <returns>True se la sintassi è corretta</returns>
        public bool IsValidMail(string mailAddress)
        {
            return
                Regex.IsMatch(mailAddress,
                    @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*",
                    RegexOptions.IgnoreCase);
        }
    }

}
