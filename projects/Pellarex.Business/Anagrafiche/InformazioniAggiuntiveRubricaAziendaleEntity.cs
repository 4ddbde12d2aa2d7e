/*
 * Carries the contact fields of one reference linked to a registry record as a data-contract
 * entity. Each string property raises a changing notification, stores the value and raises a
 * changed notification, but only when the new value differs. The identifier and flag properties
 * are plain auto-properties with no notification, so a bound view is not told when they change.
 * OnIsValid adds no checks.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract]
    public class InformazioniAggiuntiveRubricaAziendaleEntity : AbstractModalEntity
    {
        /// <summary>
        /// These are backing fields for the notifying properties, and each one is read and written
        /// only through its property.
        /// </summary>
        string mCognome;
        string mNome;
        string mTelefono1;
        string mTelefono2;
        string mCellulare;
        string mMail;
        string mFax;
        string mRagioneSociale;
        string mTipoRiferimento;

        /// <summary>
        /// The auto-properties from TipoAnagrafica to UtilizzaFormattazioneCampiTelefonici are data
        /// members, but assigning them raises no notification.
        /// </summary>
        [DataMember]
        public string TipoAnagrafica { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public int IdRiferimento { get; set; }

        /// <summary>
        /// This class never reads IsReadOnly or UtilizzaFormattazioneCampiTelefonici; it only
        /// carries them with the data.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }
        [DataMember]
        public bool UtilizzaFormattazioneCampiTelefonici { get; set; }


        /// <summary>
        /// The override is empty and does not call base.OnIsValid, unlike
        /// DettaglioQuoteMandatiEntity, so validating this entity runs no checks at this level.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        public string Cognome
        {
            get
            {
                return mCognome;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises neither event,
                // even when it is a different instance. Going from null to "" does count as a
                // change and raises both.
                if (mCognome != value)
                {
                    // The property names here are string literals, so renaming a property means
                    // updating these strings too. Otherwise listeners are told about a name that
                    // no longer exists.
                    RaiseNotifyPropertyChanging("Cognome");
                    mCognome = value;
                    RaiseNotifyPropertyChanged("Cognome");
                }
            }
        }

        [DataMember]
        public string Nome
        {
            get
            {
                return mNome;
            }
            set
            {
                if (mNome != value)
                {
                    RaiseNotifyPropertyChanging("Nome");
                    mNome = value;
                    RaiseNotifyPropertyChanged("Nome");
                }
            }
        }

        [DataMember]
        public string Telefono1
        {
            get
            {
                return mTelefono1;
            }
            set
            {
                if (mTelefono1 != value)
                {
                    RaiseNotifyPropertyChanging("Telefono1");
                    mTelefono1 = value;
                    RaiseNotifyPropertyChanged("Telefono1");
                }
            }
        }

        [DataMember]
        public string Telefono2
        {
            get
            {
                return mTelefono2;
            }
            set
            {
                if (mTelefono2 != value)
                {
                    RaiseNotifyPropertyChanging("Telefono2");
                    mTelefono2 = value;
                    RaiseNotifyPropertyChanged("Telefono2");
                }
            }
        }

        [DataMember]
        public string Cellulare
        {
            get
            {
                return mCellulare;
            }
            set
            {
                if (mCellulare != value)
                {
                    RaiseNotifyPropertyChanging("Cellulare");
                    mCellulare = value;
                    RaiseNotifyPropertyChanged("Cellulare");
                }
            }
        }

        [DataMember]
        public string Mail
        {
            get
            {
                return mMail;
            }
            set
            {
                if (mMail != value)
                {
                    RaiseNotifyPropertyChanging("Mail");
                    mMail = value;
                    RaiseNotifyPropertyChanged("Mail");
                }
            }
        }

        [DataMember]
        public string Fax
        {
            get
            {
                return mFax;
            }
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

        [DataMember]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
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
        /// TipoRiferimento is the only property in this class with a Column attribute, and that
        /// attribute gives the same name as the property.
        /// </summary>
        [DataMember, Column(Name = "TipoRiferimento")]
        public string TipoRiferimento
        {
            get
            {
                return mTipoRiferimento;
            }
            set
            {
                if (mTipoRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiferimento");
                    mTipoRiferimento = value;
                    RaiseNotifyPropertyChanged("TipoRiferimento");
                }
            }
        }
    }
}
