/*
 * Wraps one Cambio, exposed as CambioEDI, as a serializable parameter entity on
 * GenericParamEntity.
 */
using System.Runtime.Serialization;

namespace Pellarex.Scadenziario
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
   public class ChiusuraAutomaticaParamEntity : Pellarex.EstroAF.GenericParamEntity
    {
       [DataMember]
       public Pellarex.Common.Cambio CambioEDI { get; set; }
    }
}
