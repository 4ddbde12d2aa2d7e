/*
 * Sets up the packing-list numbering card. On init it creates a card command and limits the year
 * to 1900–2100. After Insert, Modify or Duplicate, AbilitaControlli opens the year and class code
 * on Insert or Duplicate and locks them on Modify. AbilitaNumerazione then locks the numbering
 * field if the packing-list class is in use.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi;

public class NumerazionePackingListManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    /// <summary>
    /// This is a direct cast: a null mEntity gives null, and an entity of another type throws.
    /// </summary>
    public NumerazionePackingListEntity Entity => (NumerazionePackingListEntity)(object)mEntity;

    public NumerazionePackingListManager()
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
        if (action == "Insert" || action == "Modify" || action == "Duplicate")
        {
            AbilitaControlli(action);
        }
    }

    private void AbilitaControlli(string action)
    {
        // Only record creation or duplication leaves the year and class open. Modify locks them.
        if (action == "Insert" || action == "Duplicate")
        {
            ((ControlDescriptor)Anno).IsReadOnly = false;
            CodClasse.IsReadOnly = false;
        }
        else
        {
            ((ControlDescriptor)Anno).IsReadOnly = true;
            CodClasse.IsReadOnly = true;
        }

        AbilitaNumerazione();
    }

    private void AbilitaNumerazione()
    {
        // This check can only lock the field. If the class is not in use, Numerazione keeps its
        // current read-only state.
        if (Entity.ClassePackingListUtilizzata)
        {
            Numerazione.IsReadOnly = true;
        }
    }
}
