/*
 * Handles the parameter form of the product turnover statistics: OnInit creates the report
 * command, sets the customer lookup's browser start and the category view, and locks
 * AnnoConfronto. OnDataChanged keeps the comparison year AnnoA in step with the base year AnnoDa.
 */
namespace Pellarex.Statistiche
{
  /// <summary>
  /// crea una mlista dei clienti
  /// </summary> 	
  public class FatturatoProdottoStatisticheManager : Pellarex.Operativi.FatturatoAcquistatoProdottoManager
  {
    public new FatturatoProdottoStatisticheEntity Entity
    {
      get { return this.mEntity as FatturatoProdottoStatisticheEntity; }
    }

    /// <summary>
    /// Costruttore della entita 
    /// </summary>
    public FatturatoProdottoStatisticheManager()
    {
    }

    public Pellarex.EstroAF.CodeControlDescriptor AnnoConfronto { get; protected set; }
    public Pellarex.EstroAF.CodeControlDescriptor Cliente { get; protected set; }

    /// <summary>
    /// Inizializza la entity
    /// </summary>	
    public override void OnInit()
    {
      base.OnInit();
      this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();
      this.Cliente.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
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

          // A comparison year later than AnnoDa is replaced by the year before AnnoDa and the user
          // is warned, so 2025 against 2024 becomes 2023; the same year is allowed.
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

          // Any change of mode or base year rewrites AnnoA: it becomes AnnoDa - 1 and editable
          // when comparing, and AnnoDa and locked otherwise.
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
