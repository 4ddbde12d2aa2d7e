/*
 * Defines the row shape of a temporary table holding contact data (IdAnagrafica, RagioneSociale,
 * address, city, phone, e-mail). Each property is a data contract member mapped by a Column
 * attribute to a table column. Every setter follows the same pattern: it compares the incoming
 * value with the backing field and, only when they differ, calls RaiseNotifyPropertyChanging,
 * stores the value, then calls RaiseNotifyPropertyChanged. The property name is passed as a string
 * literal, so renaming a property means updating both literals by hand.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ClientiFatturazioneDifferita : AbstractTempTableItem
    {
        /// <summary>
        /// The backing fields are assigned only inside the property setters below, which keeps
        /// every assignment paired with its two change notifications.
        /// </summary>
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mIndirizzo;
        private string mCitta;
        private string mTelefono;
        private string mEMail;

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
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

        [DataMember]
        [StringLen(80)]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises nothing,
                // while going from null to an empty string counts as a change and notifies.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [StringLen(60)]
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
        [StringLen(60)]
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
        [StringLen(15)]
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
        [StringLen(60)]
        [Column(Name = "E_Mail")]
        public string EMail
        {
            get { return mEMail; }
            set
            {
                if (mEMail != value)
                {
                    RaiseNotifyPropertyChanging("EMail");
                    mEMail = value;
                    RaiseNotifyPropertyChanged("EMail");
                }
            }
        }
    }
}
