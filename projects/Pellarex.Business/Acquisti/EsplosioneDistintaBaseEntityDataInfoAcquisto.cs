/*
 * Exposes the rows held by Common.EsplosioneDistintaBaseEntityDataInfo as a list typed as
 * Acquisti.RigaDocumentoAcquistoResult, the type the KnownType attribute registers for the data
 * contract.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    [KnownType(typeof(Acquisti.RigaDocumentoAcquistoResult))]
    public class EsplosioneDistintaBaseEntityDataInfoAcquisto : Common.EsplosioneDistintaBaseEntityDataInfo
    {
        [DataMember]
        public System.Collections.Generic.List<Acquisti.RigaDocumentoAcquistoResult> RigheDocumentoResult
        {
            // Each read builds a new list, so edits to the returned list do not reach the base
            // rows, and any base row of another type makes Cast throw InvalidCastException.
            get { return base.RigheDocumentoResult.Cast<Acquisti.RigaDocumentoAcquistoResult>().ToList(); }
            set { }
        }
    }
}
