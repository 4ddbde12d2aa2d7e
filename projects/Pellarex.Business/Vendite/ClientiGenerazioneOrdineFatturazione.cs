/*
 * Holds one row of contact data: an integer id and five strings, each mapped to a named column and
 * serialized as a data member. Each setter compares the new value with the stored one. Only when
 * they differ does it raise a changing notification, store the value, then raise a changed
 * notification, so listeners always see the pair wrapped around the assignment.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Under DataContract serialization only members marked DataMember are carried, and all six
    /// properties here carry it.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ClientiGenerazioneOrdineFatturazione : AbstractTempTableItem
    {
        /// <summary>
        /// With no constructor of its own, a new item starts with the id at 0 and all five strings
        /// null.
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
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                // A fresh item already holds 0, so assigning 0 raises no notifications; only a
                // real change produces the changing/changed pair.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The StringLen of 80 is only declared here; the setter neither checks nor truncates the
        /// length before storing.
        /// </summary>
        [DataMember]
        [StringLen(80)]        
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                // String != compares text, so another instance with the same characters raises
                // nothing, while null and "" count as different and do raise both notifications.
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [StringLen(60)]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get
            {
                return mIndirizzo;
            }
            set
            {
                if (mIndirizzo != value)
                {
                    this.RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    this.RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        [DataMember]
        [StringLen(60)]
        [Column(Name = "Citta")]
        public string Citta
        {
            get
            {
                return mCitta;
            }
            set
            {
                if (mCitta != value)
                {
                    this.RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    this.RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        
        [DataMember]
        [StringLen(15)]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get
            {
                return mTelefono;
            }
            set
            {
                if (mTelefono != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono");
                    mTelefono = value;
                    this.RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }


        /// <summary>
        /// The column is mapped as "E_Mail", but the notifications use the property name "EMail";
        /// code keyed on either name must use the matching one.
        /// </summary>
        [DataMember]
        [StringLen(60)]
        [Column(Name = "E_Mail")]
        public string EMail
        {
            get
            {
                return mEMail;
            }
            set
            {
                if (mEMail != value)
                {
                    this.RaiseNotifyPropertyChanging("EMail");
                    mEMail = value;
                    this.RaiseNotifyPropertyChanged("EMail");
                }
            }
        }
    }
}
