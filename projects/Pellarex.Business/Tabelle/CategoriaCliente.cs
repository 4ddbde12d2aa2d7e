/*
 * Holds a customer category under card item CategorieClienti, with its default analytic accounts
 * and two enum settings for transport charges.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  [EDICachable(CardItemNames = new string[] { "CategorieClienti" })]
  public class CategoriaCliente : EntityDataInfoBase
  {
    // The property name Categoria differs from its column CodCatCliente, so renaming either one
    // needs the Column attribute kept in step.
    [DataMember]
    [Column(Name = "CodCatCliente")]
    public string Categoria { get; set; }
    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione { get; set; }
    // Only Categoria and Descrizione have public setters. This field and the three after it use
    // protected setters and can only be assigned from within the class hierarchy.
    [DataMember]
    [Column(Name = "ContoAnaCdcDefault")]
    public string ContoAnaCdcDefault { get; protected set; }
    [DataMember]
    [Column(Name = "ContoAnaComDefault")]
    public string ContoAnaComDefault { get; protected set; }
    [DataMember]
    [Column(Name = "AddebitaSpeseTrasporto")]
    public AddebitaSpeseTrasporto AddebitaSpeseTrasporto { get; protected set; }
    [DataMember]
    [Column(Name = "UsaScaglioniCostoTrasporto")]
    public UsaScaglioniCostoTrasporto UsaScaglioniCostoTrasporto { get; protected set; }

  }
}
