/*
 * Specializes the lot/serial card for lots. When the article changes, the article's numbering
 * class decides automatic load and unload; with automatic load, the lot becomes "<Da Assegnare>"
 * and Codice is locked. A Duplicate action reapplies this from the copied CaricoAutomatico flag.
 * The base OnInit creates mServerCommand, which ImpostaLottiAutomatici needs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche;

public class AnagraficaLottiManager : AnagraficaLottiMatricoleManagerBase
{
    public AnagraficaLottiEntity Entity => (AnagraficaLottiEntity)mEntity;

    public override void OnInit()
    {
        base.OnInit();
        Articolo.ViewName = "AnagraficaArticoliLotti";
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        // Unlocked on every load. The article change and Duplicate paths may lock it again.
        Codice.IsReadOnly = false;
        // Only the Modified state locks the article. Any other state leaves it editable.
        if (Entity.EntityState == CardEntityState.Modified)
        {
            Articolo.IsReadOnly = true;
            return;
        }

        Articolo.IsReadOnly = false;
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        base.OnDataChanged(e);
        if (e.Property == "Articolo")
        {
            ImpostaLottiAutomatici();
        }
    }

    protected override void OnAfterAction(string action)
    {
        base.OnAfterAction(action);
        if (action == "Duplicate")
        {
            if (Entity.CaricoAutomatico)
            {
                // Descrizione gets the placeholder only on Duplicate, never in
                // ImpostaLottiAutomatici.
                Entity.Lotto = "<Da Assegnare>";
                Entity.Descrizione = "<Da Assegnare>";
                Codice.IsReadOnly = true;
            }
            else
            {
                Codice.IsReadOnly = false;
            }
        }
    }

    private void ImpostaLottiAutomatici()
    {
        // Clears the placeholder so that an article without automatic load does not keep it as the
        // lot code.
        if (Entity.Lotto == "<Da Assegnare>")
        {
            Entity.Lotto = string.Empty;
        }
        ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.Articolo);
        Entity.ClasseNumerazioneEDI = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(mServerCommand.AlbeTor, prodottiArticoli.ClasseNumerazioneLotti);
        // Both flags are needed: with LottiAutomatici true but the class CaricoAutomatico false,
        // the result is false and Codice stays editable.
        Entity.CaricoAutomatico = prodottiArticoli.LottiAutomatici && Entity.ClasseNumerazioneEDI.CaricoAutomatico;
        Entity.ScaricoAutomatico = prodottiArticoli.LottiAutomatici && Entity.ClasseNumerazioneEDI.ScaricoAutomatico;
        if (Entity.CaricoAutomatico)
        {
            Entity.Lotto = "<Da Assegnare>";
            Codice.IsReadOnly = true;
        }
        else
        {
            Codice.IsReadOnly = false;
        }
    }
}
