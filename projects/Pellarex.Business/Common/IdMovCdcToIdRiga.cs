/*
 * Maps the integer identifier stored in column LinkMovimentoANACdc to a row identifier, as a
 * serializable, updatable entity.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using TipoDB = Pellarex.Enum;

namespace Pellarex.Common
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class IdMovCdcToIdRiga : AbstractUpdatableEntity
  {
    [DataMember]
    [Column(Name = "LinkMovimentoANACdc")]
    public int IdMovCdc { get; set; }

    [DataMember]
    [Column(Name = "IdRiga")]
    public int IdRiga { get; set; }
  }
}
