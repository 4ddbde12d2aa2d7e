/*
 * Handles the parameter form of the customer turnover statistics: OnInit binds the shipping
 * address and category lookups, and the address lookup is filtered to the customer in
 * Entity.Anagrafica. OnDataChanged clears the address range whenever the customer changes and
 * locks the address lookup while no customer is set. AnnoA is kept tied to AnnoDa and is editable
 * only in comparative mode.
 */
namespace Pellarex.Statistiche
{
  /// <summary>
  /// crea una mlista dei clienti
  /// </summary> 	
  public class FatturatoClienteStatisticheManager : Pellarex.Operativi.FatturatoAcquistatoCliForManager
  {
    protected Pellarex.EstroAF.ReportCommand mServerCommand;

    public new FatturatoClienteStatisticheEntity Entity
    {
      get { return this.mEntity as FatturatoClienteStatisticheEntity; }
    }

    /// <summary>
    /// Costruttore della entita 
    /// </summary>
    public FatturatoClienteStatisticheManager()
    {
    }

    public Pellarex.EstroAF.CodeControlDescriptor IndirizzoSpedizioneMerce { get; protected set; }
    public Pellarex.EstroAF.CodeControlDescriptor AnnoConfronto { get; protected set; }

    /// <summary>
    /// Inizializza la entity
    /// </summary>	
    public override void OnInit()
    {
      base.OnInit();
      this.IndirizzoSpedizioneMerce.ViewName = "AnagraficaIndirizziClienti";
      this.IndirizzoSpedizioneMerce.BrowserFilter = IndirizzoSpedizioneMerce_BrowserFilter;
      this.Categoria.ViewName = "CategorieClienti";
      this.AnnoConfronto.IsReadOnly = true;
    }

    void IndirizzoSpedizioneMerce_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
    {
      // Every lookup is restricted to shipping addresses; the customer filter is added only when
      // the entity exists, otherwise addresses are not narrowed by customer.
      arg.Filters.Add(new Pellarex.EstroAF.DataParameter("TipoIndirizzo", "TipoIndirizzo", null, Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.Equal, (int)Pellarex.Enum.TipoIndirizzo.SpedizioneMerce));

      if (this.Entity != null)
        arg.Filters.Add(new Pellarex.EstroAF.DataParameter("IdAnagrafica", "IdAnagrafica", null, Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.Equal, this.Entity.Anagrafica));
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
      // The address lookup starts locked after load, and only a change of Anagrafica can unlock
      // it.
      this.IndirizzoSpedizioneMerce.IsReadOnly = true;
    }

    protected override void OnDataChanged(Pellarex.EstroAF.DataChangedEventArgs e)
    {
      base.OnDataChanged(e);
      switch (e.Property) // property modificata
      {
        case "Anagrafica":
          // Both branches clear the From and To address codes, since they belong to the previous
          // customer; code 0 means no customer, so the lookup is also locked.
          if (Entity.Anagrafica == 0)
          {
            Entity.DaIndirizzoSpedizioneMerce = 0;
            Entity.AIndirizzoSpedizioneMerce = 0;
            this.IndirizzoSpedizioneMerce.IsReadOnly = true;
          }
          else
          {
            Entity.DaIndirizzoSpedizioneMerce = 0;
            Entity.AIndirizzoSpedizioneMerce = 0;
            this.IndirizzoSpedizioneMerce.IsReadOnly = false;
          }
          break;

        case "AnnoA":

          // For example, AnnoDa 2024 with AnnoA 2025 becomes 2023 with a warning, while equal
          // years pass.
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

          // In comparative mode AnnoDa 2024 gives AnnoA 2023; otherwise AnnoA becomes 2024 and the
          // field is locked.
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
