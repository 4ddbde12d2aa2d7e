/*
 * Drives the edit card for a GaranzieEntity. OnInit creates the server command and binds the five
 * code fields to their lookup views. It also attaches browse filters to the family and class
 * lookups, and these filters read the entity's current values each time a lookup opens. When the
 * Famiglia property changes, the family is fetched through mServerCommand and its product typology
 * is copied onto the entity. That keeps the typology consistent with the family-filtered browser.
 */
namespace Pellarex.CRM
{
  using System;

  using Pellarex.EstroAF;
  using Pellarex.EstroAF.Core;

  using Pellarex.Magazzino;

  using AlbeTorMagazzino = Pellarex.Common.AlbeTorCommon;

  public class GaranzieManager : UIManagerBase
  {
    /// <summary>
    /// Created in OnInit. Its AlbeTor handle is passed to the family lookup in
    /// OnDataChanged_Famiglia, so that lookup relies on OnInit having run first.
    /// </summary>
    protected CardCommand mServerCommand;

    /// <summary>
    /// Typed view of the base mEntity. Because of the "as" cast, it yields null whenever the loaded
    /// entity is not a GaranzieEntity.
    /// </summary>
    public GaranzieEntity Entity
    {
      get { return mEntity as GaranzieEntity; }
    }

    public CodeControlDescriptor CodTipologiaProdotto { get; protected set; }

    public CodeControlDescriptor Famiglia { get; protected set; }

    public CodeControlDescriptor Classe { get; protected set; }

    public CodeControlDescriptor Marca { get; protected set; }

    public CodeControlDescriptor Modello { get; protected set; }

    public override void OnInit()
    {
      mServerCommand = CreateCommand<CardCommand>();

      this.CodTipologiaProdotto.ViewName = "TipologieProdotti";
      this.Famiglia.ViewName = "Famiglie";
      this.Classe.ViewName = "ClasseArticoli";
      this.Marca.ViewName = "Marche";
      this.Modello.ViewName = "Modelli";

      // The handlers are stored as delegates. They read Entity when the lookup is browsed, not at
      // init time.
      this.Famiglia.BrowserFilter = Famiglia_BrowserFilter;
      this.Classe.BrowserFilter = Classe_BrowserFilter;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      // Base handling runs first for every property. Only a Famiglia change adds the typology
      // update.
      if (e.Property == "Famiglia")
      {
        OnDataChanged_Famiglia(e);
      }
    }

    private void Famiglia_BrowserFilter(BrowserFilterArg arg)
    {
      // Only null skips the filter. With no typology chosen, every family is offered; an empty
      // string would still add an equality filter.
      if (Entity.TipologiaProdotto != null)
      {
        arg.Filters.Add(new DataParameter("CodTipologiaProdotto", "CodTipologiaProdotto", "MAGFamiglie", DataType.String, Operator.Equal, Entity.TipologiaProdotto));
      }
    }

    private void Classe_BrowserFilter(BrowserFilterArg arg)
    {
      // Two parameters target the same FineValidita column. They have distinct names so the where
      // pattern can OR them: a class still valid after the application date, or with no end date,
      // passes.
      arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
      arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Equal, null));
      if (Entity.Famiglia != null)
      {
        arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.Famiglia));
        // The pattern refers to the parameters by their names. With family F1 selected, only
        // still-valid classes of F1 are listed.
        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla) AND CodFamiglia";
      }
      else
      {
        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
      }
    }

    protected virtual void OnDataChanged_Famiglia(DataChangedEventArgs e)
    {
      // A blank family leaves the typology as it is, so clearing the family does not clear the
      // typology.
      if (!String.IsNullOrWhiteSpace(Entity.Famiglia))
      {
        Famiglia famiglia = AlbeTorMagazzino.GetFamiglieProdotto(mServerCommand.AlbeTor, Entity.Famiglia);
        // If the family code is not found, the entity is left unchanged.
        if (famiglia != null)
        {
          Entity.TipologiaProdotto = famiglia.TipologiaProdotto;
        }
      }
    }
  }
}
