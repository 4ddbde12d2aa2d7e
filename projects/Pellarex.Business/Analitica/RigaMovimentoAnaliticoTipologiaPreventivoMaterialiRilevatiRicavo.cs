/*
 * Data-contract entity for a preventive analytic movement row. On top of its base class it carries
 * an identifier and an adjustment flag, each with change notification around its setter.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Analitica;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo : RigaMovimentoAnaliticoPreventivo
    {

        private int mIdMovimentoAnalitico;
        
        /// <summary>
        /// This override binds the identifier to the IdTipologia column instead of a column
        /// matching the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologia")]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {

                // Setting an equal value is a no-op with no events. A different value is announced
                // as changing, stored, and then announced as changed, in that order.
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
        /// Adjustment flag persisted in the Rettifica column; it is tagged NoTemplate, which the
        /// identifier is not.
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
