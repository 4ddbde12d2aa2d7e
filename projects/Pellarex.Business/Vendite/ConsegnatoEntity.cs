/*
 * Selects delivered goods on the customer side. It points the inherited delivered/received logic
 * at the ATTDocTeste, ATTDocRighe and ATTDocCoda tables and at STDAnagraficheClienti, and adds an
 * agent filter on the header.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ConsegnatoEntity : ConsegnatoRicevutoEntity
    {
        #region Member Variables
        private int mAgente;
        #endregion

        #region Constructor
        public ConsegnatoEntity()
        {
        }
        #endregion

        #region Public Properties
        public override string TabellaTeste
        {
            get { return "ATTDocTeste"; }
        }
        public override string TabellaRighe
        {
            get { return "ATTDocRighe"; }
        }
        public override string TabellaCoda
        {
            get { return "ATTDocCoda"; }
        }
        public override string TabellaAnagrafiche
        {
            get { return "STDAnagraficheClienti"; }
        }
        /// <summary>
        /// The agent id becomes an equality filter on the header column IdAgente. Because it is
        /// marked IgnoreIfDefault, the default 0 is skipped rather than filtering for agent 0. The
        /// setter raises notifications only when the value differs.
        /// </summary>
        [DataMember]
        [DataParameter(TableName = "TESTA", FieldName = "IdAgente", Name = "IdAgente", Group = "RecordSelections", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public int Agente
        {
            get { return mAgente; }
            set
            {
                if (mAgente != value)
                {
                    RaiseNotifyPropertyChanging("Agente");
                    mAgente = value;
                    RaiseNotifyPropertyChanged("Agente");
                }
            }
        }
        #endregion
    }
}
