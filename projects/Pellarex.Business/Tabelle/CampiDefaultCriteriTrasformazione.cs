/*
 * Exposes the field rows of a transformation criterion, with table name, field name, description
 * and an IsDefault flag, tagged EDICachable under CriteriTrasformazione. Every setter is
 * protected, so code outside the class hierarchy can read these values but cannot assign them.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  [EDICachable(CardItemNames = new string[] { "CriteriTrasformazione" })]
  public class CampiDefaultCriteriTrasformazione : EntityDataInfoBase
  {
    [DataMember]
    [Column(Name = "IdTrasformazione")]
    public int IdTrasformazione { get; protected set; }
    [DataMember]
    [Column(Name = "NomeTabella")]
    public string NomeTabella { get; protected set; }
    [DataMember]
    [Column(Name = "NomeCampo")]
    public string NomeCampo { get; protected set; }
    [DataMember]
    [Column(Name = "DescrizioneCampo")]
    public string DescrizioneCampo { get; protected set; }
    [DataMember]
    [Column(Name = "IsDefault")]
    public bool IsDefault { get; protected set; }
  }
}
