/*
 * Holds one row of a document selection: IdDoc, NumeroDocumento, DataDocumento, RagioneSociale and
 * a Vettore name. It derives from AbstractTempTableItem and, like the other row classes, names a
 * Column after each property. It shares IdDoc and NumeroDocumento with
 * RigaEsportazioneVettoriErrore. Each setter raises the changing notification, stores the value
 * and raises the changed notification, doing so only when the value differs.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    [DataContract]
    public class RigaSelezioneDocumenti : AbstractTempTableItem
    {
        private int mIdDoc;
        private string mNumeroDocumento;
        /// <summary>
        /// DataDocumento starts at DateTime.MinValue until assigned.
        /// </summary>
        private DateTime mDataDocumento;
        private string mRagioneSociale;
        /// <summary>
        /// Vettore is stored as a plain string here, while RegioniProvinceRighe refers to a carrier
        /// through the int IdVettore.
        /// </summary>
        private string mVettore;

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                // DateTime comparison uses ticks only, so a value differing from the stored one
                // just in Kind is treated as unchanged and raises nothing.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        [DataMember]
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

        [DataMember]
        [Column(Name = "Vettore")]
        public string Vettore
        {
            get
            {
                return mVettore;
            }
            set
            {
                if (mVettore != value)
                {
                    RaiseNotifyPropertyChanging("Vettore");
                    mVettore = value;
                    RaiseNotifyPropertyChanged("Vettore");
                }
            }
        }
    }
}
