/*
 * Handles the parameter form of the company-wide turnover statistics: OnInit creates the report
 * command and starts with AnnoConfronto read-only. OnDataChanged keeps AnnoA tied to AnnoDa, so a
 * comparative report compares with the previous year and a plain one covers a single year.
 */
namespace Pellarex.Statistiche
{
  /// <summary>
  /// crea una mlista dei clienti
  /// </summary> 	
  public class FatturatoAziendaStatisticheManager : Pellarex.Operativi.FatturatoAcquistatoAziendaManager
  {
    protected Pellarex.EstroAF.ReportCommand mServerCommand;

    public new FatturatoAziendaStatisticheEntity Entity
    {
      get { return this.mEntity as FatturatoAziendaStatisticheEntity; }
    }

    /// <summary>
    /// Costruttore della entita 
    /// </summary>
    public FatturatoAziendaStatisticheManager()
    {
    }

    public Pellarex.EstroAF.CodeControlDescriptor AnnoConfronto { get; protected set; }

    /// <summary>
    /// Inizializza la entity
    /// </summary>	
    public override void OnInit()
    {
      base.OnInit();
      this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();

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

          // AnnoA may equal AnnoDa but not exceed it: AnnoDa 2024 with AnnoA 2025 falls back to
          // 2023 and the user gets a warning.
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

          // Recomputes AnnoA on every mode or base-year change, so a year typed earlier is lost:
          // comparative mode gives AnnoDa - 1 and unlocks the field.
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
      }
    }
  }
}
