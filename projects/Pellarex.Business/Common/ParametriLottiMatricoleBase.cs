/*
 * Declares the shared settings for lot and serial coding: class and description, date format,
 * progressive number length, prefix, suffix, four separators and three code-part slots, along with
 * the load and unload options. The class is abstract, so only subclasses such as
 * ParametriMatricole can be created. The setters are protected, so values can be read but not
 * assigned from outside the hierarchy.
 */
namespace Pellarex.Common
{
  using System.CodeDom.Compiler;
  using System.Data.Linq;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;
  using Pellarex.Enum;
  using Pellarex.EstroAF;

  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  public abstract class ParametriLottiMatricoleBase : EntityDataInfoBase 
  {

    /// <summary>
    /// The property Classe maps to column CodClasse.
    /// </summary>
    [DataMember]
    [Column(Name = "CodClasse")]
    public string Classe { get; protected set; }

    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione { get; protected set; }

    [DataMember]
    [Column(Name = "FormatoData")]
    public FormatoDataLottiMatricole FormatoData { get; protected set; }

    /// <summary>
    /// This is a plain int, and nothing here checks its range or sign.
    /// </summary>
    [DataMember]
    [Column(Name = "LunghezzaNumeroProgressivo")]
    public int LunghezzaNumeroProgressivo { get; protected set; }

    [DataMember]
    [Column(Name = "Prefisso")]
    public string Prefisso { get; protected set; }

    [DataMember]
    [Column(Name = "Suffisso")]
    public string Suffisso { get; protected set; }

    /// <summary>
    /// Four separator strings are stored independently. Nothing here ties them to the prefix,
    /// suffix or code-part slots.
    /// </summary>
    [DataMember]
    [Column(Name = "Separatore1")]
    public string Separatore1 { get; protected set; }

    [DataMember]
    [Column(Name = "Separatore2")]
    public string Separatore2 { get; protected set; }

    [DataMember]
    [Column(Name = "Separatore3")]
    public string Separatore3 { get; protected set; }

    [DataMember]
    [Column(Name = "Separatore4")]
    public string Separatore4 { get; protected set; }

    /// <summary>
    /// These are three ordered slots of TipoParametroCodiceLottoMatricola, mapped to columns
    /// ParamDefCodice1 to ParamDefCodice3.
    /// </summary>
    [DataMember]
    [Column(Name = "ParamDefCodice1")]
    public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodiceLotto1 { get; protected set; }

    [DataMember]
    [Column(Name = "ParamDefCodice2")]
    public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodiceLotto2 { get; protected set; }

    [DataMember]
    [Column(Name = "ParamDefCodice3")]
    public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodiceLotto3 { get; protected set; }

    [DataMember]
    [Column(Name = "AutoCompilazioneDataScadenza")]
    public bool AutoCompilazioneDataScadenza { get; protected set; }

    [DataMember]
    [Column(Name = "DataCaricoProposta")]
    public DataCaricoProposta DataCaricoProposta { get; protected set; }

    /// <summary>
    /// CaricoAutomatico and ScaricoAutomatico are separate flags. CriterioScarico sits beside them
    /// as its own enum value.
    /// </summary>
    [DataMember]
    [Column(Name = "CaricoAutomatico")]
    public bool CaricoAutomatico { get; protected set; }

    [DataMember]
    [Column(Name = "ScaricoAutomatico")]
    public bool ScaricoAutomatico { get; protected set; }

    [DataMember]
    [Column(Name = "CriterioScarico")]
    public CriterioScarico CriterioScarico { get; protected set; }
  }
}
