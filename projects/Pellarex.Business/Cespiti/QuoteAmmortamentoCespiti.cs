/*
 * Holds one amortisation record for an asset as two child entities, a
 * QuoteAmmortamentoCivilistiche and a QuoteAmmortamentoFiscali, plus two values of its own that
 * raise change notifications. All four properties are DataMember members, so the child objects
 * serialize together with this one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class QuoteAmmortamentoCespiti : AbstractUpdatableEntity,
        ICloneable
    {
        private bool mAmmortamentoDefinitivo;
        private decimal mCostoStorico;

        public QuoteAmmortamentoCespiti()
            : base()
        {
            QuoteCivilistiche = new QuoteAmmortamentoCivilistiche();
            QuoteFiscali = new QuoteAmmortamentoFiscali();
            // Only the parameterless constructor assigns this Esercizio. The two-argument
            // constructor keeps whatever the passed fiscal object already holds.
            QuoteFiscali.Esercizio = 2013;
        }

        public QuoteAmmortamentoCespiti(
            QuoteAmmortamentoCivilistiche quoteCivilistiche,
            QuoteAmmortamentoFiscali quoteFiscali)
        {
            // Neither argument is checked, so a null is stored as given, and later member access
            // through QuoteCivilistiche or QuoteFiscali then throws.
            QuoteCivilistiche = quoteCivilistiche;
            QuoteFiscali = quoteFiscali;
        }
        
        [DataMember]
        public bool AmmortamentoDefinitivo
        {
            get
            {
                return mAmmortamentoDefinitivo;
            }

            set
            {
                // An equal value returns early, so reassigning the current value raises neither
                // event.
                if (mAmmortamentoDefinitivo != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoDefinitivo");
                    mAmmortamentoDefinitivo = value;
                    RaiseNotifyPropertyChanged("AmmortamentoDefinitivo");
                }
            }
        }

        [DataMember]
        public decimal CostoStorico
        {
            get
            {
                return mCostoStorico;
            }

            set
            {
                if (mCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }

        /// <summary>
        /// These are auto-properties, so replacing either child raises no change notification,
        /// unlike the two properties above.
        /// </summary>
        [DataMember]
        public QuoteAmmortamentoCivilistiche QuoteCivilistiche { get; set; }

        [DataMember]
        public QuoteAmmortamentoFiscali QuoteFiscali { get; set; }

        public object Clone()
        {
            // Because dest comes from the parameterless constructor, it starts with fresh child
            // objects and the 2013 Esercizio. Whatever EntityMapper.Copy transfers then overwrites
            // those starting values.
            QuoteAmmortamentoCespiti dest = new QuoteAmmortamentoCespiti();

            EntityMapper.Copy(this, dest);

            return dest;
        }
    }
}
