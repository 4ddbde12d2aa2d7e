/*
 * Lets the user pick one fee row from a list inside a modal window. Either confirming with Ok or
 * selecting a row directly puts that row's IdRiga into the entity's Result, and a direct selection
 * also closes the window.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM;

public class ContrattiSelezioneCanoniManager : UIManagerBase
{
protected ModalCommand mServerCommand;


public ContrattiSelezioneCanoniManager()
  : base()
{
}


#region Properties

public new ContrattiSelezioneCanoniEntity Entity
{
    get { return (ContrattiSelezioneCanoniEntity) this.mEntity; }
}

public ListViewControlDescriptor RigheCanoni { get; protected set; }

#endregion

public override void OnInit()
{
    this.mServerCommand = this.CreateCommand<ModalCommand>();

    this.RigheCanoni.UserSelect = this.RigheCanoni_UserSelect;
}

protected override void OnDataLoaded()
{
    base.OnDataLoaded();

}

protected override void OnAction(string action)
{
    base.OnAction(action);

    switch (action)
    {
        case ActionCmdNames.Ok:
            RigaCanoniSelezione riga = this.RigheCanoni.CurrentItem as RigaCanoniSelezione;
            // With no current row, Result is left unchanged.
            if (riga != null)
            {
                Entity.Result = riga.IdRiga;
            }
            break;
    }
}

private void RigheCanoni_UserSelect(UserSelectArg arg)
{
    // The window closes on any selection, even when the item is not a RigaCanoniSelezione and no
    // result has been set.
    arg.CloseWindow = true;
    if (arg.CurrentItem != null)
    {
        RigaCanoniSelezione riga = arg.CurrentItem as RigaCanoniSelezione;
        if (riga != null)
        {
            Entity.Result = riga.IdRiga;
        }
    }
}
}
