/*
 * Sets up the timesheet numbering card. OnInit first runs the base setup, then creates a private
 * card command and limits the year to 1900–2100. After Insert, Modify or Duplicate,
 * AbilitaControlli opens the class code and year on Insert or Duplicate and locks them on Modify.
 * AbilitaNumerazione then locks the numbering field if the timesheet class is in use. The data,
 * load and slave hooks each call their base implementation.
 */
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.Servizi;

namespace Pellarex.Servizi;

public class NumerazioneTimeSheetManager : UIManagerBase
{
    private CardCommand mServerCommand;

    /// <summary>
    /// This is a direct cast: a null mEntity gives null, and an entity of another type throws.
    /// </summary>
    public NumerazioneTimeSheetEntity Entity => (NumerazioneTimeSheetEntity)(object)mEntity;

    public NumerazioneTimeSheetManager()
    {
    }

    public NumericControlDescriptor Anno { get; protected set; }

    public ControlDescriptor Numerazione { get; protected set; }

    public ControlDescriptor CodClasse { get; protected set; }

    public override void OnInit()
    {
        // The base setup runs first, so the command and year limits are applied on top of whatever
        // the base class prepares.
        base.OnInit();
        mServerCommand = CreateCommand<CardCommand>();
        Anno.MaxValue = 2100m;
        Anno.MinValue = 1900m;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        base.OnDataChanged(e);
        _ = e.Property == "Property";
    }

    protected override void OnAfterAction(string action)
    {
        if (action == "Insert" || action == "Modify" || action == "Duplicate")
        {
            AbilitaControlli(action);
        }
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
    }

    /// <summary>
    /// Returns a new, empty MessageList for every action.
    /// </summary>
    protected override MessageList OnBeforeAction(string action)
    {
        MessageList val = new MessageList();
        _ = action == "Modify";
        return val;
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
        base.OnDataSlaveChanged(e);
        // The base slave-change handling has already run before this name check.
        if (e.DataSlave == "SlaveName")
        {
            _ = ((DataChangedEventArgs)e).Property == "Property";
        }
    }

    private void AbilitaControlli(string action)
    {
        // For example, Modify takes the else branch, so both the class code and the year become
        // read-only.
        if (action == "Insert" || action == "Duplicate")
        {
            CodClasse.IsReadOnly = false;
            ((ControlDescriptor)Anno).IsReadOnly = false;
        }
        else
        {
            CodClasse.IsReadOnly = true;
            ((ControlDescriptor)Anno).IsReadOnly = true;
        }

        AbilitaNumerazione();
    }

    private void AbilitaNumerazione()
    {
        // This check can only lock the field. If the class is not in use, Numerazione keeps its
        // current read-only state.
        if (Entity.ClasseTimeSheetUtilizzata)
        {
            Numerazione.IsReadOnly = true;
        }
    }
}
