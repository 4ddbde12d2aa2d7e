/*
 * Carries the parameters of an operation on the record identified by IdAnagrafica, as a
 * serializable GenericParamEntity. It holds two independent CreaConto and CancellaConto flags, the
 * Conto code and an Action string. The parameterized constructor fills all five at once. The
 * default constructor leaves them at their defaults for deserialization or for setting one
 * property at a time.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe OperazioniAnagraficaParamEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "OperazioniAnagraficaParamEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class OperazioniAnagraficaParamEntity : GenericParamEntity
{

    /// <summary>Costruttore di default</summary>
    public OperazioniAnagraficaParamEntity() {}

    /// <summary>Costruttore con i parametri dell'operazione</summary>
    public OperazioniAnagraficaParamEntity(int idAnagrafica, bool creaConto, bool cancellaConto, string conto, string action)
    {
        // Copies each argument straight into its property. Nothing relates the flags to each other
        // or to Conto, so any combination, including both flags true, is carried as given.
        IdAnagrafica = idAnagrafica;
        CreaConto = creaConto;
        CancellaConto = cancellaConto;
        Conto = conto;
        // Action is passed through as a free string; no value is checked here.
        Action = action;
    }

    #region public properties
    /// <summary>Id Anagrafica</summary>
    [DataMember]
    public int IdAnagrafica { get; set; }
    /// <summary>Check di creazione conto</summary>
    [DataMember]
    public bool CreaConto { get; set; }
    /// <summary>Check di cancellazione conto</summary>
    [DataMember]
    public bool CancellaConto { get; set; }
    /// <summary>Conto da assegnare all'anagrafica</summary>
    [DataMember]
    public string Conto { get; set; }
    /// <summary>Azione da scatenare nel processo</summary>
    [DataMember]
    public string Action { get; set; }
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
