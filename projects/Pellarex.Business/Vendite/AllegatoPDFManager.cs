/*
 * Handles a modal dialog in which the user picks a row from a list, and stores the outcome in
 * Entity.Result. On "Ok" the list's current item is used, or the first entry of ListaPeldero if
 * nothing is selected. That row then either goes to the server command or has its Descrizione
 * returned directly. OnInit must run before any action, because it creates mServerCommand.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
  public class AllegatoPDFManager : UIManagerBase
  {
    protected ModalCommand mServerCommand;

    public ListBoxControlDescriptor RigheLista { get; protected set; }

    public AllegatoPDFEntity Entity
    {
      get
      {
        return (AllegatoPDFEntity) mEntity;
      }
    }

    public AllegatoPDFManager()
    {
    }

    public override void OnInit()
    {
      mServerCommand = CreateCommand<ModalCommand>();
      // The user can only choose among the rows already present and cannot add or remove any.
      RigheLista.AllowAddNew = false;
      RigheLista.AllowDelete = false;
    }

    protected override void OnAction( string action )
    {
      switch ( action )
      {
      case "Ok":
        // With no current item, the first ListaPeldero entry becomes the choice. If that list is
        // null or empty, RigaSelezionata is left as it was.
        if ( RigheLista.CurrentItem == null )
        {
          if ( Entity.ListaPeldero != null && Entity.ListaPeldero.Count > 0 )
            Entity.RigaSelezionata = Entity.ListaPeldero [0];
        }
        else
          Entity.RigaSelezionata = RigheLista.CurrentItem as RigaLista;

        // RestituisciNome picks between a server round trip and returning only the selected row's
        // description as the result.
        if ( !Entity.RestituisciNome ) 
          Entity.Result = mServerCommand.ExecuteAction( "Ok", Entity );
        else
          Entity.Result = Entity.RigaSelezionata.Descrizione;
        break;
      case "Cancel":
        // Cancel stores an empty ResultEntity rather than null.
        Entity.Result = new ResultEntity();
        break;
      }
    }
  }
}
