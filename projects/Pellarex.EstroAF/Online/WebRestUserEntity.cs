/*
 * Describes a REST user account linked to an online configuration: its user name, plain and
 * crypted password values, its id and the local user names it maps to. Every setter raises
 * changing and changed notifications only when the value differs. Password and LocalUsers
 * serialize as data members but carry no column name, while the other scalar values do. Clone
 * copies the scalar values and builds a separate list for the local user names.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Online
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class WebRestUserEntity : AbstractUpdatableEntity, ICloneable
    {
        private int mIDOnline;
        private string mUserName;
        /// <summary>
        /// Password has no column name, while CryptedPassword is stored under its own column; the
        /// two are kept in separate fields and neither setter derives one from the other.
        /// </summary>
        private string mPassword;
        private string mCryptedPassword;
        private int mIDRESTUser;
        private string mLocalUserName;
        private List<string> mLocalUsers;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDOnline")]
        public int IDOnline
        {
            get
            {
                return this.mIDOnline;
            }
            set
            {
                if ((this.mIDOnline != value))
                {
                    this.RaiseNotifyPropertyChanging("IDOnline");
                    this.mIDOnline = value;
                    this.RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "UserName")]
        public string UserName
        {
            get
            {
                return this.mUserName;
            }
            set
            {
                if ((this.mUserName != value))
                {
                    this.RaiseNotifyPropertyChanging("UserName");
                    this.mUserName = value;
                    this.RaiseNotifyPropertyChanged("UserName");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password
        {
            get
            {
                return this.mPassword;
            }
            set
            {
                if ((this.mPassword != value))
                {
                    this.RaiseNotifyPropertyChanging("Password");
                    this.mPassword = value;
                    this.RaiseNotifyPropertyChanged("Password");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CryptedPassword")]
        public string CryptedPassword
        {
            get
            {
                return this.mCryptedPassword;
            }
            set
            {
                if ((this.mCryptedPassword != value))
                {
                    this.RaiseNotifyPropertyChanging("CryptedPassword");
                    this.mCryptedPassword = value;
                    this.RaiseNotifyPropertyChanged("CryptedPassword");
                }
            }
        }
        /// <summary>
        /// The REST user id; the same IDRESTUser column name appears on WebODataFeedUserSecurity.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDRESTUser")]
        public int IDRESTUser
        {
            get
            {
                return this.mIDRESTUser;
            }
            set
            {
                if ((this.mIDRESTUser != value))
                {
                    this.RaiseNotifyPropertyChanging("IDRESTUser");
                    this.mIDRESTUser = value;
                    this.RaiseNotifyPropertyChanged("IDRESTUser");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "LocalUserName")]
        public string LocalUserName
        {
            get
            {
                return this.mLocalUserName;
            }
            set
            {
                if ((this.mLocalUserName != value))
                {
                    this.RaiseNotifyPropertyChanging("LocalUserName");
                    this.mLocalUserName = value;
                    this.RaiseNotifyPropertyChanged("LocalUserName");
                }
            }
        }
        /// <summary>
        /// The setter compares by reference, so adding a name to the existing list raises no
        /// notification from this entity.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<string> LocalUsers
        {
            get { return this.mLocalUsers; }
            set
            {
                if ((this.mLocalUsers != value))
                {
                    this.RaiseNotifyPropertyChanging("LocalUsers");
                    this.mLocalUsers = value;
                    this.RaiseNotifyPropertyChanged("LocalUsers");
                }
            }
        }

        public override object Clone()
        {
            // LocalUsers starts as a new empty list so the copy never shares the source's list
            // instance.
            WebRestUserEntity entity = new WebRestUserEntity() {
                IDRESTUser = this.IDRESTUser,
                IDOnline = this.IDOnline,
                UserName = this.UserName,
                CryptedPassword = this.CryptedPassword,
                Password = Password,                
                LocalUserName = this.LocalUserName,
                LocalUsers = new List<string>()
            };
            // Requires LocalUsers to be non-null. Names are copied one by one, so adding or
            // removing names on either entity leaves the other unchanged; the strings themselves
            // are shared, and strings cannot be changed in place.
            foreach (string username in this.LocalUsers)
                entity.LocalUsers.Add(username);
            return entity;
        }
    }
}
