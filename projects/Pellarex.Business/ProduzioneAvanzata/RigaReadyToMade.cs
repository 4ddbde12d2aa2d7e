/*
 * Extends RigaMateriali with two decimal quantities, an available and a producible amount, each
 * bound to its own column and serialized under its property name.
 */
using Pellarex.EstroAF;

namespace Pellarex.ProduzioneAvanzata
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaReadyToMade : RigaMateriali
    {
        #region MEMBERS

        /// <summary>
        /// The two quantities are stored independently; QuantitaProducibile is not derived from
        /// QuantitaDisponibile here, so a caller setting 3 available and 5 producible gets both
        /// stored.
        /// </summary>
        private decimal mQuantitaDisponibile;
        private decimal mQuantitaProducibile;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Proprietà QuantitaDisponibile
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "QtaDisponibile")]
        public decimal QuantitaDisponibile
        {
            get { return mQuantitaDisponibile; }
            set
            {
                // decimal != ignores scale, so replacing 2.0 with 2.00 raises no notification.
                if (mQuantitaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDisponibile");
                    mQuantitaDisponibile = value;
                    RaiseNotifyPropertyChanged("QuantitaDisponibile");
                }
            }
        }

        /// <summary>
        /// Proprietà QuantitaProducibile
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "QtaProducibile")]
        public decimal QuantitaProducibile
        {
            get { return mQuantitaProducibile; }
            set
            {
                if (mQuantitaProducibile != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaProducibile");
                    mQuantitaProducibile = value;
                    RaiseNotifyPropertyChanged("QuantitaProducibile");
                }
            }
        }

        #endregion
    }
}
