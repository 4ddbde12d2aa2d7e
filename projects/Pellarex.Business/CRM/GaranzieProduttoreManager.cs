/*
 * Drives the edit card for a GaranzieProduttoreEntity. It wires the same typology, family, class,
 * brand and model lookups as the warranty card, plus a Produttore lookup on the supplier registry.
 * The family and class browse filters read the entity's current typology, family and the
 * application date each time they run. There is no data-change handler here, so picking a family
 * does not fill in the typology on this card.
 */
namespace Pellarex.CRM
{
  using Pellarex.EstroAF;
  using Pellarex.EstroAF.Core;

  using Pellarex.Common;

  public class GaranzieProduttoreManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public GaranzieProduttoreEntity Entity
    {
      get { return mEntity as GaranzieProduttoreEntity; }
    }

    public CodeControlDescriptor CodTipologiaProdotto { get; protected set; }

    public CodeControlDescriptor Famiglia { get; protected set; }

    public CodeControlDescriptor Classe { get; protected set; }

    public CodeControlDescriptor Marca { get; protected set; }

    public CodeControlDescriptor Modello { get; protected set; }

    /// <summary>
    /// Producer of the warranty, chosen from the supplier registry rather than from the product
    /// catalogue views.
    /// </summary>
    public CodeControlDescriptor Produttore { get; protected set; }

    public override void OnInit()
    {
      mServerCommand = CreateCommand<CardCommand>();

      this.CodTipologiaProdotto.ViewName = "TipologieProdotti";
      this.Famiglia.ViewName = "Famiglie";
      this.Classe.ViewName = "ClasseArticoli";
      this.Marca.ViewName = "Marche";
      this.Modello.ViewName = "Modelli";

      // The producer is browsed in the supplier view, opening with the same shared starting setup
      // used for registry lookups elsewhere.
      this.Produttore.ViewName = "AnagraficaFornitori";
      this.Produttore.BrowserStart = UIUtility.BrowserStartAnagrafiche;

      this.Famiglia.BrowserFilter = Famiglia_BrowserFilter;
      this.Classe.BrowserFilter = Classe_BrowserFilter;
    }

    /// <summary>
    /// Adds nothing beyond the base load behaviour.
    /// </summary>
    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }

    private void Famiglia_BrowserFilter(BrowserFilterArg arg)
    {
      // Narrows families to the chosen typology. A null typology leaves all families visible.
      if (Entity.TipologiaProdotto != null)
      {
        arg.Filters.Add(new DataParameter("CodTipologiaProdotto", "CodTipologiaProdotto", "MAGFamiglie", DataType.String, Operator.Equal, Entity.TipologiaProdotto));
      }
    }

    private void Classe_BrowserFilter(BrowserFilterArg arg)
    {
      // Valid classes are those whose FineValidita is after the application date or is null. The
      // two parameter names are combined with OR in the pattern below.
      arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
      arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Equal, null));
      // With a family set, the pattern ANDs the family condition onto the validity test. Otherwise
      // only validity applies.
      if (Entity.Famiglia != null)
      {
        arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.Famiglia));
        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND CodFamiglia";
      }
      else
      {
        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
      }
    }
  }
}
