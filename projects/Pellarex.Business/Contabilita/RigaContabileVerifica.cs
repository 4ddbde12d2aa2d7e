/*
 * Row of the temporary table of accounting lines to verify, mapping each column onto a
 * serializable property with no logic of its own. Its ImportoDareVB and ImportoAvereVB, together
 * with the inherited IsSelected state, feed GestioneScrittureVerificateEntity.ImpostaTotali.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class RigaContabileVerifica : AbstractTempTableItem
  {
    #region Proprieta'

    [DataMember]
    [Column(Name = "IdPrimaNota")]
    public int IdPrimaNota { get; set; }
    
    [DataMember]
    [Column(Name = "IdRiga")]
    public int IdRiga { get; set; }

    /// <summary>
    /// Reads the TipoRegIva column, so the property name and the column name differ.
    /// </summary>
    [DataMember]
    [Column(Name = "TipoRegIva")]
    public TipoRegistro TipoRegistro { get; set; }

    [DataMember]
    [Column(Name = "DataCompetenza")]
    public DateTime DataCompetenza { get; set; }

    [DataMember]
    [Column(Name = "DataRegistrazione")]
    public DateTime DataRegistrazione { get; set; }

    /// <summary>
    /// Added to or subtracted from TotaleDareVB by ImpostaTotali depending on the row's selection;
    /// ImportoAvereVB is handled the same way for TotaleAvereVB.
    /// </summary>
    [DataMember]
    [Column(Name = "ImportoDareVB")]
    public decimal ImportoDareVB { get; set; }

    [DataMember]
    [Column(Name = "ImportoAvereVB")]
    public decimal ImportoAvereVB { get; set; }

    [DataMember]
    [Column(Name = "DataDocumento")]
    public DateTime DataDocumento { get; set; }

    [DataMember]
    [Column(Name = "NumeroDocumento")]
    public string NumeroDocumento { get; set; }

    [DataMember]
    [Column(Name = "Commento")]
    public string Commento { get; set; }

    [DataMember]
    [Column(Name = "CodDivisa")]
    public string CodDivisa { get; set; }

    [DataMember]
    [Column(Name = "CodCausale")]
    public string CodCausale { get; set; }

    [DataMember]
    [Column(Name = "Partita")]
    public string Partita { get; set; }

    [DataMember]
    [Column(Name = "Riferimento")]
    public string Riferimento { get; set; }

    /// <summary>
    /// Auto-properties: editing a row's fields raises no change notifications, unlike
    /// RigaRiferimentiXML.
    /// </summary>
    [DataMember]
    [Column(Name = "Verificata")]
    public bool Verificata { get; set; }

    [DataMember]
    [Column(Name = "IdScrittura")]
    public int IdScrittura { get; set; }

    [DataMember]
    [Column(Name = "ValoreAssoluto")]
    public decimal ValoreAssoluto { get; set; }

    [DataMember]
    [Column(Name = "Protocollo")]
    public int Protocollo { get; set; }


    #endregion
  }
}
