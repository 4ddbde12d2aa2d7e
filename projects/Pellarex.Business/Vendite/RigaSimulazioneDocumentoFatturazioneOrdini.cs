/*
 * Simulation row for order invoicing that adds volume, package count, and net and gross weight to
 * RigaSimulazioneDocumento, each mapped by a Column attribute. The names passed to the
 * notifications (Cubaggio, NumeroColli, PesoLordo, PesoNetto) are the exact labels
 * FatturazioneOrdiniEntity.CalcolaTotaleImballaggio switches on. Renaming a property or its
 * notification string therefore stops that total from being updated.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumentoFatturazioneOrdini : RigaSimulazioneDocumento
    {
        #region Costruttori
        public RigaSimulazioneDocumentoFatturazioneOrdini() 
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
                // Changing is raised while mCubaggio still holds the old value, and Changed is
                // raised after the store. By the time Changed fires, the row exposes the new value
                // that CalcolaTotaleImballaggio reads from it. The other three properties here
                // follow the same order.
                if (this.mCubaggio!= value)
                {
                    this.RaiseNotifyPropertyChanging("Cubaggio");
                    this.mCubaggio= value;
                    this.RaiseNotifyPropertyChanged("Cubaggio");
                }
            }
        }
        /// <summary>
        /// Typed int so that a boxed old value matches the Int32 cast in CalcolaTotaleImballaggio.
        /// Its Column name is NrColli, not the property name.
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
        /// <summary>
        /// Paired with PesoNetto below; nothing here checks that the gross weight is not below the
        /// net weight.
        /// </summary>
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
