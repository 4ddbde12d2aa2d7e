/*
 * Manages the ticket-status card. It only creates the card server command at initialisation and
 * defers loading to the base manager.
 */
namespace Pellarex.CRM
{
  using Pellarex.EstroAF;

  public class StatiTicketManager : UIManagerBase
  {
    protected CardCommand mServerCommand;

    public StatiTicketEntity Entity
    {
      get { return this.mEntity as StatiTicketEntity; }
    }

    public override void OnInit()
    {
      this.mServerCommand = this.CreateCommand<CardCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }
  }
}
