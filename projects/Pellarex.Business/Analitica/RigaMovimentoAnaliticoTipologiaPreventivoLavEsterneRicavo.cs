/*
 * Serializable preventive analytic movement row. It adds to its base class an overriding
 * identifier and an adjustment flag, and both raise change notifications.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Analitica;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo: RigaMovimentoAnaliticoPreventivo
    {

        private int mIdMovimentoAnalitico;
        
        /// <summary>
        /// Overrides the base identifier but maps it to the IdTipologia column rather than a column
        /// named after the property.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologia")]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {

                // Assigning the value already held returns without notifying anyone. Otherwise the
                // changing notice fires before the field is written and the changed notice after,
                // so listeners see the old value and then the new one.
                if (mIdMovimentoAnalitico != value)
                {

                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");

                    mIdMovimentoAnalitico = value;

                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");

                }
            }
        }

        private bool mRigaRettifica;

        /// <summary>
        /// Adjustment flag stored in the Rettifica column. Unlike the identifier, it also carries
        /// NoTemplate.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "Rettifica")]
        public bool RigaRettifica
        {
            get { return mRigaRettifica; }
            set
            {

                if (mRigaRettifica != value)
                {

                    RaiseNotifyPropertyChanging("RigaRettifica");

                    mRigaRettifica = value;

                    RaiseNotifyPropertyChanged("RigaRettifica");

                }
            }
        }

    }
}
