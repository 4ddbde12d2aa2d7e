/*
 * Manages the profiling card, a type, a family and a value picked from lookups. The family lookup
 * is filtered by the chosen type. Changing the type clears the family and resets the value to 0,
 * so no selections remain from the previous type.
 */
namespace Pellarex.CRM
{
  using System;
  using Pellarex.Common;
  using Pellarex.EstroAF;

  public class ProfilazioneManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public ProfilazioneEntity Entity
    {
      get { return this.mEntity as ProfilazioneEntity; }
    }

    public CodeControlDescriptor TipologiaProfilazione { get; protected set; }
    public CodeControlDescriptor ValoreProfilazione { get; protected set; }
    public CodeControlDescriptor FamigliaProfilazione { get; protected set; }
    public ProfilazioneManager()
    {
    }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();

      this.TipologiaProfilazione.ViewName = "TipologieProfilazione";
      this.FamigliaProfilazione.ViewName = "FamiglieProfilazione";
      this.ValoreProfilazione.ViewName = "ProfilazioneVal";
      // Adds a filter to the family browser only when a type is set. With an empty or blank type,
      // all families are listed.
      this.FamigliaProfilazione.BrowserFilter = (arg) =>
      {
        if (string.IsNullOrWhiteSpace(this.Entity.Tipologia) == false)
        {
          arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia", "CRMFamiglia", DataType.String, Operator.Equal, this.Entity.Tipologia));
        }
      };
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      // A new type invalidates the family and value chosen under the old one.
      if (e.Property == "Tipologia")
      {
        this.Entity.Famiglia = string.Empty;
        this.Entity.ValoreProfilazione = 0;
      }
    }
  }
}
