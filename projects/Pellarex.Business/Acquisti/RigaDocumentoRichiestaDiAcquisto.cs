/*
 * A purchase request row that records where it comes from and which supplier it refers to, by id
 * and by company name. Each property raises changing and changed notifications only when the new
 * value differs, and carries a Column mapping and a DataMember name.
 * RichiestaDiAcquistoEntity.SetRigaDocumento fills provenance only when it is unset, and fills the
 * supplier data only when the supplier id is 0.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public sealed class RigaDocumentoRichiestaDiAcquisto : RigaDocumentoAcquisto
    {
        private TipoProvenienza mProvenienza;

        /// <summary>
        /// A value of 0 means no supplier has been chosen. The request document then fills both
        /// this id and RagioneSociale from the row result.
        /// </summary>
        private int mIdAnagraficaFornitore;

        private string mRagioneSociale;

        public RigaDocumentoRichiestaDiAcquisto()
        {
        }

        #region Properties

        [Pellarex.EstroAF.Column("Provenienza")]
        [DataMember(Name = "RDA01")]
        public TipoProvenienza Provenienza
        {
            get { return this.mProvenienza; }
            set
            {
                if (this.mProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("Provenienza");
                    this.mProvenienza = value;
                    this.RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }
        
        [Pellarex.EstroAF.Column("IdAnagraficaFornitore")]
        [DataMember(Name = "RDA02")]
        public int IdAnagraficaFornitore
        {
            get { return this.mIdAnagraficaFornitore; }
            set
            {
                if (this.mIdAnagraficaFornitore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    this.mIdAnagraficaFornitore = value;
                    this.RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }

        [Pellarex.EstroAF.Column("RagioneSociale")]
        [DataMember(Name = "RDA03")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        #endregion
    }
}
