/*
 * Handles provisional issued invoices: it casts to the provisional entity, selects its report and
 * property view, creates provisional rows, and after the base load clears read-only options,
 * always locks Accompagnatoria.
 */
namespace Pellarex.Vendite;

public class FatturaEmessaProvvisoriaManager : FatturaEmessaBaseManager
{
    public new FatturaEmessaProvvisoriaEntity Entity { get => (FatturaEmessaProvvisoriaEntity)mEntity; }

    protected override string GetItemNameStampa => "RptStampaFattureEmesseProvvisorie";
    protected override string GetViewNameProprietaDocumento => "ProprietaFattureEmesseProvv";

    protected override RigaDocumentoVendita CreateRiga()
    {
        return new RigaDocumentoFatturaEmessaProvvisoria();
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        OpzioniContabili.ReadonlyValues.Add("Accompagnatoria");
    }
}
