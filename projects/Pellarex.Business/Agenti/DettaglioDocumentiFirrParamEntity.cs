using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
  /// <summary>
  /// Parametri per il caricamento dei dati Firr
  /// </summary>
  public class DettaglioDocumentiFirrParamEntity : GenericParamEntity
  {
    /// <summary>
    /// Documento di selezione
    /// </summary>
    [DataMember]
    public int IdDocumento { get; set; }

    /// <summary>
    /// Riga id di selezione
    /// </summary>
    [DataMember]
    public int IdRiga { get; set; }
  }
}
