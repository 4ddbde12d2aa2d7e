using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity di passaggio per visualizzare il Budget di Centri di Costo
    /// Corrisponde al FormBudgetCdc dell'applicazione funzionale WinForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BudgetCdcParamEntity : GenericParamEntity
    {
        /// <summary>
        /// These are public fields rather than properties. All three are serialized, and none
        /// raises notifications.
        /// </summary>
        [DataMember]
        public string CodBudget;

        [DataMember]
        public List<RigaBudgetCdcTree> RigheTreeBudget;

        /// <summary>
        /// Kept apart from RigheTreeBudget so that removed rows travel alongside the remaining
        /// ones.
        /// </summary>
        [DataMember]
        public List<RigaBudgetCdcTree> RigheTreeBudgetEliminate;
    }
}
