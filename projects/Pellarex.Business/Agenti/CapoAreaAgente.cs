using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
  /// <summary>
  /// Nodi di struttura provvigioni capoarea
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class CapoAreaAgente : EntityDataInfoBase
  {
    /// <summary>
    /// capoarea
    /// </summary>
    [DataMember]
    [Column(Name="IdCapoArea")]
    public int CapoArea { get; set; }

    /// <summary>
    /// Percentuale provvigione del capoarea
    /// </summary>
    [DataMember]
    [Column(Name="PercProvvCapoArea")]
    public decimal PercentualeCapoArea { get; set; }
  }
}
