/*
 * Holds one row of mail settings identified by a tenant id and a data-source name. The settings
 * cover the SMTP server, port, timeout, encryption and authentication types, user and password,
 * sender, reply-to and BCC addresses, OAuth2 provider details and a mail type. Each public
 * property maps to a database column through its Column attribute and is marked DataMember. Every
 * setter follows one pattern from AbstractUpdatableEntity: compare the new value with the backing
 * field, and only when they differ raise the changing notification, store the value, then raise
 * the changed notification. No value is validated here; nulls, empty strings and zero numbers are
 * stored as given.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    /// <summary>
    /// The class carries no DataContract attribute, unlike DBSourcesModule and MirrorTables,
    /// although its properties are marked DataMember.
    /// </summary>
    public class DBSourceMailConfig : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields start at their type defaults: 0 for the ints, null for the strings and
        /// the zero value of each enum. A setter passed that same default therefore raises no
        /// notification, so a fresh instance given IDTenant = 0 reports no change.
        /// </summary>
        int mIDTenant;
        string mDBSource;
        string mSmtpServer;
        int mSmtpPort;
        int mSmtpTimeout;
        SmtpEncryptionType mSmtpEncryptionType;
        string mSmtpUser;
        string mSmtpPassword;
        string mSenderEmail;
        string mSenderDisplayName;
        string mReplyTo;
        string mBCCEmail;
        SmtpAuthenticationType mSmtpAuthenticationType;
        OAuth2Provider mOAuth2Provider;
        string mOAuth2Authority;
        string mOAuth2ClientId;
        string mOAuth2ClientSecret;
        MailType mEmailType;

        /// <summary>
        /// The Column name matches the property name here. Changing either side alters which
        /// database column the value is read from or written to.
        /// </summary>
        [DataMember()]
        [Column(Name = "IDTenant")]
        public int IDTenant
        {
            get
            {
                return mIDTenant;
            }

            set
            {
                // The guard makes repeated assignments of an equal value silent. Setting 5 twice
                // raises the pair of notifications once, on the first call only.
                if (mIDTenant != value)
                {
                    // Changing fires before the field is written, so listeners still read the old
                    // value. Changed fires after, when the new value is in place; swapping these
                    // steps would hand listeners the wrong value.
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
                    RaiseNotifyPropertyChanged("IDTenant");
                }

            }
        }

        [DataMember()]
        [Column(Name = "DBSource"), StringLen(50)]
        public string DBSource
        {
            get
            {
                return mDBSource;
            }

            set
            {
                // String != compares contents ordinally, not references. A different instance
                // holding the same text raises nothing, while moving from null to "" counts as a
                // change and raises both notifications.
                if (mDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SmtpServer"), StringLen(50)]
        public string SmtpServer
        {
            get
            {
                return mSmtpServer;
            }

            set
            {
                // StringLen(50) is only an attribute here; the setter stores longer strings
                // unchanged.
                if (mSmtpServer != value)
                {
                    RaiseNotifyPropertyChanging("SmtpServer");
                    mSmtpServer = value;
                    RaiseNotifyPropertyChanged("SmtpServer");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SmtpPort")]
        public int SmtpPort
        {
            get
            {
                return mSmtpPort;
            }

            set
            {
                // From the default 0, setting 587 raises both notifications; setting 587 again
                // does nothing. Negative or zero ports are accepted as they are.
                if (mSmtpPort != value)
                {
                    RaiseNotifyPropertyChanging("SmtpPort");
                    mSmtpPort = value;
                    RaiseNotifyPropertyChanged("SmtpPort");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SmtpTimeout")]
        public int SmtpTimeout
        {
            get
            {
                return mSmtpTimeout;
            }

            set
            {
                // The timeout is stored as a bare int with no unit conversion or range check in
                // this class.
                if (mSmtpTimeout != value)
                {
                    RaiseNotifyPropertyChanging("SmtpTimeout");
                    mSmtpTimeout = value;
                    RaiseNotifyPropertyChanged("SmtpTimeout");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SmtpEncryptionType")]
        public SmtpEncryptionType SmtpEncryptionType
        {
            get
            {
                return mSmtpEncryptionType;
            }

            set
            {
                // Enum != compares underlying numeric values, so casting an undefined number into
                // SmtpEncryptionType still counts as a change and is stored.
                if (mSmtpEncryptionType != value)
                {
                    RaiseNotifyPropertyChanging("SmtpEncryptionType");
                    mSmtpEncryptionType = value;
                    RaiseNotifyPropertyChanged("SmtpEncryptionType");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SmtpUser")]
        public string SmtpUser
        {
            get
            {
                return mSmtpUser;
            }

            set
            {
                // Unlike the address properties, SmtpUser carries no StringLen attribute.
                if (mSmtpUser != value)
                {
                    RaiseNotifyPropertyChanging("SmtpUser");
                    mSmtpUser = value;
                    RaiseNotifyPropertyChanged("SmtpUser");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SmtpPassword")]
        public string SmtpPassword
        {
            get
            {
                return mSmtpPassword;
            }

            set
            {
                // The password is kept and returned exactly as assigned; this class applies no
                // transformation to it.
                if (mSmtpPassword != value)
                {
                    RaiseNotifyPropertyChanging("SmtpPassword");
                    mSmtpPassword = value;
                    RaiseNotifyPropertyChanged("SmtpPassword");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SenderEmail"), StringLen(50)]
        public string SenderEmail
        {
            get
            {
                return mSenderEmail;
            }

            set
            {
                // The sender address is stored without any format check, so an empty string is a
                // valid state of this entity.
                if (mSenderEmail != value)
                {
                    RaiseNotifyPropertyChanging("SenderEmail");
                    mSenderEmail = value;
                    RaiseNotifyPropertyChanged("SenderEmail");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SenderDisplayName"), StringLen(50)]
        public string SenderDisplayName
        {
            get
            {
                return mSenderDisplayName;
            }

            set
            {
                if (mSenderDisplayName != value)
                {
                    RaiseNotifyPropertyChanging("SenderDisplayName");
                    mSenderDisplayName = value;
                    RaiseNotifyPropertyChanged("SenderDisplayName");
                }

            }
        }

        [DataMember()]
        [Column(Name = "ReplyTo"), StringLen(50)]
        public string ReplyTo
        {
            get
            {
                return mReplyTo;
            }

            set
            {
                // ReplyTo and BCCEmail each hold one string; this class does not split or parse
                // multiple addresses.
                if (mReplyTo != value)
                {
                    RaiseNotifyPropertyChanging("ReplyTo");
                    mReplyTo = value;
                    RaiseNotifyPropertyChanged("ReplyTo");
                }

            }
        }

        [DataMember()]
        [Column(Name = "BCCEmail"), StringLen(50)]
        public string BCCEmail
        {
            get
            {
                return mBCCEmail;
            }

            set
            {
                if (mBCCEmail != value)
                {
                    RaiseNotifyPropertyChanging("BCCEmail");
                    mBCCEmail = value;
                    RaiseNotifyPropertyChanged("BCCEmail");
                }

            }
        }

        [DataMember()]
        [Column(Name = "SmtpAuthenticationType")]
        public SmtpAuthenticationType SmtpAuthenticationType
        {
            get
            {
                return mSmtpAuthenticationType;
            }

            set
            {
                // The authentication type is stored independently of the OAuth2 fields below.
                // Nothing here clears or requires those fields when this value changes.
                if (mSmtpAuthenticationType != value)
                {
                    RaiseNotifyPropertyChanging("SmtpAuthenticationType");
                    mSmtpAuthenticationType = value;
                    RaiseNotifyPropertyChanged("SmtpAuthenticationType");
                }

            }
        }

        [DataMember()]
        [Column(Name = "OAuth2Provider")]
        public OAuth2Provider OAuth2Provider
        {
            get
            {
                return mOAuth2Provider;
            }

            set
            {
                // Same enum comparison as the encryption type: an undefined numeric value is
                // stored like any other.
                if (mOAuth2Provider != value)
                {
                    RaiseNotifyPropertyChanging("OAuth2Provider");
                    mOAuth2Provider = value;
                    RaiseNotifyPropertyChanged("OAuth2Provider");
                }

            }
        }

        [DataMember()]
        [Column(Name = "OAuth2Authority")]
        public string OAuth2Authority
        {
            get
            {
                return mOAuth2Authority;
            }

            set
            {
                // OAuth2Authority has no StringLen attribute, unlike OAuth2ClientId below.
                if (mOAuth2Authority != value)
                {
                    RaiseNotifyPropertyChanging("OAuth2Authority");
                    mOAuth2Authority = value;
                    RaiseNotifyPropertyChanged("OAuth2Authority");
                }

            }
        }

        /// <summary>
        /// StringLen(36) is the only length on this class that differs from 50, and the setter
        /// itself does not enforce it.
        /// </summary>
        [DataMember()]
        [Column(Name = "OAuth2ClientId"), StringLen(36)]
        public string OAuth2ClientId
        {
            get
            {
                return mOAuth2ClientId;
            }

            set
            {
                if (mOAuth2ClientId != value)
                {
                    RaiseNotifyPropertyChanging("OAuth2ClientId");
                    mOAuth2ClientId = value;
                    RaiseNotifyPropertyChanged("OAuth2ClientId");
                }

            }
        }

        [DataMember()]
        [Column(Name = "OAuth2ClientSecret")]
        public string OAuth2ClientSecret
        {
            get
            {
                return mOAuth2ClientSecret;
            }

            set
            {
                // The client secret follows the same store-as-given rule as SmtpPassword.
                if (mOAuth2ClientSecret != value)
                {
                    RaiseNotifyPropertyChanging("OAuth2ClientSecret");
                    mOAuth2ClientSecret = value;
                    RaiseNotifyPropertyChanged("OAuth2ClientSecret");
                }

            }
        }

        /// <summary>
        /// The property type is MailType while the property and its column are named EmailType.
        /// </summary>
        [DataMember()]
        [Column(Name = "EmailType")]
        public MailType EmailType
        {
            get
            {
                return mEmailType;
            }

            set
            {
                if (mEmailType != value)
                {
                    // Each notification passes the property name as a string literal. Renaming a
                    // property without updating its literals would make listeners receive a name
                    // that matches no property.
                    RaiseNotifyPropertyChanging("EmailType");
                    mEmailType = value;
                    RaiseNotifyPropertyChanged("EmailType");
                }

            }
        }

    }
}
