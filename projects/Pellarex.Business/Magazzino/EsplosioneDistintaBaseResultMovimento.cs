/*
 * Movement-specific variant of EsplosioneDistintaBaseResult that exposes the inherited
 * RigheDocumentoResult rows typed as RigaMovimentoResult.
 */
using Pellarex.Common;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    [KnownType(typeof(Pellarex.Common.RigaMovimentoResult))]
    public class EsplosioneDistintaBaseResultMovimento : EsplosioneDistintaBaseResult
    {
        /// <summary>
        /// A new list is built on every read, so adding to it leaves RigheDocumentoResult
        /// unchanged; Cast throws if any row is not a RigaMovimentoResult or if
        /// RigheDocumentoResult is null. With no DataMember attribute, this property is left out of
        /// the data contract.
        /// </summary>
        public List<Pellarex.Common.RigaMovimentoResult> RigheMovimentoResult =>
            RigheDocumentoResult.Cast<Common.RigaMovimentoResult>().ToList();
    }
}
