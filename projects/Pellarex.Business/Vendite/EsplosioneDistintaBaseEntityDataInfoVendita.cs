/*
 * Exposes the base result rows typed as RigaDocumentoVenditaResult. The getter casts into a new
 * list on each read, throwing InvalidCastException for any other row type, and the setter discards
 * what it is given.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [KnownType(typeof(RigaDocumentoVenditaResult))]
    public class EsplosioneDistintaBaseEntityDataInfoVendita : EsplosioneDistintaBaseEntityDataInfo
    {
        [DataMember]
        public List<RigaDocumentoVenditaResult> RigheDocumentoResult
        {
            get { return base.RigheDocumentoResult.Cast<RigaDocumentoVenditaResult>().ToList(); }
            set { }
        }
    }
}
