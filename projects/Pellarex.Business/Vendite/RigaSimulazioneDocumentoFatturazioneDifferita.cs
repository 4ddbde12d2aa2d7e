/*
 * Declares a distinct data contract type over RigaSimulazioneDocumento without adding any members.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumentoFatturazioneDifferita : RigaSimulazioneDocumento
    {
    }
}
