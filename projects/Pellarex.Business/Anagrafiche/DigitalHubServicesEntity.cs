/*
 * Holds connection and company identity settings for a DigitalHub service as a data-contract
 * entity. Each entity property raises a changing notification before its field is written and a
 * changed notification after. Setters skip both notifications when the new value equals the stored
 * one, so assigning the same value again leaves listeners silent. Only IdParametri, UserName and
 * Password carry a Column name; the others are data-contract members only. Validation adds no
 * messages, and the nested DHResult is a plain holder with no notifications.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DigitalHubServicesEntity : AbstractCardEntity
    {
        #region Variabili

        /// <summary>
        /// Backing fields: inside this class only the property setters write them, so every update
        /// made through a property raises both notifications.
        /// </summary>
        private int mIdParametri;
        private string mUserName;
        private string mPassword;
        /// <summary>
        /// Kept apart from mUserName and mPassword; nothing in this class copies values between the
        /// stored pair and the displayed pair.
        /// </summary>
        private string mUserNameVisualizzato;
        private string mPasswordVisualizzata;

        /// <summary>
        /// Starts as false, so a first assignment of false raises no notification.
        /// </summary>
        private bool mIsDigitalHub;
        private string mIndirizzoServer;

        private string mPartitaIva;
        private string mCodiceFiscale;
        private string mRagioneSociale;
        private string mRagioneSociale2;

        #endregion

        #region Costruttori

        public DigitalHubServicesEntity()
        {
        }

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        /// Column gives this property a column name; the members from UserNameVisualizzato onward
        /// have only DataMember and no column name.
        /// </summary>
        [DataMember, Column(Name = "IdParametri")]
        public int IdParametri
        {
            get { return mIdParametri; }
            set
            {
                // Value comparison gates the notifications: 0 to 7 raises both, 7 to 7 raises
                // neither.
                if (mIdParametri != value)
                {
                    // Changing is raised while the field still holds the old value and changed
                    // after the write; swapping the order would show listeners the wrong value at
                    // each event.
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        [DataMember, Column(Name = "UserName")]
        public string UserName
        {
            get { return mUserName; }
            set
            {
                // String != compares contents, so an equal string assigned again is silent, while
                // null and an empty string count as different and do notify.
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        [DataMember, Column(Name = "Password")]
        public string Password
        {
            get { return mPassword; }
            set
            {
                if (mPassword != value)
                {
                    RaiseNotifyPropertyChanging("Password");
                    mPassword = value;
                    RaiseNotifyPropertyChanged("Password");
                }
            }
        }

        [DataMember]
        public string UserNameVisualizzato
        {
            get { return mUserNameVisualizzato; }
            set
            {
                if (mUserNameVisualizzato != value)
                {
                    RaiseNotifyPropertyChanging("UserNameVisualizzato");
                    mUserNameVisualizzato = value;
                    RaiseNotifyPropertyChanged("UserNameVisualizzato");
                }
            }
        }

        [DataMember]
        public string PasswordVisualizzata
        {
            get { return mPasswordVisualizzata; }
            set
            {
                if (mPasswordVisualizzata != value)
                {
                    RaiseNotifyPropertyChanging("PasswordVisualizzata");
                    mPasswordVisualizzata = value;
                    RaiseNotifyPropertyChanged("PasswordVisualizzata");
                }
            }
        }

        [DataMember]
        public bool IsDigitalHub
        {
            get { return mIsDigitalHub; }
            set
            {
                if (mIsDigitalHub != value)
                {
                    RaiseNotifyPropertyChanging("IsDigitalHub");
                    mIsDigitalHub = value;
                    RaiseNotifyPropertyChanged("IsDigitalHub");
                }
            }
        }

        [DataMember]
        public string IndirizzoServer
        {
            get { return mIndirizzoServer; }
            set
            {
                if (mIndirizzoServer != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoServer");
                    mIndirizzoServer = value;
                    RaiseNotifyPropertyChanged("IndirizzoServer");
                }
            }
        }

        [DataMember]
        public string PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        /// <summary>
        /// Marked Required, but OnIsValid in this class adds no message for it, even when it is
        /// null.
        /// </summary>
        [DataMember, Required()]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        public string RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        #endregion

        /// <summary>
        /// Empty: this override adds nothing to messageList, whatever the field values are.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Plain holder for an outcome string and a URL; it does not derive from the entity base,
        /// so its auto-properties raise no notifications and have no DataMember marks.
        /// </summary>
        public class DHResult
        {
            public string Esito { get; set; }
            public string Url { get; set; }

            public DHResult()
            {
            }
        }

    }
}
