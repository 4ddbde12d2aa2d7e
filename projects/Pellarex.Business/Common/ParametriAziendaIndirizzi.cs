/*
 * Holds an address record as settings layered on ParametriAzienda: names, street, postcode, city,
 * phone, fax, email and two codes. The setters are protected, so outside code only reads these
 * values.
 */
namespace Pellarex.Common
{
	using System.Data.Linq;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Serialization;
	using Pellarex.Enum;
	using Pellarex.EstroAF;

	/// <summary>
	/// This uses the same contract namespace as the other Parametri entities.
	/// </summary>
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class ParametriAziendaIndirizzi : ParametriAzienda
	{
    #region Methods

    public ParametriAziendaIndirizzi() { }
    /// <summary>
    /// Declaring this constructor removes the compiler's implicit default one. The explicit
    /// parameterless constructor above keeps construction without arguments possible.
    /// </summary>
    public ParametriAziendaIndirizzi(Valuta valutaBase) : base(valutaBase) { }

    #endregion Methods

    #region Properties

    /// <summary>
    /// DataMember has no Name here, so the wire name is the property name. Renaming a property
    /// changes the serialized contract. Members are written alphabetically, so CapIndirizzo is
    /// written before IdIndirizzo.
    /// </summary>
    [DataMember]
    [Column(Name = "IdIndirizzo")] 
    public short IdIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "TipoIndirizzo")] 
    public TipoIndirizzo TipoIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "RagioneSocialeIndirizzo")] 
    public string RagioneSocialeIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "RagioneSociale2Indirizzo")]
    public string RagioneSociale2Indirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "IndirizzoIndirizzo")]
    public string IndirizzoIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "CapIndirizzo")] 
    public string CapIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "CittaIndirizzo")] 
    public string CittaIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "ProvinciaIndirizzo")] 
    public string ProvinciaIndirizzo { get; protected set; }

    /// <summary>
    /// The column is CodNazioneIndirizzo, but the property is NazioneIndirizzo.
    /// </summary>
    [DataMember]
    [Column(Name = "CodNazioneIndirizzo")]
    public string NazioneIndirizzo { get; protected set; }

    /// <summary>
    /// The property DepepositoTerzista maps to column CodDepTerzista.
    /// </summary>
    [DataMember]
    [Column(Name = "CodDepTerzista")] 
    public string DepepositoTerzista { get; protected set; }

    [DataMember]
    [Column(Name = "TelefonoIndirizzo")] 
    public string TelefonoIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "Telefono2")] 
    public string Telefono2 { get; protected set; }

    [DataMember]
    [Column(Name = "E_mailIndirizzo")] 
    public string E_mailIndirizzo { get; protected set; }

    [DataMember]
    [Column(Name = "Fax")] 
    public string Fax { get; protected set; }

    /// <summary>
    /// The property CausaleIntrastat maps to column CodCausaleIntra.
    /// </summary>
    [DataMember]
    [Column(Name = "CodCausaleIntra")] 
    public string CausaleIntrastat { get; protected set; }

		#endregion Properties
	}
}
