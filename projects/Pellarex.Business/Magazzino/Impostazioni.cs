/*
 * Extends the shared settings with two options copied from the company warehouse parameters, and
 * pins two inherited flags to true.
 */
namespace Pellarex.Magazzino;

using System.Runtime.Serialization;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class Impostazioni : Common.ImpostazioniBase
{
    [DataMember(Name = "I59")]
    public bool DuplicaMovimentiAnaliticiCom { get; set; } 
  [DataMember()]
    public bool PromozioniScontoMerce { get; protected set; } 
  /// <summary>
  /// This getter and the one below always return true; their setters only write the base field, so
  /// reads never change.
  /// </summary>
  public override bool NoScontoSuOmaggio { get => true; protected set => mNoScontoSuOmaggio = value; }

  public override bool DettagliMovimentazioneObbligatori { get => true; set => mDettagliMovimentazioneObbligatori = value; }

  public override void SetParametriMagazzino(Common.ParametriAziendaMagazzino aziendaMag)
    {
        base.SetParametriMagazzino(aziendaMag);

      DuplicaMovimentiAnaliticiCom = aziendaMag.DuplicaMovimentiAnaliticiCom;

      // A direct cast, so it throws InvalidCastException unless aziendaMag is actually a
      // Common.ParametriAzienda.
      PromozioniScontoMerce = ((Common.ParametriAzienda)aziendaMag).PromozioniScontoMerce;
    }

}
