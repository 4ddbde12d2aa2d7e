/*
 * Provides a concrete ParametriMatricole that adds no members to its abstract base. It is tagged
 * by EDICachable with the card item name ParametriMatricole.
 */
namespace Pellarex.Common
{
  using System.CodeDom.Compiler;
  using System.Data.Linq;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;
  using Pellarex.Enum;
  using Pellarex.EstroAF;

  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  [EDICachable(CardItemNames = new string[] { "ParametriMatricole" })]
  public class ParametriMatricole : ParametriLottiMatricoleBase 
  {
    public ParametriMatricole() { }
  }
}
