using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Contenitore risultato esplosione.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class EsplosioneDistintaBaseResultDistintaBase : EsplosioneDistintaBaseResult
    {
        /// <summary>
        /// Proprietà relativa alla lista di righe legami.
        /// </summary>
        [DataMember]
        public List<RigaEsplosioneLegamiDistintaBaseEntity> RigheEsplosioneLegamiDistintaBaseResult { get; set; }

        /// <summary>
        /// Proprietà relativa alla lista di righe fasi di lavorazione
        /// </summary>
        [DataMember]
        public List<RigaEsplosioneFasiDistintaBaseEntity> RigheEsplosioneFasiDistintaBaseResult { get; set; }

        /// <summary>
        /// Imposta righe legami distintabase result.
        /// </summary>
        public virtual void SetRigheLegamiDistintaBaseResult(List<RigaEsplosioneLegamiDistintaBaseEntity> righeLegami)
        {
            // The list is stored by reference, not copied, so later changes made by the caller
            // show in the result. Null is accepted.
            this.RigheEsplosioneLegamiDistintaBaseResult = righeLegami;
        }

        /// <summary>
        /// Imposta righe fasi distintabase result.
        /// </summary>
        public virtual void SetRigheFasiDistintaBaseResult(List<RigaEsplosioneFasiDistintaBaseEntity> righeFasi)
        {
            // This setter is virtual like its twin, so a subclass can intercept either list. The
            // two lists are set independently and need not match in length.
            this.RigheEsplosioneFasiDistintaBaseResult = righeFasi;
        }

    }
}
