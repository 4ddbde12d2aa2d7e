/*
 * Carries a single StatoBonificiLiberi option as a serializable parameter entity, without change
 * notification.
 */
namespace Pellarex.Distinte;

[System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.example/entity")]
public class OpzioniConfermaBonificiParamEntity : Pellarex.EstroAF.GenericParamEntity
{
  [System.Runtime.Serialization.DataMember]
  public Pellarex.Enum.StatoBonificiLiberi StatoBonifici { get; set; }
}
