using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entity della Esplosione Distinta Base per l'Acquisto
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = EntityHelper.NAMESPACE)]
    [KnownType(typeof(RigaDocumentoAcquistoResult))]
    public class EsplosioneDistintaBaseResultAcquisto : EsplosioneDistintaBaseResult
    {

        /// <summary>
        /// Lista delle righe documento in risposta
        /// </summary>
        public List<RigaDocumentoAcquistoResult> RigheDocumentoAcquistoResult
        {
            // Each read builds a new list, so adding to it does not change RigheDocumentoResult.
            // Cast throws if the source is null or holds a row of another type. The property has
            // no DataMember and is not serialized.
            get { return this.RigheDocumentoResult.Cast<RigaDocumentoAcquistoResult>().ToList(); }
        }

    }

}
