using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity che rappresenta la card Righe Tipologia Preventivo Manodopera Esterna
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public sealed class RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna : RigaMovimentoAnaliticoPreventivo
    {
        #region Variabili

        /// <summary>
        /// conservet il valore della proprietà <seealso cref="IdMovimentoAnalitico"/>
        /// </summary>
        private int mIdMovimentoAnalitico;

        /// <summary>
        /// conservet il valore della proprietà <seealso cref="RigaRettifica"/>
        /// </summary>
        private bool mRigaRettifica;

        #endregion

        #region Proprietà

        /// <summary>
        /// Proprietà Getter, Setter, ed Elements associata alla colonna IdTipologia
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologia")]
        public override int IdMovimentoAnalitico
        {
            // Overrides the base id and maps it to column IdTipologia, the same column name the
            // parent type uses for its key.
            get { return mIdMovimentoAnalitico; }
            set
            {
                // Equal values return early, so assigning the current id raises no change
                // notification.
                if (mIdMovimentoAnalitico != value)
                {
                    // Changing is raised before the field is written and Changed after, so
                    // listeners see the old value first.
                    RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
                    this.mIdMovimentoAnalitico = value;
                    RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
                }
            }
        }

        /// <summary>
        /// Proprietà Getter, Setter, ed Elements associata alla colonna RigaRettifica
        /// </summary>
        [DataMember]
        [NoTemplate()]
        [Column(Name = "Rettifica")]
        public bool RigaRettifica
        {
            // Maps to column Rettifica, not to a column named after the property; false until set.
            get { return mRigaRettifica; }
            set
            {
                if (mRigaRettifica != value)
                {
                    RaiseNotifyPropertyChanging("RigaRettifica");
                    this.mRigaRettifica = value;
                    RaiseNotifyPropertyChanged("RigaRettifica");
                }
            }
        }
        #endregion
    }
}
