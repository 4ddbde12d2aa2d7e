/*
 * Sets up the contract numbering card and decides which of its fields can be edited. On init it
 * creates a card command and limits the year to 1900–2100. After an Insert, Modify or Duplicate
 * action, OnAfterAction calls AbilitaControlli, which opens or locks the class code and the year.
 * AbilitaNumerazione then locks the numbering field if the entity reports that its contract class
 * is in use.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi;

public class NumerazioneContrattiManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    /// <summary>
    /// This is a direct cast: a null mEntity gives null, and an entity of any other type throws.
    /// </summary>
    public NumerazioneContrattiEntity Entity => (NumerazioneContrattiEntity)(object)mEntity;

    public NumerazioneContrattiManager()
    {
    }

    public NumericControlDescriptor Anno { get; protected set; }

    public ControlDescriptor Numerazione { get; protected set; }

    public ControlDescriptor CodClasse { get; protected set; }

    public override void OnInit()
    {
        mServerCommand = CreateCommand<CardCommand>();
        Anno.MaxValue = 2100m;
        Anno.MinValue = 1900m;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        _ = e.Property;
    }

    protected override void OnAfterAction(string action)
    {
        // Any other action leaves the fields as they are.
        if (action == "Insert" || action == "Modify" || action == "Duplicate")
        {
            AbilitaControlli(action);
        }
    }

    private void AbilitaControlli(string action)
    {
        // The class code and year can be edited only while a record is being created or
        // duplicated. On Modify both are locked.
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
        // This method can only lock the field. If the class is not in use, Numerazione keeps its
        // current read-only state.
        if (Entity.ClasseContrattoUtilizzata)
        {
            Numerazione.IsReadOnly = true;
        }
    }
}
