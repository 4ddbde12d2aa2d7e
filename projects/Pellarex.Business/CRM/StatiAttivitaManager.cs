/*
 * Manages the activity-status card. Pipeline and opportunity-state fields are editable only while
 * opportunity handling is on, and the save-status field only while the save option is on. Turning
 * either option off zeroes the ids it governs. With a pipeline set, the opportunity-state lookup
 * switches to the pipeline-rows view and is filtered by that pipeline. Changing the pipeline
 * clears the chosen state.
 */
namespace Pellarex.CRM
{
  using Pellarex.EstroAF;

  public class StatiAttivitaManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public StatiAttivitaEntity Entity
    {
      get { return this.mEntity as StatiAttivitaEntity; }
    }

    public CodeControlDescriptor IdPipeline { get; protected set; }
    public CodeControlDescriptor StatoOpportunita { get; protected set; }
    public CodeControlDescriptor StatoAttivita { get; protected set; }
    public StatiAttivitaManager()
    {
    }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();

      this.StatoOpportunita.ViewName = "StatiOpportunita";
      this.StatoOpportunita.BrowserFilter = this.StatoOpportunita_BrowserFilter;
      this.IdPipeline.ViewName = "Pipeline";
      this.StatoAttivita.ViewName = "StatiAttivita";
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      this.IdPipeline.IsReadOnly = !this.Entity.GestioneOpportunita;
      this.StatoOpportunita.IsReadOnly = !this.Entity.GestioneOpportunita;

      // Picks the lookup view for the opportunity state: pipeline rows when a pipeline is chosen,
      // the general state list when IdPipeline is 0. OnDataChanged repeats this choice when
      // IdPipeline changes.
      if (this.Entity.IdPipeline != 0)
      {
        this.StatoOpportunita.ViewName = "StatiOpportunitaRighe";
      }
      else
      {
        this.StatoOpportunita.ViewName = "StatiOpportunita";
      }

      this.StatoAttivita.IsReadOnly = !this.Entity.AbilitaNuovoInserimentoSalvataggio;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      switch (e.Property)
      {
        case "GestioneOpportunita":
          this.IdPipeline.IsReadOnly = !this.Entity.GestioneOpportunita;
          this.StatoOpportunita.IsReadOnly = !this.Entity.GestioneOpportunita;

          // Switching opportunity handling off clears both dependent ids, so no hidden pipeline or
          // state is kept.
          if (this.Entity.GestioneOpportunita == false)
          {
            this.Entity.IdPipeline = 0;
            this.Entity.IdStatoOpportunita = 0;
          }

          break;
        case "IdPipeline":
          if (this.Entity.IdPipeline != 0)
          {
            this.StatoOpportunita.ViewName = "StatiOpportunitaRighe";
          }
          else
          {
            this.StatoOpportunita.ViewName = "StatiOpportunita";
          }

          // The state id is cleared on every pipeline change, including to 0, because a state
          // picked for the old pipeline may not belong to the new one.
          this.Entity.IdStatoOpportunita = 0;
          break;
        case "AbilitaNuovoInserimentoSalvataggio":
          this.StatoAttivita.IsReadOnly = !this.Entity.AbilitaNuovoInserimentoSalvataggio;
          if (this.Entity.AbilitaNuovoInserimentoSalvataggio == false)
          {
            this.Entity.IdStatoAttivitaSalvataggio = 0;
          }

          break;
      }
    }

    /// <summary>
    /// Restricts the opportunity-state browser to rows of the current pipeline. With IdPipeline 0,
    /// no filter is added.
    /// </summary>
    public void StatoOpportunita_BrowserFilter(BrowserFilterArg arg)
    {
      if (this.Entity.IdPipeline != 0)
      {
        arg.Filters.Add(new DataParameter("Pipeline", "IdPipeline", "CRMPipelineRighe", DataType.Decimal, Operator.Equal, this.Entity.IdPipeline));
      }
    }
  }
}
