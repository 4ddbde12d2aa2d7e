/*
 * Holds one quota item of the head's ATTEnasarcoRigheQuote list: identifiers, a percentage, three
 * contribution amounts and a party name. Every property maps to a column of the same name. Its
 * setter raises changing and changed only when the stored value actually differs. The head's
 * AggiornaDettagli clones these items, then sets State to Added and IdDoc to the head's value on
 * each clone before appending it.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Agenti
{
    /// <summary>
    /// No explicit namespace, so the contract namespace is derived from Pellarex.Agenti, the one
    /// the head's comment refers to.
    /// </summary>
    [DataContract]
    public class DistinteEnasarcoRigaQuota : AbstractUpdatableEntity
    {
        /// <summary>
        /// When an item arrives through AggiornaDettagli, this is overwritten on the clone with the
        /// head's IdDoc, whatever the source item held.
        /// </summary>
        private int mIdDoc;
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
        /// <summary>
        /// IdRiga, IdRigaQuota and NrRigaQuota are separate integers. AggiornaDettagli leaves all
        /// three as Clone produced them.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        private int mIdRigaQuota;
        [DataMember]
        [Column(Name = "IdRigaQuota")]
        public int IdRigaQuota
        {
            get
            {
                return mIdRigaQuota;
            }
            set
            {
                if (mIdRigaQuota != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaQuota");
                    mIdRigaQuota = value;
                    RaiseNotifyPropertyChanged("IdRigaQuota");
                }
            }
        }
        private int mNrRigaQuota;
        [DataMember]
        [Column(Name = "NrRigaQuota")]
        public int NrRigaQuota
        {
            get
            {
                return mNrRigaQuota;
            }
            set
            {
                if (mNrRigaQuota != value)
                {
                    RaiseNotifyPropertyChanging("NrRigaQuota");
                    mNrRigaQuota = value;
                    RaiseNotifyPropertyChanged("NrRigaQuota");
                }
            }
        }
        /// <summary>
        /// Stored on the quota itself, so it can differ from the IdAnagrafica of the row with the
        /// same IdRiga.
        /// </summary>
        private int mIdAnagrafica;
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
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// No range check: 0, negatives or values above 100 are stored as given. Decimal comparison
        /// ignores scale, so 50.0m over 50m raises no notification.
        /// </summary>
        private decimal mPercQuota;
        [DataMember]
        [Column(Name = "PercQuota")]
        public decimal PercQuota
        {
            get
            {
                return mPercQuota;
            }
            set
            {
                if (mPercQuota != value)
                {
                    RaiseNotifyPropertyChanging("PercQuota");
                    mPercQuota = value;
                    RaiseNotifyPropertyChanged("PercQuota");
                }
            }
        }
        /// <summary>
        /// The three contribution amounts are independent. Nothing here splits Contributo by
        /// PercQuota or checks that the parts add up.
        /// </summary>
        private decimal mContributo;
        [DataMember]
        [Column(Name = "Contributo")]
        public decimal Contributo
        {
            get
            {
                return mContributo;
            }
            set
            {
                if (mContributo != value)
                {
                    RaiseNotifyPropertyChanging("Contributo");
                    mContributo = value;
                    RaiseNotifyPropertyChanged("Contributo");
                }
            }
        }
        private decimal mContributoMandante;
        [DataMember]
        [Column(Name = "ContributoMandante")]
        public decimal ContributoMandante
        {
            get
            {
                return mContributoMandante;
            }
            set
            {
                if (mContributoMandante != value)
                {
                    RaiseNotifyPropertyChanging("ContributoMandante");
                    mContributoMandante = value;
                    RaiseNotifyPropertyChanged("ContributoMandante");
                }
            }
        }
        private decimal mContributoAgente;
        [DataMember]
        [Column(Name = "ContributoAgente")]
        public decimal ContributoAgente
        {
            get
            {
                return mContributoAgente;
            }
            set
            {
                if (mContributoAgente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoAgente");
                    mContributoAgente = value;
                    RaiseNotifyPropertyChanged("ContributoAgente");
                }
            }
        }
        /// <summary>
        /// A separate copy of the name, not linked to the row's RagioneSociale. Changing one leaves
        /// the other as it was.
        /// </summary>
        private string mRagioneSociale;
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
    }
}
