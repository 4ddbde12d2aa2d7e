/*
 * Plain parameter carrier for the picking list. It holds the document-row and detail-row temporary
 * tables and raises no change notifications.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class PickingListReportParamEntity : GenericParamEntity
    {
        [DataMember]
        public TempTable RigheDocumenti { get; set; }
        [DataMember]
        public TempTable RigheDettagli { get; set; }
    }
}
