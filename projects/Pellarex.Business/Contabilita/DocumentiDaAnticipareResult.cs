/*
 * Wraps a list of RigaDocumentiDaAnticipare rows as a result. The constructor stores the given
 * list reference directly, so the caller and the result share one list, and a null argument stays
 * null.
 */
namespace Pellarex.Contabilita
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DocumentiDaAnticipareResult : ResultEntity
    {
        #region Ctor

        public DocumentiDaAnticipareResult(List<RigaDocumentiDaAnticipare> righe) : base()
        {
            RigheDocumenti = righe;
        }

        #endregion Ctor

        #region Properties

        [DataMember]
        public List<RigaDocumentiDaAnticipare> RigheDocumenti { get; set; }

        #endregion Properties
    }
}
