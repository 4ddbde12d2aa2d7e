/*
 * Returns the outcome of a cost-centre budget entry as two serialized lists, tree rows and body
 * rows, both null until assigned.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class InserimentoBudgetCdcResult : ResultEntity
    {
        [DataMember]
        public ObservableList<RigaBudgetCdcTree> RigheTree { get; set; }

        [DataMember]
        public ObservableList<RigaBudgetCdc> RigheBody { get; set; }
    }
}
