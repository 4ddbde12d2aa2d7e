/*
 * Asks the user to confirm converting the journal-entry property, warning that documents already
 * linked to it may display wrongly. Only on Yes does it run the ConvertiProprieta server action
 * and store its result in Entity.Result; any other answer or action leaves the entity unchanged
 * before base.OnAction runs.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita;

public class ConvertiProprietaPrimeNoteManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public ConvertiProprietaPrimeNoteEntity Entity => mEntity as ConvertiProprietaPrimeNoteEntity;

    public ConvertiProprietaPrimeNoteManager()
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
            var res = ClientCommand.ShowUserMessage(new TextItem("Si desidera convertire la proprietà di prima nota?\nSe la proprietà è già stata utilizzata potrebbero esserci dei problemi nella visualizzazione dei documenti collegati", -1), UserMessageButton.YesNo);

            if(res == UserMessageResult.Yes)
            {
                var resentity = mServerCommand.ExecuteAction("ConvertiProprieta", Entity);
                Entity.Result = resentity;
            }
        }
        base.OnAction(action);
    }
}
