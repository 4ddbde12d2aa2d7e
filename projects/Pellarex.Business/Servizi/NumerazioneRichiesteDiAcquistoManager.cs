/*
 * Sets up the purchase-request numbering card. On init it creates a card command and limits the
 * year to 1900–2100. After Insert, Modify or Duplicate, AbilitaControlli opens the class code and
 * year on Insert or Duplicate and locks them on Modify. It then locks the numbering field if the
 * request class is in use.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi;

public class NumerazioneRichiesteDiAcquistoManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    /// <summary>
    /// This is a direct cast: a null mEntity gives null, and an entity of another type throws.
    /// </summary>
    public NumerazioneRichiesteDiAcquistoEntity Entity => (NumerazioneRichiesteDiAcquistoEntity)(object)mEntity;

    public NumerazioneRichiesteDiAcquistoManager()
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

    protected override void OnAfterAction(string action)
    {
        if (action == "Insert" || action == "Modify" || action == "Duplicate")
        {
            AbilitaControlli(action);
        }
    }

    private void AbilitaControlli(string action)
    {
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

        // This check can only lock the field. If ClasseRDAUtilizzata is false, Numerazione keeps
        // its current read-only state.
        if (Entity.ClasseRDAUtilizzata)
        {
            Numerazione.IsReadOnly = true;
        }
    }
}
