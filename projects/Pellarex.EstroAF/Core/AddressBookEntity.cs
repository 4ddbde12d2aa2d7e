/*
 * Bindable address-book contact holding a name, a company name, a mail address and three phone
 * numbers, plus display values computed from them. Each stored property's setter ignores an
 * unchanged value; otherwise it raises a changing notice, stores the value and raises a changed
 * notice. Setters also raise changed for the computed properties that read them: a name edit
 * refreshes Iniziali and CognomeNome, a mail edit refreshes IsMailVisible and any phone edit
 * refreshes NumTelefono. Computed properties have no Column or DataMember, so they are neither
 * mapped nor serialized.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    [System.Runtime.Serialization.DataContract]
    public class AddressBookEntity : AbstractBindableEntity
    {
        /// <summary>
        /// PkValue and PkRefValue are plain auto-properties, so setting them raises no change
        /// notification.
        /// </summary>
        [Column("PkValue")]
        [System.Runtime.Serialization.DataMember]
        public int PkValue { get; set; }

        [Column("PkRefValue")]
        [System.Runtime.Serialization.DataMember]
        public int PkRefValue { get; set; }

        private string mNome;

        [Column(Name = "Nome")]
        [System.Runtime.Serialization.DataMember]
        public string Nome
        {
            get { return mNome; }
            set
            {
                // String inequality compares contents, so assigning an equal string raises
                // nothing; null and empty still count as different values here.
                if (mNome != value)
                {
                    RaiseNotifyPropertyChanging("Nome");
                    mNome = value;
                    RaiseNotifyPropertyChanged("Nome");
                    // Iniziali and CognomeNome are derived from Nome, so without these two calls a
                    // bound view would keep showing the old initials and full name.
                    RaiseNotifyPropertyChanged("Iniziali");
                    RaiseNotifyPropertyChanged("CognomeNome");
                }
            }
        }

        private string mCognome;

        [Column(Name = "Cognome")]
        [System.Runtime.Serialization.DataMember]
        public string Cognome
        {
            get { return mCognome; }
            set
            {
                if (mCognome != value)
                {
                    RaiseNotifyPropertyChanging("Cognome");
                    mCognome = value;
                    RaiseNotifyPropertyChanged("Cognome");
                    RaiseNotifyPropertyChanged("Iniziali");
                    RaiseNotifyPropertyChanged("CognomeNome");
                }
            }
        }

        /// <summary>
        /// Surname comes first, joined by one space: Nome "b" and Cognome "a" give "a b". When only
        /// one of the two is set, that one is returned alone. Null or empty in both gives an empty
        /// string.
        /// </summary>
        public string CognomeNome
        {
            get
            {
                if (String.IsNullOrEmpty(Nome) && String.IsNullOrEmpty(Cognome))
                    return String.Empty;

                if (String.IsNullOrEmpty(Nome) && !String.IsNullOrEmpty(Cognome))
                    return Cognome;

                if (!String.IsNullOrEmpty(Nome) && String.IsNullOrEmpty(Cognome))
                    return Nome;

                return Cognome + " " + Nome;
            }
        }

        private string mRagioneSociale;

        [Column(Name = "RagioneSociale")]
        [System.Runtime.Serialization.DataMember]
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

        private string mMail;

        [Column(Name = "Mail")]
        [System.Runtime.Serialization.DataMember]
        public string Mail
        {
            get { return mMail; }
            set
            {
                if (mMail != value)
                {
                    RaiseNotifyPropertyChanging("Mail");
                    mMail = value;
                    RaiseNotifyPropertyChanged("Mail");
                    RaiseNotifyPropertyChanged("IsMailVisible");
                }
            }
        }

        [Column("Telefono")]
        private string mTelefono;

        [Column(Name = "Telefono")]
        [System.Runtime.Serialization.DataMember]
        public string Telefono
        {
            get { return mTelefono; }
            set
            {
                if (mTelefono != value)
                {
                    RaiseNotifyPropertyChanging("Telefono");
                    mTelefono = value;
                    RaiseNotifyPropertyChanged("Telefono");
                    RaiseNotifyPropertyChanged("NumTelefono");
                }
            }
        }

        [Column("Telefono2")]
        private string mTelefono2;

        [Column(Name = "Telefono2")]
        [System.Runtime.Serialization.DataMember]
        public string Telefono2
        {
            get { return mTelefono2; }
            set
            {
                if (mTelefono2 != value)
                {
                    RaiseNotifyPropertyChanging("Telefono2");
                    mTelefono2 = value;
                    RaiseNotifyPropertyChanged("Telefono2");
                    RaiseNotifyPropertyChanged("NumTelefono");
                }
            }
        }

        private string mPortatile;

        [Column(Name = "Portatile")]
        [System.Runtime.Serialization.DataMember]
        public string Portatile
        {
            get { return mPortatile; }
            set
            {
                if (mPortatile != value)
                {
                    RaiseNotifyPropertyChanging("Portatile");
                    mPortatile = value;
                    RaiseNotifyPropertyChanged("Portatile");
                    RaiseNotifyPropertyChanged("NumTelefono");
                }
            }
        }

        /// <summary>
        /// Picks the first non-empty number in the order Portatile, Telefono, Telefono2. For
        /// example, Portatile null, Telefono "" and Telefono2 "555" return "555". A whitespace-only
        /// value counts as set, because only null and empty are skipped.
        /// </summary>
        public string NumTelefono
        {
            get
            {
                if (!String.IsNullOrEmpty(Portatile))
                    return Portatile;

                if (!String.IsNullOrEmpty(Telefono))
                    return Telefono;

                if (!String.IsNullOrEmpty(Telefono2))
                    return Telefono2;

                return String.Empty;
            }
        }

        /// <summary>
        /// Takes the first character of Cognome, then of Nome, each upper-cased with the current
        /// culture: Cognome "ab" and Nome "cd" give "AC". The emptiness checks before each
        /// Substring ensure the string has at least one character, so Substring(0, 1) cannot throw.
        /// </summary>
        public string Iniziali
        {
            get
            {
                if (String.IsNullOrEmpty(Nome) && String.IsNullOrEmpty(Cognome))
                    return String.Empty;

                if (String.IsNullOrEmpty(Nome) && !String.IsNullOrEmpty(Cognome))
                    return Cognome.Substring(0, 1).ToUpper() ?? "";

                if (!String.IsNullOrEmpty(Nome) && String.IsNullOrEmpty(Cognome))
                    return Nome.Substring(0, 1).ToUpper() ?? "";

                return Cognome.Substring(0, 1).ToUpper() + Nome.Substring(0, 1).ToUpper();
            }
        }

        private bool mIsReadOnly;
        /// <summary>
        /// IsReadOnly is serialized and notifies on change but has no Column, while State below is
        /// neither serialized, mapped nor notifying.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            set
            {
                if (mIsReadOnly != value)
                {
                    RaiseNotifyPropertyChanging("IsReadOnly");
                    mIsReadOnly = value;
                    RaiseNotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        public EntityState State { get; set; }

        public bool IsMailVisible
        {
            get { return !string.IsNullOrEmpty(Mail); }
        }

        /// <summary>
        /// Returns an empty string whenever IsMailVisible is false; otherwise it returns the fixed
        /// prefix followed by the address.
        /// </summary>
        public string MailTooltip
        {
            get
            {
                if (!IsMailVisible)
                    return string.Empty;

                return "Invia mail a " + Mail;
            }
        }
    }
}
