/*
 * Carries the ids of a document, its class, a file and IDBound, together with an operation state
 * and a client file path. All six are plain auto-properties with no change notifications or
 * validation.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Rappresenta un'operazione su un documento
    /// </summary>
    [DataContract()]
    public class DMSOperationTicket : AbstractParamEntity
    {
        [DataMember]
        public int IDDoc { get; set; }

        [DataMember]
        public int IDClass { get; set; }

        [DataMember]
        public int IDFile { get; set; }

        [DataMember]
        public int IDBound { get; set; }

        [DataMember]
        public DMSOperationState OperationState { get; set; }

        [DataMember]
        public string ClientFilePath { get; set; }
    }
}
