/*
 * Adds only a TipoRigaDocumento row type to the inherited warehouse fields; the Documenti row
 * declares the same column separately.
 */
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaArticoloImportatoScontrino : RigaArticoloImportatoMagazzino
    {
        [DataMember(), Column(Name = "TipoRiga")]
        public TipoRigaDocumento TipoRiga { get; set; }
    }
}
