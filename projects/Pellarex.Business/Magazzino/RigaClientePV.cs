/*
 * Defines one serializable row holding an int IdAnagrafica and four strings. Each value is backed
 * by a field, has a Column attribute naming its column, and uses a setter that calls the changing
 * and changed notifications only when the value differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// With no Namespace given, the data contract namespace defaults to one built from the CLR
    /// namespace Pellarex.Magazzino rather than the entity namespace the other classes set
    /// explicitly, so consumers must expect that default for this type.
    /// </summary>
    [DataContract]
    public class RigaClientePV : AbstractBindableEntity
    {
        private int mIdAnagrafica;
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

        private string mRagioneSociale;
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
        /// Stored as a single string; nothing here builds it from parts or splits it.
        /// </summary>
        private string mIndirizzoCompleto;
        [DataMember]
        [Column(Name = "IndirizzoCompleto")]
        public string IndirizzoCompleto
        {
            get { return mIndirizzoCompleto; }
            set
            {
                if (mIndirizzoCompleto != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoCompleto");
                    mIndirizzoCompleto = value;
                    RaiseNotifyPropertyChanged("IndirizzoCompleto");
                }
            }
        }

        /// <summary>
        /// PartitaIva and CodiceFiscale are kept as text without format checks. Leading zeros
        /// survive, and an empty string is stored as distinct from null, so switching between the
        /// two calls both notifications.
        /// </summary>
        private string mPartitaIva;
        [DataMember]
        [Column(Name = "PartitaIva")]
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

        private string mCodiceFiscale;
        [DataMember]
        [Column(Name = "CodiceFiscale")]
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
    }
}
