/*
 * A serializable result wrapping one DatiFiscalitaAgevolata, built on ResultEntity rather than
 * EntityDataInfoBase.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FiscalitaAgevolataResult : ResultEntity
    {
        [DataMember]
        public DatiFiscalitaAgevolata FiscalitaAgevolata { get; set; }

        public FiscalitaAgevolataResult()
        {
            // Created up front so a freshly built result already has an object to fill in.
            FiscalitaAgevolata = new DatiFiscalitaAgevolata();
        }
    }
}
