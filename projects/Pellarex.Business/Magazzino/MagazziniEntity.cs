/*
 * Holds one warehouse record as a serializable data-contract entity whose properties each wrap a
 * private field and name the column they map to. Every setter first compares the incoming value
 * with the stored one. Only when they differ does it call RaiseNotifyPropertyChanging, store the
 * value, then call RaiseNotifyPropertyChanged, so a repeated assignment produces no notifications.
 * String fields start null and the two bool fields start false until assigned.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MagazziniEntity : AbstractCardEntity
    {
        #region EF fields
        /// <summary>
        /// Each backing field is read and written only through its matching property below, so
        /// writing a field directly would skip both change notifications.
        /// </summary>
        string mMagazzino;
        string mDescrizione;
        string mIndirizzo;
        string mCitta;
        string mCap;
        string mProvincia;
        string mNazione;
        bool mNoCanc;
        bool mPredefinito;
        #endregion

        /// <summary>
        /// Adds no messages of its own to messageList, so this entity defines no validation rules
        /// in code here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        
        #region Properties accessors
        /// <summary>
        /// The column name is given explicitly as CodMag, so the property name and the mapped
        /// column name differ.
        /// </summary>
        [DataMember, Column(Name = "CodMag")]
        public string Magazzino
        {
            get { return mMagazzino; }
            set
            {
                // String != compares text by value, so assigning the same text again, or null over
                // null, raises nothing, while a change only in letter case, such as "a" to "A",
                // does raise both notifications.
                if (mMagazzino != value)
                {
                    // Changing is raised while mMagazzino still holds the old value and Changed
                    // after the store, so handlers see the value before and after the change;
                    // every setter in this class keeps this order.
                    RaiseNotifyPropertyChanging("Magazzino");
                    mMagazzino = value;
                    RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }

        /// <summary>
        /// Besides the column mapping, this property alone in the class carries Required, with
        /// Title set to the same text as the property name.
        /// </summary>
        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember, Column(Name = "Indirizzo")]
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

        [DataMember, Column(Name = "Citta")]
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

        [DataMember, Column(Name = "Cap")]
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

        [DataMember, Column(Name = "Provincia")]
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
        /// The property is named Nazione but maps to the column CodNazione.
        /// </summary>
        [DataMember, Column(Name = "CodNazione")]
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

        [DataMember, Column(Name = "NoCanc")]
        public bool NoCanc
        {
            get { return mNoCanc; }
            set
            {
                // Bool fields default to false, so assigning false to a freshly created entity
                // raises no notifications.
                if (mNoCanc != value)
                {
                    RaiseNotifyPropertyChanging("NoCanc");
                    mNoCanc = value;
                    RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        [DataMember, Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }
        #endregion
    }
}
