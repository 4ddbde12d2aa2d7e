/*
 * Holds one alternative-address row as a serializable entity. Every property is a DataMember, and
 * all but IndirizzoDefault also carry a Column attribute naming their database column. Each setter
 * follows the same guarded pattern. It does nothing when the new value equals the current one.
 * Otherwise it raises the changing notification, stores the value and raises the changed
 * notification, using members inherited from AbstractUpdatableEntity. Notifications always pass
 * the property name, not the column name, which matters wherever the two differ.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The DataContract namespace is part of the serialized form, so changing it makes data written
    /// with the old namespace fail to match this contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaIndirizziAlternativi : AbstractUpdatableEntity
    {
        #region membri da database

        /// <summary>
        /// Backing fields are meant to be written only through their setters; assigning a field
        /// directly stores the value without raising either notification.
        /// </summary>
        private int mIdParametri;
        private int mIdIndirizzo;
        private TipoIndirizzo mTipoIndirizzo;
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mIndirizzo;
        private string mCap;
        private string mCitta;
        private string mProvincia;
        private string mNazione;
        private string mDepositoTerzista;
        private string mTelefono;
        private string mIndirizzoMail;
        private string mCausaleIntrastat;
        private bool mIndirizzoDefault;

        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri
        {
            get { return mIdParametri; }
            set
            {
                // The equality guard suppresses notifications for no-op assignments: setting
                // IdParametri to 5 when it already holds 5 raises neither event.
                if (mIdParametri != value)
                {
                    // Changing is raised before the field is written so handlers still see the old
                    // value, and changed is raised after it so they see the new one; swapping
                    // these steps would give handlers the wrong snapshot.
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdIndirizzo")]
        public int IdIndirizzo
        {
            get { return mIdIndirizzo; }
            set
            {
                if (mIdIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzo");
                    mIdIndirizzo = value;
                    RaiseNotifyPropertyChanged("IdIndirizzo");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoIndirizzo")]
        public TipoIndirizzo TipoIndirizzo
        {
            get { return mTipoIndirizzo; }
            set
            {
                // Enum values compare by their underlying number, so any distinct TipoIndirizzo
                // member triggers the notification pair.
                if (mTipoIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("TipoIndirizzo");
                    mTipoIndirizzo = value;
                    RaiseNotifyPropertyChanged("TipoIndirizzo");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String inequality compares contents ordinally, so null versus "" counts as a
                // change, and so does "abc" versus "ABC"; each such assignment raises both
                // notifications.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale2")]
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

        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return mIndirizzo; }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cap")]
        public string Cap
        {
            get { return mCap; }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging("Cap");
                    mCap = value;
                    RaiseNotifyPropertyChanged("Cap");
                }
            }
        }

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        /// <summary>
        /// The column is CodNazione but notifications report "Nazione", so listeners must match on
        /// the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione
        {
            get { return mNazione; }
            set
            {
                if (mNazione != value)
                {
                    RaiseNotifyPropertyChanging("Nazione");
                    mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }

        /// <summary>
        /// Mapped to column CodDepTerzista while notifications carry "DepositoTerzista".
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepTerzista")]
        public string DepositoTerzista
        {
            get { return mDepositoTerzista; }
            set
            {
                if (mDepositoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("DepositoTerzista");
                    mDepositoTerzista = value;
                    RaiseNotifyPropertyChanged("DepositoTerzista");
                }
            }
        }

        [DataMember]
        [Column(Name = "Telefono")]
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
                }
            }
        }

        /// <summary>
        /// Mapped to column E_mail while notifications carry "IndirizzoMail"; the setter does no
        /// format check, so any string, including null, is stored.
        /// </summary>
        [DataMember]
        [Column(Name = "E_mail")]
        public string IndirizzoMail
        {
            get { return mIndirizzoMail; }
            set
            {
                if (mIndirizzoMail != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoMail");
                    mIndirizzoMail = value;
                    RaiseNotifyPropertyChanged("IndirizzoMail");
                }
            }
        }

        /// <summary>
        /// Mapped to column CodCausaleIntra while notifications carry "CausaleIntrastat".
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleIntra")]
        public string CausaleIntrastat
        {
            get { return mCausaleIntrastat; }
            set
            {
                if (mCausaleIntrastat != value)
                {
                    RaiseNotifyPropertyChanging("CausaleIntrastat");
                    mCausaleIntrastat = value;
                    RaiseNotifyPropertyChanged("CausaleIntrastat");
                }
            }
        }

        /// <summary>
        /// Unlike every other property, this one has no Column attribute, so no column mapping is
        /// declared for it here, though it is still serialized as a DataMember.
        /// </summary>
        [DataMember]
        public bool IndirizzoDefault
        {
            get { return mIndirizzoDefault; }
            set
            {
                // The flag is set independently on each row; nothing here clears IndirizzoDefault
                // on other rows, so several rows can be true at once unless other code enforces a
                // single default.
                if (mIndirizzoDefault != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoDefault");
                    mIndirizzoDefault = value;
                    RaiseNotifyPropertyChanged("IndirizzoDefault");
                }
            }
        }

        #endregion
    }
}
