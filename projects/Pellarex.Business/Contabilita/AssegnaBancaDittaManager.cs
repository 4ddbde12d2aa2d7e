/*
 * On Ok, sends the entity to the server's Confirm action and keeps the returned value in
 * Entity.Result; other actions go straight to the base handler.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita;

public class AssegnaBancaDittaManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public AssegnaBancaDittaEntity Entity => mEntity as AssegnaBancaDittaEntity;

    public AssegnaBancaDittaManager()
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
            Confirm();
        }

        base.OnAction(action);
    }

    private void Confirm()
    {
        var res = mServerCommand.ExecuteAction("Confirm", Entity);
        Entity.Result = res;
    }
}
