/*
 * For each result, picks the rows to explode whose IdRiga equals that result's IdRiga and indexes
 * them by IdRiga.
 */
using Pellarex.DistintaBase;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Acquisti
{
    public class EsplosioneDistintaBaseEntityDataInfoAcquisto : EsplosioneDistintaBaseEntityDataInfo
    {
        public Dictionary<int, RigaDaEsplodereResult> GetRighePerIdRigaOriginale()
        {
            var righe = this.Result.SelectMany(v => v.RigaDaEsplodereResult.Where(r => r.IdRiga == v.IdRiga)).ToList();
            // ToDictionary throws ArgumentException if two picked rows share an IdRiga.
            return new Dictionary<int, RigaDaEsplodereResult>(righe.ToDictionary(r => r.IdRiga, r => r));
        }
    }
}
