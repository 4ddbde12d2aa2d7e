using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Entità che rappresenta il TestaOrdini con la quantità producibile
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaOrdiniProduzioneReadyToMade : TestaOrdiniProduzione
    {
        /// <summary>
        /// This is not checked against QuantitaDaProdurre, so a larger producible quantity is
        /// stored as given. As in the base class, replacing 2.0 with 2.00 raises no notification.
        /// </summary>
        private decimal mQuantitaProducibile;
        /// <summary>
        /// Ottiene o imposta la quantità producibile
        /// </summary>
        [DataMember(), Column(Name = "QtaProducibile")]
        public decimal QuantitaProducibile
        {
            get { return mQuantitaProducibile; }
            set
            {
                if (mQuantitaProducibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaProducibile");
                    mQuantitaProducibile = value;
                    this.RaiseNotifyPropertyChanged("QuantitaProducibile");
                }
            }
        }

        /// <summary>
        /// Inizializza una nuova istanza della classe TestaOrdiniProduzioneReadyToMade
        /// </summary>
        public TestaOrdiniProduzioneReadyToMade()
            : base()
        { }
    }
}
