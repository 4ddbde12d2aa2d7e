using System.Runtime.Serialization;
using Pellarex.Vendite;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// Simulation row of the subcontractor material withdrawal: one line of a delivery note to
    /// generate, with the packaging figures (those of the order invoicing row it extends) the
    /// automatic packing totals add up.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneDocumentoPrelievoMaterialiTerzista : RigaSimulazioneDocumentoFatturazioneOrdini
    {
    }
}
