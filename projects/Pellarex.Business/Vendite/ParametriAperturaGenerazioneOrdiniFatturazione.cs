/*
 * A serializable bag of seven values: a registry id, a registration date, contract number,
 * property, type and class strings, and an EDI property object. It has no logic or validation.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Vendite
{
  [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
  public class ParametriAperturaGenerazioneOrdiniFatturazione
  {
    [DataMemberAttribute]
    public Int32 IdAnagrafica { get; set; }

    [DataMemberAttribute]
    public DateTime DataRegistrazione { get; set; }
    
    [DataMemberAttribute]
    public String NumeroContratto { get; set; }

    [DataMemberAttribute]
    public String ProprietaContratto { get; set; }

    [DataMemberAttribute]
    public ProprietaDocumentoVendita ProprietaEDI { get; set; }

    [DataMemberAttribute]
    public String TipologiaContratto { get; set; }

    [DataMemberAttribute]
    public String ClasseContratto { get; set; }
  }
}
