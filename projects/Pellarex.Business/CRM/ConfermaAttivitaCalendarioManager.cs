/*
 * Shows a read-only confirmation for a calendar activity, with the operator and date-time locked.
 * On Ok it runs the server's Conferma action on the entity and stores what the server returns in
 * the entity's Result. The operator browser, although locked, is still filtered to operators
 * flagged for the calendar.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.CRM;

namespace Pellarex.CRM;

public class ConfermaAttivitaCalendarioManager : UIManagerBase
{
protected ModalCommand mServerCommand;

public new ConfermaAttivitaCalendarioEntity Entity
{
    get { return (ConfermaAttivitaCalendarioEntity)this.mEntity; }
}


public ConfermaAttivitaCalendarioManager()
  : base()
{
}


#region Properties



public CodeControlDescriptor Operatore { get; protected set; }

public CodeControlDescriptor DataOra { get; protected set; }

#endregion

public override void OnInit()
{
    this.mServerCommand = this.CreateCommand<ModalCommand>();

    this.Operatore.ViewName = ViewNames.OperatoriCalendario;
    this.Operatore.IsReadOnly = true;
    this.DataOra.IsReadOnly = true;

    this.Operatore.BrowserFilter = Operatore_BrowserFilter;
}

protected override void OnDataLoaded()
{
    base.OnDataLoaded();
}

protected override void OnAction(string action)
{
    switch (action)
    {
        case ActionCmdNames.Ok:
            // The result of the server call is stored as is, so the caller gets the server's
            // answer instead of the entity.
            this.Entity.Result = this.mServerCommand.ExecuteAction(ActionCmdNames.Conferma, this.Entity);
            break;
    }
}

private void Operatore_BrowserFilter(BrowserFilterArg arg)
{
    // Only operators whose OperatoreCalendario column is true are listed.
    arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Operator.Equal, true));
}
}
