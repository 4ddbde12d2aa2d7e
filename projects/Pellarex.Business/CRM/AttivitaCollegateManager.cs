/*
 * Shows the activities linked to a record in a list and keeps a read-only notes field in step with
 * the selected row. Moving the current row copies that row's description into the entity's notes.
 * The view action opens the current activity's card. The delete action sends the current
 * activity's id to the server through a modal command, and it is only allowed when the entity
 * enables deletion. For customer-type records the "Opportunita" column is hidden.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM;

public class AttivitaCollegateManager : UIManagerBase
{
protected ModalCommand mServerCommand;


public AttivitaCollegateManager()
  : base()
{
}


#region Properties

public new AttivitaCollegateEntity Entity
{
    get { return (AttivitaCollegateEntity) this.mEntity; }
}

public ListViewControlDescriptor Attivita { get; protected set; }

public ControlDescriptor NoteAttivita { get; protected set; }

#endregion

public override void OnInit()
{
    this.mServerCommand = this.CreateCommand<ModalCommand>();

    // Wiring the handler here means every change of current row refreshes the notes, with no
    // separate load step.
    this.Attivita.CurrentPositionChanged = Attivita_CurrentPositionChanged;

    this.Attivita.AllowFilterBar = false;

    this.NoteAttivita.IsReadOnly = true;
}

protected override void OnDataLoaded()
{
    base.OnDataLoaded();

    // The column is only hidden for the Cliente type; the other record types keep it.
    if (this.Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente)
    {
        this.Attivita.HiddenColumns.Add("Opportunita");
    }
}

private void Attivita_CurrentPositionChanged(CurrentPositionArg arg)
{
    RigaAttivita riga = arg.CurrentItem as RigaAttivita;
    // A current item that is not a RigaAttivita leaves the previous note in place.
    if (riga != null)
        this.Entity.NoteAttivita = riga.Description;
}

protected override bool OnAllowAction(string action)
{
    bool allow = base.OnAllowAction(action);

    switch (action)
    {
        case ActionCmdNames.CMCancellaAttivita:
            // Both the base rule and the entity flag must allow deletion; either one being false
            // disables the action.
            allow = (allow && this.Entity.CancellazioneAbilitata);
            break;
    }

    return allow;
}

protected override void OnAction(string action)
{
    base.OnAction(action);

    switch (action)
    {
        case ActionCmdNames.CMVisualizzaAttivita:
            this.VisualizzaAttivita();
            break;

        case ActionCmdNames.CMCancellaAttivita:
            this.CancellaAttivita();
            break;
        
    }
}

private void CancellaAttivita()
{
    RigaAttivita riga = this.Attivita.CurrentItem as RigaAttivita;
    if (riga != null)
    {
        // The id travels inside the entity, so it has to be set before the server action reads it.
        this.Entity.IdAttivita = riga.IdAttivita;
        this.mServerCommand.ExecuteAction(ActionSlvNames.CancellaAttivita, this.Entity);
    }
}

private void VisualizzaAttivita()
{
    RigaAttivita riga = this.Attivita.CurrentItem as RigaAttivita;
    if (riga != null)
        this.ClientCommand.ShowCard(Pellarex.Common.ItemName.Attivita, riga.IdAttivita);
}
}
