using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Entità che rappresenta il TestaOrdini con lo stato di materiali mancanti
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaOrdiniProduzioneMaterialiMancanti : TestaOrdiniProduzione
    {
        /// <summary>
        /// DataContract is not inherited, so this class repeats it with the same namespace. This
        /// member is serialized after those of TestaOrdiniProduzione. The state is a plain Int32,
        /// and any integer is stored.
        /// </summary>
        private Int32 mStatoMaterialiMancanti;
        /// <summary>
        /// Ottiene o imposta lo stato dei materiali
        /// </summary>
        [DataMember(), Column(Name = "StatoMaterialiMancanti")]
        public Int32 StatoMaterialiMancanti
        {
            get { return mStatoMaterialiMancanti; }
            set
            {
                if (mStatoMaterialiMancanti != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoMaterialiMancanti");
                    mStatoMaterialiMancanti = value;
                    this.RaiseNotifyPropertyChanged("StatoMaterialiMancanti");
                }
            }
        }

        /// <summary>
        /// Inizializza una nuova istanza della classe TestaOrdiniProduzioneMaterialiMancanti
        /// </summary>
        public TestaOrdiniProduzioneMaterialiMancanti()
            : base()
        { }
    }
}
