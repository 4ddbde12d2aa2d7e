/*
 * Represents one result row derived from EntityDataInfoBase, with six string columns:
 * Denominazione, Tipologia, Indirizzo, Telefono, Email and Note. Each property declares both a
 * DataMember for serialization and a Column attribute whose Name equals the property name. The two
 * attributes are independent, so renaming a property leaves its declared column name untouched. No
 * property has a setter check or a change notification.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe RigaAnagraficaRuoliResult</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "RigaAnagraficaRuoliResult", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class RigaAnagraficaRuoliResult : EntityDataInfoBase
{
    #region public fields
    #endregion
    #region private properties
    #endregion
    #region public properties

    /// <summary>
    /// Denominazione
    /// </summary>
    [DataMember]
    [Column(Name = "Denominazione")]
    public string Denominazione { get; set; }
    /// <summary>
    /// Tipologia
    /// </summary>
    [DataMember]
    [Column(Name = "Tipologia")]
    public string Tipologia { get; set; }
    /// <summary>
    /// Indirizzo
    /// </summary>
    [DataMember]
    [Column(Name = "Indirizzo")]
    public string Indirizzo { get; set; }
    /// <summary>
    /// Telefono
    /// </summary>
    [DataMember]
    [Column(Name = "Telefono")]
    public string Telefono { get; set; }
    /// <summary>
    /// Email
    /// </summary>
    [DataMember]
    [Column(Name = "Email")]
    public string Email { get; set; }
    /// <summary>
    /// Note
    /// </summary>
    [DataMember]
    [Column(Name = "Note")]
    public string Note { get; set; }
    #endregion
    /// <summary>
    /// Sets nothing, so all six columns stay null until assigned.
    /// </summary>
    public RigaAnagraficaRuoliResult(){}
#region IColumnEntity
    #endregion IColumnEntity
#region DatabaseName
    #endregion DatabaseName
#region Transaction
    #endregion Transaction
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
