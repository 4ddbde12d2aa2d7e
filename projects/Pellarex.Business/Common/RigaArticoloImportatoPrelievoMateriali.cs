/*
 * Adds AnnoDocumento and a NumeroDocumento limited to 20 characters to every field inherited from
 * RigaArticoloImportatoMagazzino.
 */
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaArticoloImportatoPrelievoMateriali : RigaArticoloImportatoMagazzino 
    {
       [DataMember(), Column(Name = "AnnoDocumento")]
       public int AnnoDocumento { get;  set; }

       [DataMember(), Column(Name = "NumeroDocumento")]
       [StringLen(20)]
        public string NumeroDocumento { get; set; }
    }
}
