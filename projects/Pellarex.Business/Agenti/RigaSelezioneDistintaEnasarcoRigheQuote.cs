/*
 * Holds one row of a temporary table using the same pattern as the other row classes: each public
 * property carries DataMember and a Column attribute named after the property, and each setter
 * calls RaiseNotifyPropertyChanging, assigns, then RaiseNotifyPropertyChanged, but only when the
 * new value differs from the stored one. It reuses the IdDoc, IdRiga, IdAnagrafica,
 * RagioneSociale, Contributo, ContributoMandante and ContributoAgente column names of
 * RigaSelezioneDistintaEnasarcoRighe and adds IdRigaQuota and PercQuota.
 */
using System.Data;
using System.Runtime.Serialization;


namespace Pellarex.Agenti
{
    [DataContract]
    public class RigaSelezioneDistintaEnasarcoRigheQuote : Pellarex.EstroAF.AbstractTempTableItem
    {
        private int mIdDoc;
        private int mIdRiga;
        private int mIdRigaQuota;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private decimal mPercQuota;
        private decimal mContributo;
        /// <summary>
        /// Backing field for ContributoMandante; the DataMember, Column Name and notifications all
        /// use ContributoMandante, so this field name never appears outside the class.
        /// </summary>
        private decimal CmontributoMandante;
        private decimal mContributoAgente;

        #region DataColumn
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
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
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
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

        /// <summary>
        /// IdRigaQuota sits alongside IdRiga; the class never relates the two values or checks
        /// either for duplicates.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaQuota")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagrafica")]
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

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSociale")]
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
        [Pellarex.EstroAF.Column(Name = "PercQuota")]
        public decimal PercQuota
        {
            get
            {
                return mPercQuota;
            }
            set
            {
                // Stored as given with no range check, so 150 or -5 are accepted; as a decimal,
                // 50.0m and 50m compare equal and raise nothing.
                if (mPercQuota != value)
                {
                    RaiseNotifyPropertyChanging("PercQuota");
                    mPercQuota = value;
                    RaiseNotifyPropertyChanged("PercQuota");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Contributo")]
        public decimal Contributo
        {
            get
            {
                return mContributo;
            }
            set
            {
                // Not derived from PercQuota; the class does no multiplication, so any value a
                // caller sets stays as it is.
                if (mContributo != value)
                {
                    RaiseNotifyPropertyChanging("Contributo");
                    mContributo = value;
                    RaiseNotifyPropertyChanged("Contributo");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoMandante")]
        public decimal ContributoMandante
        {
            get
            {
                return CmontributoMandante;
            }
            set
            {
                if (CmontributoMandante != value)
                {
                    // The name passed is the property name, not the field name, matching the
                    // literal used for the same column in RigaSelezioneDistintaEnasarcoRighe.
                    RaiseNotifyPropertyChanging("ContributoMandante");
                    CmontributoMandante = value;
                    RaiseNotifyPropertyChanged("ContributoMandante");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ContributoAgente")]
        public decimal ContributoAgente
        {
            get
            {
                return mContributoAgente;
            }
            set
            {
                // Equal values skip both notification calls, so resetting ContributoAgente to its
                // current amount is silent.
                if (mContributoAgente != value)
                {
                    RaiseNotifyPropertyChanging("ContributoAgente");
                    mContributoAgente = value;
                    RaiseNotifyPropertyChanged("ContributoAgente");
                }
            }
        }
        #endregion
    }
}
