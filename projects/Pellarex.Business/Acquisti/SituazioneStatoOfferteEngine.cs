/*
 * Supplier offer status engine. It adds an optional offer-state filter on PASDocOfferte and a
 * supplier line in the header.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class SituazioneStatoOfferteEngine : SituazioneStatoOfferteOperativiEngine
    {
        protected SituazioneStatoOfferteEngine(string itemName) : base(itemName)
        {

        }

        protected SituazioneStatoOfferteEntity Entity
        {
            get { return mEntity as SituazioneStatoOfferteEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters condizioni = base.GetRecordSelections();
            // A zero StatoOfferta adds no condition, so every state is kept. Otherwise
            // IdStatoOfferta must equal it. The list then passes through the inherited
            // ImpostaNomiTabelle.
            if (Entity.StatoOfferta != 0)
            {
                condizioni.Add(new DataParameter("IdStatoOfferta", "IdStatoOfferta", "PASDocOfferte", DataType.Int, Operator.Equal, Entity.StatoOfferta));
            }
            return ImpostaNomiTabelle(condizioni);
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selezione = base.GetHeaderSelection();
            // The lookup runs even for id 0. The supplier line appears only when the returned
            // record reports IsValid.
            var anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);

            if (anagrafica.IsValid)
            {
                selezione.Add(new TextItem("Fornitore: {0}", -1, anagrafica.RagioneSociale));
            }

            return selezione;
        }
    }
}
