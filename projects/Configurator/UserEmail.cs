/*
 * Updatable row holding a user's e-mail sending settings for a tenant and DBSource: SMTP user,
 * password, sender address, signature and a display form of the signature. Most properties compare
 * with a backing field and raise changing and changed events only on a real change. The password
 * is the exception. The value bound to the SmtpPassword column lives in SmtpPasswordCrypted, and
 * SmtpPassword reads and writes through Base64Helper so the two stay linked. Clone makes a new
 * UserEmail and fills it with EntityMapper.Copy.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region RowUserEmail

    [DataContract]
	public class UserEmail : AbstractUpdatableEntity, ICloneable
	{
		int mIDTenant;

		string mUserName;

		String mDBSource;

        string mSmtpUser;

        string mSmtpPassword;

        string mSenderEmail;

        string mSignature;

		string mSignatureOnDisplay;

		#region Public Properties

		[DataMember, Column(Name = "IDTenant")]
		public Int32 IDTenant
		{
			get
			{
				return mIDTenant;
			}
			set
			{
				if (mIDTenant != value)
				{
					this.RaiseNotifyPropertyChanging("IDTenant");

					mIDTenant = value;

					this.RaiseNotifyPropertyChanged("IDTenant");
				}
			}
		}

		[DataMember, Column(Name = "UserName")]
		public String UserName
		{
			get
			{
				return mUserName;
			}
			set
			{
				if (mUserName != value)
				{
					this.RaiseNotifyPropertyChanging("UserName");

					mUserName = value;

					this.RaiseNotifyPropertyChanged("UserName");
				}
			}
		}

		[DataMember, Column(Name = "DBSource")]
		public String DBSource
		{
			get
			{
				return mDBSource;
			}
			set
			{
				if (mDBSource != value)
				{
					this.RaiseNotifyPropertyChanging("DBSource");

					mDBSource = value;

					this.RaiseNotifyPropertyChanged("DBSource");
				}
			}
		}

        [DataMember, Column(Name = "SmtpUser")]
        [StringLen(100)]
        public String SmtpUser
        {
            get
            {
                return mSmtpUser;
            }
            set
            {
                if (mSmtpUser != value)
                {
                    this.RaiseNotifyPropertyChanging("SmtpUser");

                    mSmtpUser = value;

                    this.RaiseNotifyPropertyChanged("SmtpUser");
                }
            }
        }

        /// <summary>
        /// Has no Column attribute, so it is not bound to a column itself; the SmtpPassword column
        /// is bound to SmtpPasswordCrypted instead.
        /// </summary>
        [DataMember]
        [StringLen(100)]
		public String SmtpPassword
		{
			get
			{
                // Reads only from SmtpPasswordCrypted, so a row loaded with just that column still
                // yields a password here; mSmtpPassword is not read by the getter.
                return Base64Helper.Decrypt(this.SmtpPasswordCrypted);
			}
			set
			{
				// Compares with mSmtpPassword, the last value given to this setter, not with the
				// value the getter returns.
				if (mSmtpPassword != value)
				{
					this.RaiseNotifyPropertyChanging("SmtpPassword");

					mSmtpPassword = value;

                    // Storing the result of Base64Helper.Encrypt here keeps SmtpPasswordCrypted,
                    // and so the bound column, in step with each change.
                    this.SmtpPasswordCrypted = Base64Helper.Encrypt(mSmtpPassword);

                    this.RaiseNotifyPropertyChanged("SmtpPassword");
				}
			}
		}

        [DataMember, Column(Name = "SmtpPassword")]
        public String SmtpPasswordCrypted 
        { 
            get; 
            set; 
        }

        [DataMember, Column(Name = "SenderEmail")]
        [StringLen(100)]
        public String SenderEmail
        {
            get
            {
                return mSenderEmail;
            }
            set
            {
                if (mSenderEmail != value)
                {
                    this.RaiseNotifyPropertyChanging("SenderEmail");

                    mSenderEmail = value;

                    this.RaiseNotifyPropertyChanged("SenderEmail");
                }
            }
        }

		[DataMember, Column(Name = "Signature")]
		public String Signature
		{
			get
			{
				return mSignature;
			}
			set
			{
				if (mSignature != value)
				{
					this.RaiseNotifyPropertyChanging("Signature");

					mSignature = value;

					this.RaiseNotifyPropertyChanged("Signature");
				}
			}
		}

		/// <summary>
		/// Serialized but carrying no Column attribute, unlike Signature.
		/// </summary>
		[DataMember]
		public String SignatureOnDisplay
		{
			get
			{
				return mSignatureOnDisplay;
			}
			set
			{
				if (mSignatureOnDisplay != value)
				{
					this.RaiseNotifyPropertyChanging("SignatureOnDisplay");

					mSignatureOnDisplay = value;

					this.RaiseNotifyPropertyChanged("SignatureOnDisplay");
				}
			}
		}

		#endregion

		#region ICloneable Members

		public override object Clone()
		{
			UserEmail t = new UserEmail();

			Pellarex.EstroAF.EntityMapper.Copy(this, t);

			return t;
		}

		#endregion
	}

	#endregion
}
