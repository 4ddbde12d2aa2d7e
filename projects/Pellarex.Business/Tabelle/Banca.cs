/*
 * Carries a bank record over the data contract, tagged EDICachable under card item Banche. Every
 * property maps to a column of the same name: IdAbiCab is the integer key, and CodAbi, CodCab and
 * the address fields are strings.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  [EDICachable(CardItemNames = new string[] { "Banche" })]
  public class Banca : EntityDataInfoBase
  {
    [DataMember]
    [Column(Name = "IdAbiCab")]
    public int IdAbiCab { get; set; }
    [DataMember]
    [Column(Name = "CodAbi")]
    public string CodAbi { get; set; }
    [DataMember]
    [Column(Name = "CodCab")]
    public string CodCab { get; set; }
    [DataMember]
    [Column(Name = "Indirizzo")]
    public string Indirizzo { get; set; }
    [DataMember]
    [Column(Name = "Citta")]
    public string Citta { get; set; }
    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione { get; set; }
  }
}
