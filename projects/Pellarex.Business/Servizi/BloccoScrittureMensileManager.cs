/*
 * Screen manager that, on "Execute", first runs the base action handling, then forwards the entity
 * to the server with the command created in OnInit, and finally reports success to the user.
 */
using Pellarex.EstroAF;
namespace Pellarex.Servizi
{
  public class BloccoScrittureMensileManager : UIManagerBase
  {
    protected ActionViewCommand mServerCommand;

    //Entity with correct type
    public BloccoScrittureMensileEntity Entity => (BloccoScrittureMensileEntity)this.mEntity;

      public override void OnInit()
      {
          this.mServerCommand = CreateCommand<ActionViewCommand>();
      }

      protected override void OnAction(string action)
      {
          base.OnAction(action);
          if (action == "Execute")
          {
              mServerCommand.ExecuteAction("Execute", Entity);
              this.ClientCommand.ShowUserMessage(new TextItem("Operazione completata con successo"));
          }
      }
  }
}
