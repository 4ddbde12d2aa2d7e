/*
 * Defines an authorization class, with amount thresholds and flags that choose which approval
 * lines apply, together with its list of per-user rows. The class is cached through EDICachable,
 * and each user row is a separate updatable entity with its own columns.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
  [DataContract(Namespace = "http://www.gestionale.example/entity")]
  [EDICachable(CardItemNames = new string[] { nameof(ClasseAutorizzazione) })]
  public class ClasseAutorizzazione : EntityDataInfoBase
  {
    [DataMember]
    [Column(Name = "CodClasse")]
    public string CodClasse { get; set; }
    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione { get; set; }
    // Decimal thresholds. SogliaSingolaScadenza sits beside the overall SogliaAutorizzazione, and
    // SogliasuImponibile is the bool stored next to them.
    [DataMember]
    [Column(Name = "SogliaAutorizzazione")]
    public decimal SogliaAutorizzazione { get; set; }
    [DataMember]
    [Column(Name = "SogliasuImponibile")]
    public bool SogliasuImponibile { get; set; }
    [DataMember]
    [Column(Name = "SogliaSingolaScadenza")]
    public decimal SogliaSingolaScadenza { get; set; }
    [DataMember]
    [Column(Name = "LineaPersonalizzata")]
    public bool LineaPersonalizzata { get; set; }
    [DataMember]
    [Column(Name = "LineaElencoUtenti")]
    public bool LineaElencoUtenti { get; set; }
    [DataMember]
    [Column(Name = "LineaRespCommessa")]
    public bool LineaRespCommessa { get; set; }
    [DataMember]
    [Column(Name = "LineaRespCdc")]
    public bool LineaRespCdc { get; set; }
    [DataMember]
    [Column(Name = "ScalatasuPersonale")]
    public bool ScalatasuPersonale { get; set; }
    // RigheUtenti has no Column attribute and no initializer, so it maps to no column of this row
    // and stays null until something assigns it.
    [DataMember]
    public List<RigaUtentiAutorizzazioneEdi> RigheUtenti { get; set; }
  }

  /// <summary>
  /// One user line of an authorization class. It carries its own CodClasse column and an IdRiga row
  /// number, plus the user's threshold amount and signing flags.
  /// </summary>
  public class RigaUtentiAutorizzazioneEdi : AbstractUpdatableEntity
  {
    [DataMember]
    [Column(Name = "CodClasse")]
    public string CodClasse { get; set; }
    [DataMember]
    [Column(Name = "IdRiga")]
    public int IdRiga { get; set; }
    [DataMember]
    [Column(Name = "UtenteAutorizzazione")]
    public string UtenteAutorizzazione { get; set; }
    [DataMember]
    [Column(Name = "AutorizzaModifica")]
    public bool AutorizzaModifica { get; set; }
    [DataMember]
    [Column(Name = "AutorizzazioneObbligatoria")]
    public bool AutorizzazioneObbligatoria { get; set; }
    [DataMember]
    [Column(Name = "ImportoSogliaUtente")]
    public decimal ImportoSogliaUtente { get; set; }
    [DataMember]
    [Column(Name = "FirmaSignBook")]
    public bool FirmaSignBook { get; set; }
    [DataMember]
    [Column(Name = "TipoFirmatarioSignBook")]
    public TipoFirmatarioSignBook TipoFirmatarioSignBook { get; set; }
  }
}
