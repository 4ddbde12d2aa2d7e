/*
 * Groups the parameters that identify a record, as data members of a GenericParamEntity: a
 * TipoAnagrafica string, the header ID IdAnagrafica, the division-or-address ID IdRiferimento and
 * an IsReadOnly flag. Both constructors only store values. The second one fills the three
 * identifiers in a single call.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe InformazioniAggiuntiveRubricaAziendaleParamEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "InformazioniAggiuntiveRubricaAziendaleParamEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class InformazioniAggiuntiveRubricaAziendaleParamEntity : GenericParamEntity
{

    /// <summary>Costruttore di default</summary>
    public InformazioniAggiuntiveRubricaAziendaleParamEntity() {}

    /// <summary>Costruttore con i riferimenti dell'anagrafica</summary>
    public InformazioniAggiuntiveRubricaAziendaleParamEntity(string tipoAnagrafica, int idAnagrafica, int idRiferimento)
    {
        // Stores the arguments as given, with no range or null checks. IsReadOnly is not a
        // parameter, so it stays false until set afterwards.
        TipoAnagrafica = tipoAnagrafica;
        IdAnagrafica = idAnagrafica;
        // An IdRiferimento of 0 is stored like any other value; nothing here treats it as missing.
        IdRiferimento = idRiferimento;
    }

    #region public properties
    /// <summary>Tipo di anagrafica</summary>
    [DataMember]
    public string TipoAnagrafica { get; set; }
    /// <summary>ID della testata anagrafica</summary>
    [DataMember]
    public int IdAnagrafica { get; set; }
    /// <summary>ID Divisione o indirizzo</summary>
    [DataMember]
    public int IdRiferimento { get; set; }
    /// <summary>Indica se è in sola lettura</summary>
    [DataMember]
    public bool IsReadOnly { get; set; }
    #endregion

#region OnCreate, OnLoad
#endregion OnCreate, OnLoad
#region BeforeRow, AfterRow
#endregion BeforeRow, AfterRow
#region OnCopyRow
#endregion OnCopyRow
#region GetDataObjectUpdate
#endregion GetDataObjectUpdate
#region OnCustomFunction
#endregion OnCustomFunction
}
}

#pragma warning restore 0612
#pragma warning restore 1591
#pragma warning restore 0169
