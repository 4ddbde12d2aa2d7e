/*
 * Sets up the MPS-plan numbering card. On init it creates a card command and limits the year to
 * 1900–2100. After Insert, Modify or Duplicate, AbilitaControlli opens the class code and year on
 * Insert or Duplicate and locks them on Modify. It then sets the numbering field directly from the
 * entity's class-in-use flag.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi;

public class NumerazionePianiMPSManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    /// <summary>
    /// This is a direct cast: a null mEntity gives null, and an entity of another type throws.
    /// </summary>
    public NumerazionePianiMPSEntity Entity => (NumerazionePianiMPSEntity)(object)mEntity;

    public NumerazionePianiMPSManager()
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

        // The flag is assigned directly, so the field is locked when ClasseOrdineUtilizzata is
        // true and made editable again when it is false.
        Numerazione.IsReadOnly = Entity.ClasseOrdineUtilizzata;
    }
}
