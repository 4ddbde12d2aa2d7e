/*
 * Holds company timesheet settings, mapping each property to a column by its Column attribute and
 * exposing it through the data contract. Every setter is protected, so callers can only read these
 * values; they are filled by this class, derived classes or the serializer, since
 * DataContractSerializer also assigns non-public members marked DataMember.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
  /// <summary>
  /// The contract namespace is part of the serialized element names, so changing it breaks exchange
  /// with peers still using the current one.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ParametriAziendaTimesheet : ParametriAzienda
  {
    public ParametriAziendaTimesheet() : base() { }

    #region Data Member

    [DataMember]
    [Column(Name = "GiornoChiusuraMese")]
    public int GiornoChiusuraMese { get; protected set; }
    [DataMember]
    [Column(Name = "TimesheetMensile")]
    public bool TimesheetMensile { get; protected set; }
    [DataMember]
    [Column(Name = "GeneraAnalitica")]
    public bool GeneraAnalitica { get; protected set; }
    /// <summary>
    /// From here the property names drop the "Cod" prefix of their columns, so mapping must rely on
    /// the Column name, not on the property name.
    /// </summary>
    [DataMember]
    [Column(Name = "CodCausaleComTimeSheetDefault")]
    public string CausaleComTimeSheetDefault { get; protected set; }
    [DataMember]
    [Column(Name = "CodCausaleComNotaSpeseDefault")]
    public string CausaleComNotaSpeseDefault { get; protected set; }
    [DataMember]
    [Column(Name = "CodClasseTimeSheetDefault")]
    public string ClasseTimeSheetDefault { get; protected set; }
    [DataMember]
    [Column(Name = "CodClasseNotaSpeseDefault")]
    public string ClasseNotaSpeseDefault { get; protected set; }
    [DataMember]
    [Column(Name = "CodClasseTrasfertaDefault")]
    public string ClasseTrasfertaDefault { get; protected set; }
    [DataMember]
    [Column(Name = "ClasseDefaultMovimentiCDCTimeSheet")]
    public string ClasseDefaultMovimentiCDCTimeSheet { get; protected set; }
    [DataMember]
    [Column(Name = "ClasseDefaultMovimentiComTimeSheet")]
    public string ClasseDefaultMovimentiComTimeSheet { get; protected set; }
    [DataMember]
    [Column(Name = "CompetenzaDaDocumentoTimeSheet")]
    public bool CompetenzaDaDocumentoTimeSheet { get; protected set; }
    [DataMember]
    [Column(Name = "RegistrazioneDaDocumentoTimeSheet")]
    public bool RegistrazioneDaDocumentoTimeSheet { get; protected set; }
    [DataMember]
    [Column(Name = "CodRegimeOrarioDefault")]
    public string RegimeOrarioDefault { get; protected set; }
    [DataMember]
    [Column(Name = "CodRegimeViaggioDefault")]
    public string RegimeViaggioDefault { get; protected set; }
    [DataMember]
    [Column(Name = "CodCalendario")]
    public string Calendario { get; protected set; }
    /// <summary>
    /// As an enum this is serialized by member name, so renaming a TipologiaOrarioTimeSheet member
    /// changes the serialized form.
    /// </summary>
    [DataMember]
    [Column(Name = "TipoOrarioTimesheet")]
    public TipologiaOrarioTimeSheet TipoOrarioTimesheet { get; protected set; }

    #endregion
  }
}
