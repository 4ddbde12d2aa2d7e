/*
 * Preventive analytic movement row exposed as a data contract. It adds an identifier and an
 * adjustment flag to its base class, and each property reports edits through the base change
 * notifications.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Analitica;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto : RigaMovimentoAnaliticoPreventivo
    {

        private int mIdMovimentoAnalitico;
        
        /// <summary>
        /// The overridden identifier is persisted under the IdTipologia column, not under its own
        /// property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologia")]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {

                // The equality guard suppresses both notifications for a repeated value. For a new
                // value, the changing event precedes the assignment and the changed event follows
                // it.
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
        /// Boolean mapped to the Rettifica column and marked NoTemplate, which the identifier is
        /// not.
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
