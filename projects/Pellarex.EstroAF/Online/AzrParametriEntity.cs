/*
 * Holds a user name and a password string, mapped to columns UserName and Password under different
 * property names, with change notifications on each setter.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class AzrParametriEntity : AbstractUpdatableEntity
    {
        private string mUser;
        [DataMember]
        [Column(Name = "UserName")]
        public string User
        {
            get { return mUser; }
            set
            {
                if (mUser != value)
                {
                    this.RaiseNotifyPropertyChanging("User");
                    mUser = value;
                    this.RaiseNotifyPropertyChanged("User");
                }
            }
        }

        /// <summary>
        /// Despite the property name, the setter stores whatever string it receives unchanged;
        /// nothing in this class encrypts or decrypts it.
        /// </summary>
        private string mCryptedPassword;
        [DataMember]
        [Column(Name = "Password")]
        public string CryptedPassword
        {
            get { return mCryptedPassword; }
            set
            {
                if (mCryptedPassword != value)
                {
                    this.RaiseNotifyPropertyChanging("CryptedPassword");
                    mCryptedPassword = value;
                    this.RaiseNotifyPropertyChanged("CryptedPassword");
                }
            }
        }
    }
}
