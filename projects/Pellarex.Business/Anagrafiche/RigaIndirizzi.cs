/*
 * Holds one address row of an anagrafica record as a data-contract entity mapped to named columns.
 * Every property follows the same guarded setter: when the new value differs from the stored
 * field, it raises the inherited changing notification, assigns, and raises the changed
 * notification under the property name, not the column name. Properties are independent of each
 * other, and the parameterless constructor leaves every field at its type default: null strings, 0
 * numbers, false flags and the zero value of the enum.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Uses the same contract namespace as the other anagrafica rows, so all of them serialize into
    /// one namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaIndirizzi : AbstractUpdatableEntity

    {
        #region Private Members

        private string mCap;
        private string mCitta;
        private string mNazione;
        private string mDescrizioneNazione;
        private string mE_mail;
        private Int32 mIdAnagrafica;
        /// <summary>
        /// The address id and address number are Int16, unlike the Int32 anagrafica id, so they
        /// hold at most 32767.
        /// </summary>
        private Int16 mIdIndirizzo;
        private string mIndirizzo;
        private Int16 mNrIndirizzo;
        private string mProvincia;
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mTelefono;
        private string mFax;
        /// <summary>
        /// Starts at the enum's zero value until assigned.
        /// </summary>
        private TipoIndirizzo mTipoIndirizzo;
        private bool mIndirizzoDefault;
        private string mCausaleIntrastat;
        private string mLingua;
        private Int32 mIdTilby;
        #endregion

        #region Constructor

        public RigaIndirizzi()
        {

        }

        #endregion

        #region Public Properties

        [DataMember]
        [Column(Name = "Cap")]
        public string Cap
        {
            get { return mCap; }
            set
            {
                // With string !=, null and "" differ, so clearing an empty field to null, or the
                // other way, still raises both notifications.
                if (mCap != value)
                {
                    // The changing event fires before the field is overwritten, so listeners can
                    // read the old value through the getter.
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

        [DataMember]
        [Column(Name = "DescrizioneNazione")]
        public string DescrizioneNazione
        {
            get { return mDescrizioneNazione; }
            set
            {
                if (mDescrizioneNazione != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneNazione");
                    mDescrizioneNazione = value;
                    RaiseNotifyPropertyChanged("DescrizioneNazione");
                }
            }
        }

        /// <summary>
        /// Name and column are both E_mail; the setter checks no format.
        /// </summary>
        [DataMember]
        [Column(Name = "E_mail")]
        public string E_mail
        {
            get { return mE_mail; }
            set
            {
                if (mE_mail != value)
                {
                    RaiseNotifyPropertyChanging("E_mail");
                    mE_mail = value;
                    RaiseNotifyPropertyChanged("E_mail");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Short comparison: setting the same number raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "IdIndirizzo")]
        public Int16 IdIndirizzo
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

        /// <summary>
        /// Separate from IdIndirizzo; nothing here derives one from the other or keeps them unique.
        /// </summary>
        [DataMember]
        [Column(Name = "NrIndirizzo")]
        public Int16 NrIndirizzo
        {
            get { return mNrIndirizzo; }
            set
            {
                if (mNrIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("NrIndirizzo");
                    mNrIndirizzo = value;
                    RaiseNotifyPropertyChanged("NrIndirizzo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Provincia")]
        [StringLen(3)]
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

        [DataMember]
        [Column(Name = "RagioneSociale")]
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

        /// <summary>
        /// A second company-name field, stored and notified independently of RagioneSociale.
        /// </summary>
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

        [DataMember]
        [Column(Name = "Fax")]
        public string Fax
        {
            get { return mFax; }
            set
            {
                if (mFax != value)
                {
                    RaiseNotifyPropertyChanging("Fax");
                    mFax = value;
                    RaiseNotifyPropertyChanged("Fax");
                }
            }
        }

        /// <summary>
        /// Enum comparison by underlying value; a number cast to TipoIndirizzo that matches no
        /// named member is still stored and notified, because the setter does not validate it.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoIndirizzo")]
        public TipoIndirizzo TipoIndirizzo
        {
            get { return mTipoIndirizzo; }
            set
            {
                if (mTipoIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("TipoIndirizzo");
                    mTipoIndirizzo = value;
                    RaiseNotifyPropertyChanged("TipoIndirizzo");
                }
            }
        }

        /// <summary>
        /// Per-row flag; other rows are not cleared here, so several can be default at once.
        /// </summary>
        [DataMember]
        [Column(Name = "IndirizzoDefault")]
        public bool IndirizzoDefault
        {
            get { return mIndirizzoDefault; }
            set
            {
                if (mIndirizzoDefault != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoDefault");
                    mIndirizzoDefault = value;
                    RaiseNotifyPropertyChanged("IndirizzoDefault");
                }
            }
        }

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

        [DataMember]
        [Column(Name = "CodLingua")]
        public string Lingua
        {
            get { return mLingua; }
            set
            {
                if (mLingua != value)
                {
                    RaiseNotifyPropertyChanging("Lingua");
                    mLingua = value;
                    RaiseNotifyPropertyChanged("Lingua");
                }
            }
        }

        [DataMember]
        [NoTemplate]
        [Column(Name = "IdTilby")]
        public Int32 IdTilby
        {
            get { return mIdTilby; }
            set
            {
                if (mIdTilby != value)
                {
                    RaiseNotifyPropertyChanging("IdTilby");
                    mIdTilby = value;
                    RaiseNotifyPropertyChanged("IdTilby");
                }
            }
        }

        #endregion
    }
}
