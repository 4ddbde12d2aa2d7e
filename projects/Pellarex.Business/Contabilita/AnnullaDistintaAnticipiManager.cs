/*
 * Asks the user to confirm before the server cancels a distinta's presentation entry, which the
 * message says returns the distinta to the Nuova state.
 */
using Pellarex.EstroAF;
namespace Pellarex.Contabilita;

public class AnnullaDistintaAnticipiManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public AnnullaDistintaAnticipiEntity Entity => mEntity as AnnullaDistintaAnticipiEntity;

    public AnnullaDistintaAnticipiManager()
    {
    }

    public override void OnInit()
    {
        mServerCommand = CreateCommand<ModalCommand>();
    }
    protected override void OnAction(string action)
    {
        if (action == "Ok")
        {
            var res = ClientCommand.ShowUserMessage(new TextItem("Si desidera cancellare la prima nota di presentazione? \r\n La distinta tornerà in stato Nuova.", -1), UserMessageButton.YesNo);

            // Only a Yes runs the AnnullaPresentazione server action and stores its result in
            // Entity.Result; on No nothing changes, but base.OnAction still runs.
            if (res == UserMessageResult.Yes)
            {
                var resentity = mServerCommand.ExecuteAction("AnnullaPresentazione", Entity);
                Entity.Result = resentity;
            }
        }
        base.OnAction(action);
    }
}
