/*
 * Screen manager for updating margin VAT register documents for a chosen year and period. OnInit
 * stops the documents grid from adding or deleting rows, and points the period lookup at the
 * IvaPeriodi view, filtered by quarterly or monthly settlement. Changing the year resets the
 * period and reloads the quarterly flag from that year's VAT parameters. Choosing a tabulated
 * period decodes it into Entity.Periodo. Refresh and Save forward the entity to the server, while
 * Cancel only clears the loaded rows on the client.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
  public class AggiornaRegIvaMargineManager : UIManagerBase
  {
    protected ActionViewCommand mServerCommand;


    // Descriptors

    public GridControlDescriptor DocumentiAlMargine { get; protected set; }

    public CodeControlDescriptor PeriodoTabellato { get; protected set; }


    // Entity with correct type

    public AggiornaRegIvaMargineEntity Entity => (AggiornaRegIvaMargineEntity)this.mEntity;



    public AggiornaRegIvaMargineManager()
    {
    }

    public override void OnInit()
    {
      this.mServerCommand = CreateCommand<ActionViewCommand>();
      this.DocumentiAlMargine.AllowAddNew = false;
      this.DocumentiAlMargine.AllowDelete = false;
      this.PeriodoTabellato.ViewName = "IvaPeriodi";
      this.PeriodoTabellato.BrowserFilter = PeriodoTabellato_BrowserFilter;
    }



    private void PeriodoTabellato_BrowserFilter(BrowserFilterArg arg)
    {
      // Trimestrale, set from the year's VAT parameters, decides which settlement type the lookup
      // lists, so periods of the other kind cannot be picked.
      if (Entity.Trimestrale)
        arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Decimal, Operator.Equal, TipoPeriodoLiquidazioneIva.Trimestrale));
      else
        arg.Filters.Add(new DataParameter("TipoLiquidazione", "TipoLiquidazione", null, DataType.Decimal, Operator.Equal, TipoPeriodoLiquidazioneIva.Mensile));
    }




    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      switch (e.Property)
      {
        case "Anno":
          OnDataChangedAnno();
          break;

        case "PeriodoTabellato":
          // Decoding depends on Trimestrale, so the same tabulated period can map to different
          // periods in quarterly and monthly years.
          Entity.Periodo = Common.UtilityGestionale.DecodificaPeriodoTabellato(Entity.Trimestrale, Entity.PeriodoTabellato);
          break;

      }
    }

    protected void OnDataChangedAnno()
    {
      // A year of zero counts as missing: the user gets a warning and the period fields keep their
      // values.
      if (Entity.Anno != 0)
      {
        // Periods chosen for the previous year are cleared before the settlement type is reloaded,
        // because they may not fit the new type.
        Entity.Periodo = 0;
        Entity.PeriodoTabellato = 0;
        this.RiempiIvaTrimestrale();
      }
      else
      {
        var ml = new MessageList();
        ml.Add(new MessageItem("Inserire un anno valido", MessageType.Warning, "Anno"));
        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), ml);
      }
    }

    private void RiempiIvaTrimestrale()
    {
      var parIva = Common.AlbeTorCommon.GetParametriIva(mServerCommand.AlbeTor, Entity.Anno);
      if (parIva != null)
      {
        Entity.Trimestrale = parIva.IvaTrimestrale;
      }
      else
      {
        var ml = new MessageList();
        ml.Add(new MessageItem("Non esistono i parametri iva per l'anno selezionato", MessageType.Warning, "Anno"));
        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), ml);
        // Clearing the year makes the user pick a year that has VAT parameters.
        Entity.Anno = 0;
      }
    }

    protected override void OnAction(string action)
    {
      switch (action)
      {
        case "Refresh":
          this.Refresh();
          break;

        case "Save":
          this.Save();
          break;

        case "Cancel":
          // Only the client-side rows are dropped. No server action runs.
          this.Entity.RigheDocumentiIvaMargine = null; 
          break;
      }
    }

    private void Save()
    {
      this.mServerCommand.ExecuteAction("Save", Entity);
    }

    private void Refresh()
    {
      this.mServerCommand.ExecuteAction("Refresh", Entity);
    }
  }
}
