/*
 * Carries the data of a record to transform, as a serializable GenericParamEntity. It holds
 * TipoAnagrafica, IdAnagrafica, two RagioneFiscale lines, CodiceFiscale, PartitaIva and the
 * AbilitaGestioneDateValidita flag. The default constructor leaves everything at its defaults. The
 * other constructor fills all seven properties in one call and checks nothing.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;

#pragma warning disable 0612

namespace Pellarex.Anagrafiche
{
////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>Rappresenta la classe TrasformazioneLeadsParamEntity</summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
[DataContract(Name = "TrasformazioneLeadsParamEntity", Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]
public class TrasformazioneLeadsParamEntity : GenericParamEntity
{

    /// <summary>Costruttore di default</summary>
    public TrasformazioneLeadsParamEntity() {}

    /// <summary>Costruttore con i dati del contatto da trasformare</summary>
    public TrasformazioneLeadsParamEntity(Pellarex.Enum.TipoAnagrafica tipoAnagrafica, int idAnagrafica, string ragioneSociale, string ragioneSociale2, string codiceFiscale, string partitaIva, bool abilitaGestioneDateValidita)
    {
        // Every argument is stored as given: null strings stay null, and an IdAnagrafica of 0 is
        // kept like any other value.
        TipoAnagrafica = tipoAnagrafica;
        IdAnagrafica = idAnagrafica;
        // The ragioneSociale and ragioneSociale2 arguments land in the properties named
        // RagioneFiscale and RagioneFiscale2. Callers that set properties directly must use those
        // names.
        RagioneFiscale = ragioneSociale;
        RagioneFiscale2 = ragioneSociale2;
        CodiceFiscale = codiceFiscale;
        PartitaIva = partitaIva;
        // The flag is copied as is. With the default constructor it stays false until set.
        AbilitaGestioneDateValidita = abilitaGestioneDateValidita;
    }

    #region public properties
    /// <summary>Tipo di anagrafica</summary>
    [DataMember]
    public Pellarex.Enum.TipoAnagrafica TipoAnagrafica { get; set; }
    /// <summary>ID della testata anagrafica</summary>
    [DataMember]
    public int IdAnagrafica { get; set; }
    /// <summary>Ragione sociale</summary>
    [DataMember]
    public string RagioneFiscale { get; set; }
    /// <summary>Ragione sociale 2</summary>
    [DataMember]
    public string RagioneFiscale2 { get; set; }
    /// <summary>Codice fiscale</summary>
    [DataMember]
    public string CodiceFiscale { get; set; }
    /// <summary>Partita Iva</summary>
    [DataMember]
    public string PartitaIva { get; set; }
    /// <summary>Parametro contenente l'abilitazione per la gestione delle date di validità del contatto</summary>
    [DataMember]
    public bool AbilitaGestioneDateValidita { get; set; }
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
