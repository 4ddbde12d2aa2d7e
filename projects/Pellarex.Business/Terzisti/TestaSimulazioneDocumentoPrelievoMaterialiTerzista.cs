using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Terzisti
{
  /// <summary>
  /// Simulation header of the subcontractor material withdrawal: one delivery note to generate,
  /// with the columns of TestaSimulazioneDocumento.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class TestaSimulazioneDocumentoPrelievoMaterialiTerzista : TestaSimulazioneDocumento
  {
  }
}
