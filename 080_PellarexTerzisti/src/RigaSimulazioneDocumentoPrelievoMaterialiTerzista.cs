using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// Simulation row of the subcontractor material withdrawal: one line of a delivery note to
    /// generate, with the packaging figures the automatic packing totals add up.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumentoPrelievoMaterialiTerzista : RigaSimulazioneDocumento
    {
        #region Costruttori
        public RigaSimulazioneDocumentoPrelievoMaterialiTerzista() 
        {
        #endregion                
        }

        #region DataMember
        private decimal mCubaggio;
        [DataMember]
        [Column(Name = "Cubaggio")]
        public decimal Cubaggio
        {
            get
            {
                return this.mCubaggio;
            }
            set
            {
                if (this.mCubaggio!= value)
                {
                    this.RaiseNotifyPropertyChanging("Cubaggio");
                    this.mCubaggio= value;
                    this.RaiseNotifyPropertyChanged("Cubaggio");
                }
            }
        }
        /// <summary>
        /// The column is NrColli.
        /// </summary>
        private int mNumeroColli;
        [DataMember]
        [Column(Name = "NrColli")]
        public int NumeroColli
        {
            get
            {
                return this.mNumeroColli;
            }
            set
            {
                if (this.mNumeroColli != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroColli");
                    this.mNumeroColli = value;
                    this.RaiseNotifyPropertyChanged("NumeroColli");
                }
            }
        }
        private decimal mPesoLordo;
        [DataMember]
        [Column(Name = "PesoLordo")]
        public decimal PesoLordo
        {
            get
            {
                return this.mPesoLordo;
            }
            set
            {
                if (this.mPesoLordo != value)
                {
                    this.RaiseNotifyPropertyChanging("PesoLordo");
                    this.mPesoLordo = value;
                    this.RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }
        private decimal mPesoNetto;
        [DataMember]
        [Column(Name = "PesoNetto")]
        public decimal PesoNetto
        {
            get
            {
                return this.mPesoNetto;
            }
            set
            {
                if (this.mPesoNetto != value)
                {
                    this.RaiseNotifyPropertyChanging("PesoNetto");
                    this.mPesoNetto = value;
                    this.RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }     
        #endregion
    }
}
