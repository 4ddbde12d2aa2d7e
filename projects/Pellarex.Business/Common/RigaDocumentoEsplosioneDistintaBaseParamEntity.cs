/*
 * Carries the input for exploding a bill of materials into a document row: whether the row is new,
 * plus the parameter entity for the finished-product result.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class RigaDocumentoEsplosioneDistintaBaseParamEntity : Pellarex.EstroAF.GenericParamEntity
  {
    [DataMember]
    public Boolean RigaNuova
    {
      get;
      set;
    }

    [DataMember]
    public RigaDocumentoBaseParamEntity ParametriResultProdottoFinito { get; set; }
  }
}
