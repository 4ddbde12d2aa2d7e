/*
 * Drives a read-only detail view of a delay analysis. After data loads, it points the Anagrafica
 * lookup at customers or suppliers and shows or hides the CostiRitardo column according to
 * Entity.TipoAnalisi. The ApriPrimaNota action opens the journal entry of the current row in one
 * of two cards.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita;

public class AnalisiRitardiDettaglioManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public AnalisiRitardiDettaglioEntity Entity => mEntity as AnalisiRitardiDettaglioEntity;

    public CodeControlDescriptor Anagrafica { get; protected set; }
    public ListViewControlDescriptor RigheDettaglio { get; protected set; }

    public AnalisiRitardiDettaglioManager()
    {
    }

    /// <summary>
    /// Sets the customer view as a starting value and locks the lookup; AssegnaViewName replaces
    /// the view once data has loaded.
    /// </summary>
    public override void OnInit()
    {
        mServerCommand = CreateCommand<ModalCommand>();
        Anagrafica.ViewName = "AnagraficaClienti";
        Anagrafica.IsReadOnly = true;
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();

        AssegnaViewName();
        VisualizzazioneRighe();
    }

    protected override void OnAction(string action)
    {
        // CurrentItem is null when no row is selected, and then ApriPrimaNota does nothing;
        // base.OnAction runs for every action either way.
        var riga = RigheDettaglio.CurrentItem as RigaDettaglio;

        if (action == "ApriPrimaNota" && riga != null)
        {
            VisualizzaPrimaNota(riga);
        }

        base.OnAction(action);
    }

    private void VisualizzazioneRighe()
    {
        // CostiRitardo is visible only for RitardoIncassi; every other analysis type hides it.
        if (Entity.TipoAnalisi == TipoAnalisiRitardo.RitardoIncassi)
        {
            RigheDettaglio.HiddenColumns.Remove("CostiRitardo");
        }
        else
        {
            RigheDettaglio.HiddenColumns.Add("CostiRitardo");
        }
    }

    private void AssegnaViewName()
    {
        Anagrafica.ViewName = Entity.TipoAnalisi == TipoAnalisiRitardo.RitardoIncassi ? "AnagraficaClienti" : "AnagraficaFornitori";
    }

    private void VisualizzaPrimaNota(RigaDettaglio riga)
    {
        // Rows with a register type open the document card, rows with TipoRegistro Nessuno open
        // the accounting card; both are keyed by IdPrimaNota.
        if (riga.TipoRegistro != TipoRegistro.Nessuno)
        {
            ClientCommand.ShowCard("PrimeNoteDocumenti", riga.IdPrimaNota);
        }

        else
        {
            ClientCommand.ShowCard("PrimeNoteContabili", riga.IdPrimaNota);
        }
    }
}
