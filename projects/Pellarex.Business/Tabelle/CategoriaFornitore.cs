/*
 * Holds a supplier category under card item CategorieFornitori, with the same shape as the
 * customer category: a code, a description, default analytic accounts and two transport-charge
 * enums. Only the code and the description can be set publicly.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  [EDICachable(CardItemNames = new string[] { "CategorieFornitori" })]
  public class CategoriaFornitore : EntityDataInfoBase
  {
    // The property Categoria maps to the column CodCatFornitore. Keep the property name and
    // the column attribute in step when changing either.
    [DataMember]
    [Column(Name = "CodCatFornitore")]
    public string Categoria { get; set; }
    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione { get; set; }
    // From here to the end of the class, the setters are protected, so code outside the class
    // hierarchy can read these defaults but cannot change them.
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
