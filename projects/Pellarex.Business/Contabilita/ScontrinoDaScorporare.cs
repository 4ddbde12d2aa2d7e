/*
 * Row of a temporary table that pairs a document with a receipt document. The receipt's id, number
 * and registration date come from the *Scontr columns, and its IVA sezionale and prima nota id are
 * carried alongside. The properties are plain auto-properties with no change notifications.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class ScontrinoDaScorporare : AbstractTempTableItem
  {
    #region Proprieta'

    [DataMember]
    [Column(Name = "IdDoc")]
    public int IdDoc { get; set; }

    [DataMember]
    [Column(Name = "NumeroDocumento")]
    public string NumeroDocumento { get; set; }

    [DataMember]
    [Column(Name = "DataRegistrazione")]
    public DateTime DataRegistrazione { get; set; }

    [DataMember]
    [Column(Name = "RagioneSociale")]
    public string RagioneSociale { get; set; }

    /// <summary>
    /// The Scontrino properties read columns whose names end in Scontr, so the property and column
    /// names differ.
    /// </summary>
    [DataMember]
    [Column(Name = "IdDocScontr")]
    public int IdDocScontrino { get; set; }

    [DataMember]
    [Column(Name = "NumeroDocumentoScontr")]
    public string NumeroDocumentoScontrino { get; set; }

    [DataMember]
    [Column(Name = "DataRegistrazioneScontr")]
    public DateTime DataRegistrazioneScontrino { get; set; }

    /// <summary>
    /// Reads TotDocumentoVB; the property name Totale does not match the column.
    /// </summary>
    [DataMember]
    [Column(Name = "TotDocumentoVB")]
    public decimal Totale { get; set; }

    [DataMember]
    [Column(Name = "IdPrimaNota")]
    public int IdPrimaNota { get; set; }

    [DataMember]
    [Column(Name = "SezionaleIva")]
    public string SezionaleIva { get; set; }

    #endregion
  }
}
