/*
 * Manages the opportunity-status card through a chain of three flags. Closing enables
 * closed-with-success, and success enables updating the actual revenue. Each control is read-only
 * unless the flag before it is true. Clearing a flag also clears the flags after it. The same
 * enabling methods run after a load and on each change, so the controls and the data stay in step.
 */
namespace Pellarex.CRM
{
  using Pellarex.EstroAF;

  public class StatiOpportunitaManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public StatiOpportunitaEntity Entity
    {
      get { return this.mEntity as StatiOpportunitaEntity; }
    }
    public ControlDescriptor ChiusaSuccesso { get; protected set; }
    public ControlDescriptor AggiornaRicavoEffettivo { get; protected set; }
    public StatiOpportunitaManager()
    {
    }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      this.AbilitaChiusaSuccesso();
      this.AbilitaAggiornaRicavoEffettivo();
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      switch (e.Property)
      {
        // Order matters here: ChiusaConSuccesso is cleared before AbilitaAggiornaRicavoEffettivo
        // runs, so reopening the opportunity also locks and clears the revenue flag.
        case "ChiudiOpportunita":
          this.AbilitaChiusaSuccesso();

          if (this.Entity.ChiudiOpportunita == false)
          {
            this.Entity.ChiusaConSuccesso = false;
          }

          this.AbilitaAggiornaRicavoEffettivo();
          if (this.Entity.ChiusaConSuccesso == false)
          {
            this.Entity.AggiornaRicavoEffettivo = false;
          }

          break;
        case "ChiusaConSuccesso":
          this.AbilitaAggiornaRicavoEffettivo();
          if (this.Entity.ChiusaConSuccesso == false)
          {
            this.Entity.AggiornaRicavoEffettivo = false;
          }

          break;
      }
    }

    /// <summary>
    /// ChiusaSuccesso is editable only when ChiudiOpportunita is true.
    /// </summary>
    private void AbilitaChiusaSuccesso()
    {
      if (this.Entity.ChiudiOpportunita == true)
      {
        this.ChiusaSuccesso.IsReadOnly = false;
      }
      else
      {
        this.ChiusaSuccesso.IsReadOnly = true;
      }
    }

    /// <summary>
    /// AggiornaRicavoEffettivo is editable only when ChiusaConSuccesso is true.
    /// </summary>
    private void AbilitaAggiornaRicavoEffettivo()
    {
      if (this.Entity.ChiusaConSuccesso == true)
      {
        this.AggiornaRicavoEffettivo.IsReadOnly = false;
      }
      else
      {
        this.AggiornaRicavoEffettivo.IsReadOnly = true;
      }
    }
  }
}
