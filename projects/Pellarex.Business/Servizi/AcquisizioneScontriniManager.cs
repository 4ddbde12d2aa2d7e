/*
 * Screen manager that, on the "Execute" action, sends the entity to the server through the action
 * command created in OnInit, then shows the user an info message saying the synchronisation is
 * complete.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
  public class AcquisizioneScontriniManager : UIManagerBase
  {
    protected ActionViewCommand mServerCommand;

    //Entity with correct type
    public AcquisizioneScontriniEntity Entity => (AcquisizioneScontriniEntity)this.mEntity;

    public AcquisizioneScontriniManager()
      : base()
    {
    }

    public override void OnInit()
    {
      this.mServerCommand = CreateCommand<ActionViewCommand>();
    }

    //COMMANDS
    protected override void OnAction(string action)
    {
      if (action == "Execute")
      {
        this.mServerCommand.ExecuteAction("Execute", Entity);
        // The message is shown as soon as ExecuteAction returns, without looking at the returned
        // result.
        ClientCommand.ShowUserMessage(new MessageItem("Sincronizzazione completata.", MessageType.Info));
      }
    }
  }
}
