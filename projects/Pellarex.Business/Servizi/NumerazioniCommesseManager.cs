/*
 * Sets up the job numbering card. On init it creates a card command. After Insert, Modify or
 * Duplicate, the year and class code are locked for Modify and opened otherwise. Here the year is
 * a plain control with no range limits.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi;

public class NumerazioniCommesseManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    public NumerazioniCommesseManager()
    {
    }

    public NumerazioniCommesseEntity Entity => (NumerazioniCommesseEntity)(object)mEntity;

    public ControlDescriptor Anno { get; protected set; }

    public ControlDescriptor CodClasse { get; protected set; }

    public override void OnInit()
    {
        mServerCommand = CreateCommand<CardCommand>();
    }

    protected override void OnAfterAction(string action)
    {
        if (action == "Insert" || action == "Modify" || action == "Duplicate")
        {
            // Modify gives true (locked), while Insert and Duplicate give false (editable).
            Anno.IsReadOnly = action == "Modify";
            CodClasse.IsReadOnly = action == "Modify";
        }
    }
}
