/*
 * Maps an area table row onto a data-contract entity, with CodiceArea read from column CodArea,
 * and tags it EDICachable under the card item name Aree.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  [EDICachable(CardItemNames = new string[] { "Aree" })]
  public class Area : EntityDataInfoBase
  {
    [DataMember]
    [Column(Name = "CodArea")]
    public string CodiceArea { get; set; }
    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione { get; set; }
  }
}
