/*
 * Defines a serializable data-contract entity holding a document number and a registration date.
 * Each property setter compares the incoming value with its backing field and returns without
 * effect when they are equal. Otherwise it raises the base class's changing notification, stores
 * the value and then raises the changed notification. Only DataRegistrazione also carries a Column
 * mapping; NumeroDocumento is a data member without one.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Magazzino 
{  
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SaveStateInvEntity : AbstractModalEntity
    {
        string mNumeroDocumento;
        [DataMember]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                // String inequality compares contents, so reassigning an equal string raises no
                // notifications.
                if (mNumeroDocumento != value)
                {
                    // Changing is raised before the field write so listeners can still read the
                    // old value.
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                // DateTime equality compares ticks only, so a value differing only in Kind is
                // treated as unchanged.
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
    }
    
}
