/*
 * Carries the search inputs of an existing-record check as a modal entity, plus a TempTable member
 * that travels with it. Every setter compares the new value with its backing field. Only when they
 * differ does it raise changing, write the field and raise changed under the property's name. The
 * parameter names sent for the Read and Save groups come from each DataParameterAttribute Name,
 * not from the property names. Nothing here checks that the search fields agree with TipoRicerca
 * or with each other.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Input for the existing-record check. TipoAnagrafica and IdAnagrafica belong to both the Read
    /// and Save groups, while the search fields are in Read only.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.gestionale.example/entity")]
    public class VerificaEsistenzaAnagraficaEntity : AbstractModalEntity
    {
        /// <summary>
        /// Holds the enum's zero value until assigned, so an entity that was never set still has a
        /// TipoAnagrafica to send.
        /// </summary>
        private Pellarex.Enum.TipoAnagrafica mTipoAnagrafica;
        /// <summary>
        /// Starts at 0 until assigned, and this class gives 0 no special meaning.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// TipoRicerca is a plain int and ControllaDuplicato a short. Neither is limited to a set
        /// of values here.
        /// </summary>
        private int mTipoRicerca;
        private string mCodiceFiscale;
        private string mPartitaIva;
        /// <summary>
        /// As a short it holds only -32768 to 32767, and it starts at 0.
        /// </summary>
        private short mControllaDuplicato;
        private Pellarex.EstroAF.TempTable mVerificaAnagrafica;


        [DataMemberAttribute(), DataParameterAttribute(Group = "Read, Save", Name = "TipoAnagrafica")]
        public Pellarex.Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                // Enums compare by underlying value, so setting the member already held raises no
                // notifications.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMemberAttribute(), DataParameterAttribute(Group = "Read, Save", Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    // Changing fires before the write and changed after it, so handlers of the
                    // first still read the old IdAnagrafica.
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "TipoRicerca")]
        public int TipoRicerca
        {
            get
            {
                return mTipoRicerca;
            }
            set
            {
                if (mTipoRicerca != value)
                {
                    RaiseNotifyPropertyChanging("TipoRicerca");
                    mTipoRicerca = value;
                    RaiseNotifyPropertyChanged("TipoRicerca");
                }
            }
        }
        
        /// <summary>
        /// 16 characters is the length of a personal codice fiscale, and 11 the length of a partita
        /// IVA.
        /// </summary>
        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "CodiceFiscale")]
        [StringLenAttribute(16)]
        public string CodiceFiscale
        {
            get
            {
                return mCodiceFiscale;
            }
            set
            {
                // Null and empty strings count as different values here, so switching between them
                // notifies.
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }
		
        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "PartitaIva")]
        [StringLenAttribute(11)]
        public string PartitaIva
        {
            get
            {
                return mPartitaIva;
            }
            set
            {
                // The length limit is only declared by the attribute, and this setter stores
                // longer text as given.
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }


        [DataMemberAttribute(), DataParameterAttribute(Group = "Read", Name = "ControllaDuplicato")]
        public short ControllaDuplicato
        {
            get
            {
                return mControllaDuplicato;
            }
            set
            {
                if (mControllaDuplicato != value)
                {
                    RaiseNotifyPropertyChanging("ControllaDuplicato");
                    mControllaDuplicato = value;
                    RaiseNotifyPropertyChanged("ControllaDuplicato");
                }
            }
        }
        /// <summary>
        /// Unlike the other properties, it has no DataParameterAttribute, so it belongs to neither
        /// parameter group and is only serialized.
        /// </summary>
        [DataMemberAttribute()]
        public Pellarex.EstroAF.TempTable VerificaAnagrafica
        {
            get
            {
                return mVerificaAnagrafica;
            }
            set
            {
                // Unless TempTable defines its own != operator, this compares references, so
                // assigning another instance with the same contents still notifies.
                if (mVerificaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("VerificaAnagrafica");
                    mVerificaAnagrafica = value;
                    RaiseNotifyPropertyChanged("VerificaAnagrafica");
                }
            }
        }
    }
}
