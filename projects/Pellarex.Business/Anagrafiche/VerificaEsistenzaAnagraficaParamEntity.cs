/*
 * Carries the verification criteria for a record as a serializable GenericParamEntity. It holds
 * TipoAnagrafica, IdAnagrafica, CodiceFiscale, PartitaIva, an int TipoRicerca and a short
 * ControllaDuplicato. The constructors only store values; nothing here checks or interprets them.
 * Every property is a plain auto-property without change notification.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe VerificaEsistenzaAnagraficaParamEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "VerificaEsistenzaAnagraficaParamEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class VerificaEsistenzaAnagraficaParamEntity : GenericParamEntity
{

    /// <summary>Costruttore di default</summary>
    public VerificaEsistenzaAnagraficaParamEntity() {}

    /// <summary>Costruttore con i criteri di verifica</summary>
    public VerificaEsistenzaAnagraficaParamEntity(Pellarex.Enum.TipoAnagrafica tipoAnagrafica, int idAnagrafica, string codiceFiscale, string partitaIva, int tipoRicerca, short controllaDuplicato)
    {
        // Stores each argument as given. The default constructor instead leaves the enum at its
        // zero value, both numbers at 0 and the strings null.
        TipoAnagrafica = tipoAnagrafica;
        IdAnagrafica = idAnagrafica;
        CodiceFiscale = codiceFiscale;
        PartitaIva = partitaIva;
        // TipoRicerca is an int and ControllaDuplicato a short. Any value in their type's range is
        // accepted, including 0 and negative values.
        TipoRicerca = tipoRicerca;
        ControllaDuplicato = controllaDuplicato;
    }

    #region public properties
    /// <summary>Tipo di anagrafica</summary>
    [DataMember]
    public Pellarex.Enum.TipoAnagrafica TipoAnagrafica { get; set; }
    /// <summary>Identificativo anagrafica</summary>
    [DataMember]
    public int IdAnagrafica { get; set; }
    /// <summary>Codice fiscale</summary>
    [DataMember]
    public string CodiceFiscale { get; set; }
    /// <summary>Partita Iva</summary>
    [DataMember]
    public string PartitaIva { get; set; }
    /// <summary>Tipo di ricerca</summary>
    [DataMember]
    public int TipoRicerca { get; set; }
    /// <summary>Flag di controllo</summary>
    [DataMember]
    public short ControllaDuplicato { get; set; }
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
