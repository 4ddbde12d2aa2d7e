/*
 * Sets up the analytic-entry numbering card. On init it creates a card command and points the
 * Esercizio lookup at the "Esercizi" view. After Insert, Modify or Duplicate, the class code and
 * Esercizio are made read-only only for Modify.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi;

public class NumerazioneMovimentiAnaliticiManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    public NumerazioneMovimentiAnaliticiManager()
    {
    }

    /// <summary>
    /// This uses "as", so an entity of another type gives null instead of throwing.
    /// </summary>
    public NumerazioneMovimentiAnaliticiEntity Entity => (object)mEntity as NumerazioneMovimentiAnaliticiEntity;

    public CodeControlDescriptor Esercizio { get; protected set; }

    public ControlDescriptor CodClasse { get; protected set; }

    public override void OnInit()
    {
        mServerCommand = CreateCommand<CardCommand>();
        Esercizio.ViewName = "Esercizi";
    }

    protected override void OnAfterAction(string action)
    {
        if (action == "Insert" || action == "Modify" || action == "Duplicate")
        {
            // Each comparison produces the flag: Modify gives true (locked), while Insert and
            // Duplicate give false (editable).
            CodClasse.IsReadOnly = action == "Modify";
            ((ControlDescriptor)Esercizio).IsReadOnly = action == "Modify";
        }
    }
}
