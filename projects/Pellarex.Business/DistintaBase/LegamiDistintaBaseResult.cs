using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Components and work phases are paged separately, and each AbstractPagedData keeps its own
    /// paging.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class LegamiDistintaBaseResult : EntityDataInfoBase
    {
        /// <summary>
        /// Lista legami da distinta base
        /// </summary>
        [DataMember]
        public AbstractPagedData LegamiDistintaBase { get; set; }

        /// <summary>
        /// Lista fasi di lavorazione
        /// </summary>
        [DataMember]
        public AbstractPagedData FasiDistintaBase { get; set; }
    }
}
