/*
 * Preventive analytic movement row serialized as a data contract. It adds an identifier override
 * and an adjustment flag to its base class, and each setter notifies listeners only on a real
 * change.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Analitica;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoTipologiaPreventivoServiziRicavo : RigaMovimentoAnaliticoPreventivo
    {

        private int mIdMovimentoAnalitico;
        
        /// <summary>
        /// Although named as a movement identifier, this override is mapped to the IdTipologia
        /// column.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologia")]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {

                // A repeated value skips both events. A changed value raises changing first, then
                // updates the field, then raises changed, so subscribers can observe the value
                // before and after the update.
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
        /// Flag stored in the Rettifica column and, unlike the identifier, marked NoTemplate.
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
