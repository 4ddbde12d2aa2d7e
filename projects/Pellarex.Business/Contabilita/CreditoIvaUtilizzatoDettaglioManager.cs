/*
 * Fills a detail of previous-year VAT credit used: on load it spreads the per-month amounts into
 * the entity fields, writes the current usage into the field for its period, and recomputes the
 * used total and the residual.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita;

public class CreditoIvaUtilizzatoDettaglioManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public CreditoIvaUtilizzatoDettaglioEntity Entity => (CreditoIvaUtilizzatoDettaglioEntity)mEntity;

    public CreditoIvaUtilizzatoDettaglioManager()
    {

    }
    public override void OnInit()
    {
        mServerCommand = CreateCommand<ModalCommand>();

    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        if(Entity.CreditiAnnoPrecedenteUsatiPerMese != null)
        {
            Entity.AggiornaCampi(Entity.CreditiAnnoPrecedenteUsatiPerMese);
        }

        // For a period other than 14, the field name is built from the number, e.g. Periodo 3
        // writes to Periodo3.
        if(Entity.Periodo != 14)
        {
            Entity.Fields[$"Periodo{Entity.Periodo}"] = Entity.CreditoAnnoPrecedenteUsato;
        }
        Entity.CreditoAnnoPrecedente = Entity.CreditoAnnoPrecedente;
        // The used total adds the current usage to the earlier total, e.g. 400 plus 100 gives 500,
        // and a credit of 1200 then leaves a Residuo of 700.
        Entity.CreditoAnnoPrecedenteUsato = Entity.TotaleCreditoAnnoPrecedenteUsato + Entity.CreditoAnnoPrecedenteUsato;
        Entity.Residuo = Entity.CreditoAnnoPrecedente - Entity.CreditoAnnoPrecedenteUsato;
    }



}
