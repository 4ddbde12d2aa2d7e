/*
 * Holds four serializable values on an AbstractModalEntity: a short day count, a bool, a short
 * payment-type value and its description string. Each setter raises the changing notice, stores,
 * then raises the changed notice, and skips all three when the value is unchanged. Unlike the
 * report entities, none of these properties carries a MapInputProperty attribute.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RicalcolaRateEntity : AbstractModalEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Both short fields are limited to -32768 through 32767, and both start at 0.
        /// </summary>
        private short mGiorni;
        /// <summary>
        /// False until assigned.
        /// </summary>
        private bool mFineMese;
        private short mTipologiaPagamento;
        /// <summary>
        /// Null until assigned. The setter does not link it to mTipologiaPagamento, so the two can
        /// be set independently and can disagree.
        /// </summary>
        private string mDescrizioneTipologiaPagamento;
        #endregion

        #region "Proprietà"
        [DataMember]
        public short Giorni
        {
            get
            {
                return mGiorni;
            }

            set
            {
                // Setting 30 when 30 is held raises nothing. Setting 30 from 0 raises Changing,
                // stores, then raises Changed.
                if (mGiorni != value)
                {
                    RaiseNotifyPropertyChanging("Giorni");
                    mGiorni = value;
                    RaiseNotifyPropertyChanged("Giorni");
                }
            }
        }

        [DataMember]
        public bool FineMese
        {
            get
            {
                return mFineMese;
            }

            set
            {
                if (mFineMese != value)
                {
                    RaiseNotifyPropertyChanging("FineMese");
                    mFineMese = value;
                    RaiseNotifyPropertyChanged("FineMese");
                }
            }
        }

        [DataMember]
        public short TipologiaPagamento
        {
            get
            {
                return mTipologiaPagamento;
            }

            set
            {
                // Only the number is stored here. DescrizioneTipologiaPagamento is not updated by
                // this setter.
                if (mTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }

        [DataMember]
        public string DescrizioneTipologiaPagamento
        {
            get
            {
                return mDescrizioneTipologiaPagamento;
            }

            set
            {
                if (mDescrizioneTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipologiaPagamento");
                    mDescrizioneTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipologiaPagamento");
                }
            }
        }
        #endregion
    }
}
