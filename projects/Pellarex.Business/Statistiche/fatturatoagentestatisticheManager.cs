/*
 * Handles the parameter form of the agent turnover statistics: OnInit creates the report command,
 * binds the category and agent lookups to their views and locks AnnoConfronto. OnDataChanged then
 * reacts to each edited field by realigning the comparison year, keeping the two ordering flags
 * exclusive and copying the chosen agent's name.
 */
namespace Pellarex.Statistiche
{
  /// <summary>
  /// crea una lista dei agenti
  /// </summary> 	
  public class FatturatoAgenteStatisticheManager : Pellarex.Operativi.FatturatoAcquistatoManager
  {
    protected Pellarex.EstroAF.ReportCommand mServerCommand;

    public new FatturatoAgenteStatisticheEntity Entity
    {
      get { return this.mEntity as FatturatoAgenteStatisticheEntity; }
    }

    /// <summary>
    /// Costruttore della entita 
    /// </summary>
    public FatturatoAgenteStatisticheManager()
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
      this.Agente.ViewName = "AnagraficaAgenti";
      this.Agente.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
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

          // Only a later year is rejected: AnnoDa 2024 with AnnoA 2025 resets AnnoA to 2023 and
          // warns the user, while an AnnoA equal to AnnoDa is kept.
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

          // Either change overwrites AnnoA: comparative mode unlocks it at the previous year
          // (AnnoDa 2024 gives 2023), otherwise it is locked at AnnoDa.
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
        case "OrdinatoPerAgente":
          // Clears the other flag whatever the new value is, so unticking one leaves both false.
          Entity.OrdinatoPerFatturato = false;
          break;

        case "OrdinatoPerFatturato":
          Entity.OrdinatoPerAgente = false;
          break;

        case "Agente":
          // Code 0 means no agent is chosen, and then RagioneSocialeAgente keeps its old text.
          if (Entity.Agente != 0)
            Entity.RagioneSocialeAgente = this.Agente.LastBrowserResult.Description;
          break;
      }
    }
  }
}
