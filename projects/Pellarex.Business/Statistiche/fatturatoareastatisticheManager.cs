/*
 * Handles the parameter form of the turnover statistics grouped by area: OnInit creates the report
 * command, binds the category lookup to the customer categories view and locks AnnoConfronto.
 * OnDataChanged keeps the comparison year consistent with the base year and keeps the area and
 * turnover orderings exclusive.
 */
namespace Pellarex.Statistiche
{
  /// <summary>
  /// crea una mlista dei clienti aggregati per area
  /// </summary> 	
  public class FatturatoAreaStatisticheManager : Pellarex.Operativi.FatturatoAcquistatoManager
  {
    protected Pellarex.EstroAF.ReportCommand mServerCommand;

    public new FatturatoAreaStatisticheEntity Entity
    {
      get { return this.mEntity as FatturatoAreaStatisticheEntity; }
    }

    /// <summary>
    /// Costruttore della entita 
    /// </summary>
    public FatturatoAreaStatisticheManager()
    {
    }

    public Pellarex.EstroAF.CodeControlDescriptor AnnoConfronto { get; protected set; }
    public Pellarex.EstroAF.CodeControlDescriptor Agente { get; protected set; }

    /// <summary>
    /// Inizializza la entity
    /// </summary>	
    public override void OnInit()
    {
      base.OnInit();
      this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();
      this.Categoria.ViewName = "CategorieClienti";
      this.AnnoConfronto.IsReadOnly = true;
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }

    protected override void OnDataChanged(Pellarex.EstroAF.DataChangedEventArgs e)
    {
      base.OnDataChanged(e);
      switch (e.Property) // property modificata
      {
        case "AnnoA":

          // Rejects only a comparison year after the base year, so AnnoDa 2024 with AnnoA 2026
          // becomes 2023 with a warning, while an equal year is kept.
          if (Entity.AnnoA > Entity.AnnoDa)
          {
            Entity.AnnoA = Entity.AnnoDa - 1;
            Pellarex.EstroAF.MessageList messages = new Pellarex.EstroAF.MessageList();

            messages.Add(new Pellarex.EstroAF.MessageItem("Anno di Confronto non valido, deve essere antecedente all'anno corrente", -1, "Anno A"));
            this.ClientCommand.ShowUserMessage(new Pellarex.EstroAF.TextItem("Attenzione", -1), messages);
          }
          break;

        case "TipoStampaComparata":
        case "AnnoDa":

          // A change of mode or base year resets AnnoA: in comparative mode it becomes the year
          // before AnnoDa and stays editable, otherwise it becomes AnnoDa itself and is locked.
          if (Entity.TipoStampaComparata == true)
          {
            this.AnnoConfronto.IsReadOnly = false;
            Entity.AnnoA = Entity.AnnoDa - 1;
          }
          else
          {
            this.AnnoConfronto.IsReadOnly = true;
            Entity.AnnoA = Entity.AnnoDa;
          }
          break;
        case "OrdinatoPerArea":
          // The other ordering flag is cleared even when this one is being unticked.
          Entity.OrdinatoPerFatturato = false;
          break;

        case "OrdinatoPerFatturato":
          Entity.OrdinatoPerArea = false;
          break;
      }
    }
  }
}
