/*
 * Handles a modal ticket-association dialog: "Ok" sends the entity to the server through the
 * command created in OnInit, and "Cancel" clears the result.
 */
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
  public class AssociazioneTicketManager : UIManagerBase
  {
    protected ModalCommand mServerCommand;

    public AssociazioneTicketEntity Entity
    {
      get
      {
        return (AssociazioneTicketEntity)mEntity;
      }
    }

    public AssociazioneTicketManager()
    {
    }

    public override void OnInit()
    {
      mServerCommand = CreateCommand<ModalCommand>();
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();
    }

    protected override void OnAction( string action )
    {
      switch( action )
      {
        case "Ok":
          // The cast uses "as", so a server reply of any other type leaves Result null, the same
          // as a cancel.
          Entity.Result = mServerCommand.ExecuteAction( "Ok", Entity ) as RigheAssociazioneTicketResult;
          break;
        case "Cancel":
          Entity.Result = null;
          break;
      }
    }
  }
}
