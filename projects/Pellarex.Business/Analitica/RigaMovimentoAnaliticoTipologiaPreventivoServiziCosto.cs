/*
 * Serializable preventive analytic movement row that extends its base with an overriding
 * identifier and an adjustment flag. Every effective change to either is wrapped in a changing and
 * a changed notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Analitica;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaMovimentoAnaliticoTipologiaPreventivoServiziCosto : RigaMovimentoAnaliticoPreventivo
    {

        private int mIdMovimentoAnalitico;
        
        /// <summary>
        /// The identifier override reads and writes the IdTipologia column, not one named like the
        /// property.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologia")]
        public override int IdMovimentoAnalitico
        {
            get { return mIdMovimentoAnalitico; }
            set
            {

                // No notification is raised when the incoming value equals the stored one.
                // Otherwise listeners receive the changing event while the old value is still
                // held, and the changed event once the new value is in place.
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
        /// Adjustment flag held in the Rettifica column; it also carries NoTemplate, which the
        /// identifier lacks.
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
