/*
 * Carries one module identifier as a serializable data-contract parameter, on top of what the
 * GenericParamEntity base already holds.
 */
#define  Debug



using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfermaModuloParamEntity : GenericParamEntity
    {
        [DataMember()]
        public int IdModulo { get; set; }
    }
}
