/*
 * Holds the header fields shared by the document headers shown in serial number traceability:
 * type, id, number, dates, reason code, comment, user, last change and company name. Each property
 * wraps a private field. Only when the new value differs does it raise a changing notification,
 * store the value and then raise a changed notification, in that order, so a listener sees the old
 * value in the first event and the new one in the second. IdDocumento and DataRegistrazione are
 * virtual and have no Column attribute; the two derived headers override them with their own
 * fields and column names.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class TestaDocumentoCommonTracciabilitaMatricole : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields are read and written only through their properties, so every stored
        /// change fires notifications.
        /// </summary>
        private int mTipoDocumento;
        private int mIdDocumento;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private string mCausale;
        private string mCommento;
        private string mUtente;
        private DateTime mUltimaModifica;
        private string mRagioneSociale;

        /// <summary>
        /// Short DataMember names such as TO1 fix the wire names apart from the property names.
        /// Renaming a property keeps the serialized contract, while changing a Name breaks it.
        /// </summary>
        [DataMember(Name = "TO1")]
        [Column(Name = "TipoDocumento")]
        public int TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                // Because of the equality guard, assigning the current value raises no events;
                // every setter below repeats this pattern.
                if (mTipoDocumento != value)
                {
                    // The string must match the property name exactly, since it is the only thing
                    // that tells listeners which property changed.
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Virtual and without a Column attribute: the derived header classes override it and map
        /// it to their own column, IdMovMag or IdDoc.
        /// </summary>
        [DataMember(Name = "TO2")]
        public virtual int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember(Name = "TO3")]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                // String != compares contents, so an equal string from another instance raises
                // nothing, while null versus empty counts as a change.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember(Name = "TO4")]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                // DateTime != compares ticks only, so a value with the same ticks but a different
                // Kind is treated as unchanged and is not stored.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Virtual like IdDocumento; the overrides keep the date in their own field, so reads
        /// through either type return the override's value.
        /// </summary>
        [DataMember(Name = "TO5")]
        public virtual DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember(Name = "TO6")]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get
            {
                return mCausale;
            }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMember(Name = "TO7")]
        [Column(Name = "Commento")]
        public string Commento
        {
            get
            {
                return mCommento;
            }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        [DataMember(Name = "TO8")]
        [Column(Name = "Utente")]
        public string Utente
        {
            get
            {
                return mUtente;
            }
            set
            {
                if (mUtente != value)
                {
                    RaiseNotifyPropertyChanging("Utente");
                    mUtente = value;
                    RaiseNotifyPropertyChanged("Utente");
                }
            }
        }

        [DataMember(Name = "TO9")]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica
        {
            get
            {
                return mUltimaModifica;
            }
            set
            {
                if (mUltimaModifica != value)
                {
                    RaiseNotifyPropertyChanging("UltimaModifica");
                    mUltimaModifica = value;
                    RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }
        }

        /// <summary>
        /// The tenth member is named T10, not TO10, and serialized data carries exactly this name.
        /// </summary>
        [DataMember(Name = "T10")]
        [Column(Name = "RagioneSociale")]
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
    }
}
