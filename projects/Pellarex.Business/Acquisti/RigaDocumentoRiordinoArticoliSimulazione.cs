/*
 * Stores a simulated reorder row with supplier name and id and two code strings on top of
 * RigaDocumentoOrigine. Each setter raises Changing and Changed around the assignment, and only
 * when the new value differs from the stored one.
 */
namespace Pellarex.Acquisti
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    /// <summary>
    /// Only the four DataMember properties added here join the contract. They are a subset of the
    /// sibling RDA row's members: the provenance, destination type and price values are absent.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class RigaDocumentoRiordinoArticoliSimulazione : RigaDocumentoOrigine
    {
        private string mRagioneSocialeFornitore;
        private int mIdAnagraficaFornitore;
        private string mCommessa;
        private string mSottocommessa;

        [Column(Name="RagioneSocialeFornitore"), DataMember]
        public string RagioneSocialeFornitore
        {
            get => 
                this.mRagioneSocialeFornitore;
            set
            {
                // A string with equal contents counts as unchanged, but null and the empty string
                // differ, so switching between them raises both notifications.
                if (this.mRagioneSocialeFornitore != value)
                {
                    base.RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    this.mRagioneSocialeFornitore = value;
                    base.RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
        }

        [Column(Name="IdAnagraficaFornitore"), DataMember]
        public int IdAnagraficaFornitore
        {
            get => 
                this.mIdAnagraficaFornitore;
            set
            {
                if (this.mIdAnagraficaFornitore != value)
                {
                    base.RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    this.mIdAnagraficaFornitore = value;
                    base.RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
        }

        /// <summary>
        /// The Column name CodCommessa differs from the property name Commessa that is passed to
        /// the notifications.
        /// </summary>
        [Column(Name="CodCommessa"), DataMember]
        public string Commessa
        {
            get => 
                this.mCommessa;
            set
            {
                if (this.mCommessa != value)
                {
                    base.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    base.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMember, Column(Name="CodSottocommessa")]
        public string Sottocommessa
        {
            get => 
                this.mSottocommessa;
            set
            {
                if (this.mSottocommessa != value)
                {
                    base.RaiseNotifyPropertyChanging("Sottocommessa");
                    this.mSottocommessa = value;
                    base.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
    }
}
