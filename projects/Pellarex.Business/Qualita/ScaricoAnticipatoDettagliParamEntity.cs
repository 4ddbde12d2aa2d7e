/*
 * Passes a whole RapportoCollaudoEntity, with nothing else beyond the GenericParamEntity base, as
 * a serializable data-contract parameter.
 */
#define Debug




using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScaricoAnticipatoDettagliParamEntity : GenericParamEntity
    {
        [DataMember()]
        public RapportoCollaudoEntity RapportoCollaudoEntity { get; set; }
    }



}
