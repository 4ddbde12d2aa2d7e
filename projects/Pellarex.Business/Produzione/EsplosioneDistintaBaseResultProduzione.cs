/*
 * Views the inherited phase and document rows as production row types, and registers the link row
 * type for serialization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaDocumentoOrdineProduzioneLegamiResult))]
    public class EsplosioneDistintaBaseResultProduzione : EsplosioneDistintaBaseResult
    {
        /// <summary>
        /// Builds a new list on every read, so edits to it are lost, and any element of another
        /// type throws InvalidCastException.
        /// </summary>
        public List<RigaFaseDistintaBaseResult> RigheFasiProduzioneResult { get { return RigheFasiDocumentoResult.Cast<RigaFaseDistintaBaseResult>().ToList(); } }

        public List<RigaDocumentoOrdineProduzioneLegamiResult> RigheLegamiProduzioneResult { get { return RigheDocumentoResult.Cast<RigaDocumentoOrdineProduzioneLegamiResult>().ToList(); } }
    }

    
}
