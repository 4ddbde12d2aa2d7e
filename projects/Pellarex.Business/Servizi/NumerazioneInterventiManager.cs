/*
 * Sets up the intervention numbering card and decides which of its fields can be edited. On init
 * it creates a card command and limits the year to 1900–2100. After Insert, Modify or Duplicate,
 * AbilitaControlli opens the class code and year on Insert or Duplicate and locks them on Modify.
 * AbilitaNumerazione then locks the numbering field if the entity reports that its intervention
 * class is in use.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi;

public class NumerazioneInterventiManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    /// <summary>
    /// This is a direct cast: a null mEntity gives null, and an entity of any other type throws.
    /// </summary>
    public NumerazioneInterventiEntity Entity => (NumerazioneInterventiEntity)(object)mEntity;

    public NumerazioneInterventiManager()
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
        // For example, a Modify action runs the else branch, so the class code and year become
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
        if (Entity.ClasseInterventoUtilizzata)
        {
            Numerazione.IsReadOnly = true;
        }
    }
}
