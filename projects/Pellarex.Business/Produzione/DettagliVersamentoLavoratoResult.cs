/*
 * Serializable result type in the entity contract namespace, adding nothing to its base class.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettagliVersamentoLavoratoResult : RigaDocumentoMorphingResult
    {
    }

}
